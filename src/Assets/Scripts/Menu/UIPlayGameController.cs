/*
 * Refreshes the in-game HUD every frame from ArcadeGameMode with the coins, the formatted play
 * time and the diamond count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayGameController : MonoBehaviour
{
    [Header("Texts")]
    public Text scoreText;
    public Text timeText;
    public Text diamondText;

    [Header("Other Parameters")]
    public GameObject diamondInfo;

    private void Update()
    {
        this.scoreText.text = ArcadeGameMode.Instance.Coins.ToString();
        this.timeText.text = TimeUtils.GetTimeFromSeconds(ArcadeGameMode.Instance.PlayTime);
        // The diamond panel appears only once the run has at least one diamond; at zero it is
        // hidden rather than showing 0.
        if(ArcadeGameMode.Instance.Diamonds > 0)
        {
            this.diamondInfo.SetActive(true);
            this.diamondText.text = ArcadeGameMode.Instance.Diamonds.ToString();
        }
        else
        {
            this.diamondInfo.SetActive(false);
        }
    }
}
