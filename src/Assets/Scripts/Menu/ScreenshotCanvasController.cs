/*
 * Fills the result texts with the run's coins, its play time, and the coins times a multiplier.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotCanvasController : MonoBehaviour
{
    public Text coinsText;
    public Text timeText;
    public Text resultText;
    private const int secondsToMultiplier = 60;

    public void SetAmounts()
    {
        this.coinsText.text = ResourcesUtils.GetFormatted(ArcadeGameMode.Instance.Coins);
        this.timeText.text = TimeUtils.GetTimeFromSeconds(ArcadeGameMode.Instance.PlayTime);
        // The multiplier grows by one per full minute played. For example, 150 seconds gives
        // 150/60 = 2, plus 1, so 3; under 60 seconds it stays 1.
        int _multiplier = (int)(ArcadeGameMode.Instance.PlayTime / secondsToMultiplier) + 1;
        this.resultText.text = ResourcesUtils.GetFormatted(ArcadeGameMode.Instance.Coins * _multiplier);
    }
}
