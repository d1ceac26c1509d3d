using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;

/// <summary>
/// Global game state, layer mode and Google Play Games sign-in.
/// </summary>
public class GameController : SingletonMonobehaviour<GameController>
{
    /* <summary>
     * Modos de capa en los que se puede encontrar.
     * </summary> */
    public enum LayerModes { FIRST, SECOND};
    /* <summary>
     * Estados del juego.
     * </summary> */
    public enum GameStates { READY, START, PLAY, PAUSE, RESUME, SEEING_AD, ASK_TO_CONTINUE, PLAYER_LOSE, DEFEAT};
    public LayerModes Layer { get; private set; }
    public GameStates GameState { get; private set; }
    public DateTime LastTimeEnteredInGame { get; private set; }
    public bool IsPlayerLoggedInGooglePlay { get; private set; }

    private void Awake()
    {
        this.GameState = GameStates.READY;
        this.Layer = LayerModes.FIRST;

        // Play Games is initialized and activated before Authenticate so that Social.localUser
        // goes through it.
        PlayGamesClientConfiguration _config = new PlayGamesClientConfiguration
            .Builder()
            .Build();
        PlayGamesPlatform.InitializeInstance(_config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        // Sign-in completes asynchronously. IsPlayerLoggedInGooglePlay stays false until the
        // callback reports success.
        Social.localUser.Authenticate(success => { this.IsPlayerLoggedInGooglePlay = success; });
    }

    /// <summary>
    /// Establece un nuevo estado del juego.
    /// </summary>
    /// <param name="_newState">Nuevo estado del juego.</param>
    public void SetGameState(GameStates _newState)
    {
        // No transition rules apply, so any state may follow any other.
        this.GameState = _newState;
    }

    /// <summary>
    /// Establece la fecha y hora en la que se ingresó al juego.
    /// </summary>
    /// <param name="_time">La fecha de ingreso.</param>
    public void SetTimeEntered(DateTime _time)
    {
        // Until this is called LastTimeEnteredInGame holds DateTime.MinValue, which GameAnalytics
        // subtracts from now.
        this.LastTimeEnteredInGame = _time;
    }

    /// <summary>
    /// Es preguntado si el estado del juego corresponde al estado solicitado.
    /// </summary>
    /// <param name="_stateToAsk">Estado a preguntar.</param>
    /// <returns>¿El estado es el solicitado?</returns>
    public bool isGameStateAs(GameStates _stateToAsk)
    {
        return this.GameState.Equals(_stateToAsk);
    }

    /// <summary>
    /// Establece el nuevo estado de cambio de capa.
    /// </summary>
    /// <param name="_newLayer">Nuevo estado de la capa.</param>
    public void SetLayer(LayerModes _newLayer)
    {
        this.Layer = _newLayer;
    }

    /// <summary>
    /// Es preguntado si el estado de la capa corresponde al estado solicitado.
    /// </summary>
    /// <param name="_layerToAsk">Estado a preguntar.</param>
    /// <returns>¿El estado es el solicitado?</returns>
    public bool isLayerAs(LayerModes _layerToAsk)
    {
        return this.Layer.Equals(_layerToAsk);
    }
}
