/*
 * Shows the results at the end of a game and counts them up on screen. StartCounting reads the
 * arcade run's coins, play time and diamonds, credits the computed result and the diamonds, saves,
 * and shows the record. Update then raises each shown amount from zero to its final value over
 * countingTime. It uses unscaled time, so a time scale of 0 does not stop the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameFinishController : MonoBehaviour
{
    public Text coinsText;
    public Text timeText;
    public Text diamondsText;
    public Text resultText;
    public Text recordText;

    public float countingTime;
    public ScreenshotCanvasController screenshotCanvas;

    int coins;
    int diamonds;
    int result;
    float playTime;
    float countingTimer;
    bool counting;

    void Update()
    {
        if (counting)
        {
            countingTimer += Time.unscaledDeltaTime;

            // If countingTime is 0 or less, progress stays 1, so the final values appear on the
            // first frame and counting stops.
            float progress = 1;
            if (countingTime > 0)
            {
                progress = Mathf.Clamp(countingTimer / countingTime, 0, 1);
            }

            ShowAmounts(progress);

            if (progress >= 1)
            {
                counting = false;
            }
        }
    }

    public void StartCounting()
    {
        coins = ArcadeGameMode.Instance.Coins;
        playTime = ArcadeGameMode.Instance.PlayTime;
        diamonds = ArcadeGameMode.Instance.Diamonds;
        result = ResourcesUtils.ComputeResult(coins, playTime);

        // The economy is credited with the multiplied result, not the raw coins; coinsText later
        // shows the raw coins.
        SingletonMonobehaviour<GameEconomy>.Instance.AddCoins(result);
        SingletonMonobehaviour<GameEconomy>.Instance.AddDiamonds(diamonds);
        SingletonMonobehaviour<GamePersistance>.Instance.Save();

        recordText.text = ResourcesUtils.GetFormatted(SingletonMonobehaviour<GamePersistance>.Instance.userGameResultRecord);
        screenshotCanvas.SetAmounts();

        countingTimer = 0;
        counting = true;
        ShowAmounts(0);
    }

    void ShowAmounts(float _progress)
    {
        // Each amount is scaled by progress and rounded; at progress 0.5, a result of 300 shows
        // 150 and 75 s of play shows 0:37.
        coinsText.text = ResourcesUtils.GetFormatted(Mathf.RoundToInt(coins * _progress));
        timeText.text = TimeUtils.GetTimeFromSeconds(playTime * _progress);
        diamondsText.text = ResourcesUtils.GetFormatted(Mathf.RoundToInt(diamonds * _progress));
        resultText.text = ResourcesUtils.GetFormatted(Mathf.RoundToInt(result * _progress));
    }
}
