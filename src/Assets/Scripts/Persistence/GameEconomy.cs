using UnityEngine;

/// <summary>
/// Holds coins and diamonds in memory. Awake zeroes both, so amounts set before it runs are
/// overwritten.
/// </summary>
public class GameEconomy : SingletonMonobehaviour<GameEconomy>
{
    private const string COINS = "Coins";
    private const string DIAMONDS = "Diamonds";
    public int Coins { get; private set; }
    public int Diamonds { get; private set; }

    private void Awake()
    {
        this.Coins = 0;
        this.Diamonds = 0;
    }

    /// <summary>
    /// Devuelve la cantidad de monedas que se tienen.
    /// </summary>
    /// <returns></returns>
    public string CoinsAsText()
    {
        return ResourcesUtils.GetFormatted(this.Coins);
    }

    /// <summary>
    /// Devuelve la cantidad de diamantes que se tienen.
    /// </summary>
    /// <returns></returns>
    public string DiamondsAsText()
    {
        return ResourcesUtils.GetFormatted(this.Diamonds);
    }

    /// <summary>
    /// Quita la cantidad que se envió a las monedas
    /// </summary>
    /// <param name="_quantity"></param>
    public void SubstractCoins(int _quantity)
    {
        this.Coins -= _quantity;
    }

    /// <summary>
    /// Quita la cantidad que se envió a los diamantes
    /// </summary>
    /// <param name="_quantity"></param>
    public void SubstractDiamonds(int _quantity)
    {
        this.Diamonds -= _quantity;
    }

    /// <summary>
    /// Aumenta las monedas a la cantidad enviada
    /// </summary>
    /// <param name="_quantity"></param>
    public void AddCoins(int _quantity)
    {
        this.Coins += _quantity;
    }

    /// <summary>
    /// Aumenta los diamantes a la cantidad enviada
    /// </summary>
    /// <param name="_quantity"></param>
    public void AddDiamonds(int _quantity)
    {
        this.Diamonds += _quantity;
    }

    /// <summary>
    /// Establece la cantidad de monedas actuales
    /// </summary>
    /// <param name="_quantity"></param>
    public void SetCoins(int _quantity)
    {
        this.Coins = _quantity;
    }

    /// <summary>
    /// Establece la cantidad de diamantes actuales
    /// </summary>
    /// <param name="_quantity"></param>
    public void SetDiamonds(int _quantity)
    {
        this.Diamonds = _quantity;
    }

    private void OnGUI()
    {
        // Debug buttons anchored top-right grant 50000 coins or 20 diamonds per click.
        if (GameModeManager.Instance.debugMode)
        {
            GUIStyle _style = new GUIStyle("button");
            _style.fontSize = 30;
            if (GUI.Button(new Rect(Screen.width - 250, 5, 250, 60), "COINS", _style))
            {
                this.Coins += 50000;
            }
            if (GUI.Button(new Rect(Screen.width - 250, 65, 250, 60), "DIAMONDS", _style))
            {
                this.Diamonds += 20;
            }
        }
    }
}
