/*
 * Drives a free-diamonds-for-an-ad button. While the game state is READY, each frame either
 * enables the button, arrow and prompt text once the cooldown has passed, or disables them and
 * shows a countdown. Pressing the button calls SeeAdToFreeDiamond, which hands AdSeen to
 * GameAdvertisement.ShowInterstitial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AdToFreeDiamondController : MonoBehaviour
{
    public int diamondsGot;
    public UnityEvent OnAdSeen;
    public UnityEvent OnNotAvailableAd;
    public Image arrowImage;
    public Text timeLeftText;
    public Text canSeeAdText;

    private CustomButton myCustomButton;

    /// <summary>
    /// Empty events are created when none are assigned in the Inspector, so AdSeen can call Invoke
    /// without null checks.
    /// </summary>
    private void Awake()
    {
        if(this.OnAdSeen == null)
        {
            this.OnAdSeen = new UnityEvent();
        }

        if(this.OnNotAvailableAd == null)
        {
            this.OnNotAvailableAd = new UnityEvent();
        }
    }

    private void Start()
    {
        this.myCustomButton = this.GetComponentInChildren<CustomButton>();
    }

    private void Update()
    {
        if (GameController.Instance.isGameStateAs(GameController.GameStates.READY))
        {
            if (GameAdvertisement.Instance.CanSeeVideoToFreeDiamond())
            {
                this.myCustomButton.SetEnable(true);
                this.arrowImage.enabled = true;
                this.canSeeAdText.enabled = true;
                this.timeLeftText.enabled = false;
            }
            else
            {
                this.myCustomButton.SetEnable(false);
                this.arrowImage.enabled = false;
                this.canSeeAdText.enabled = false;
                this.timeLeftText.enabled = true;
                // The next allowed time is the last viewing plus the cooldown. For example, last
                // seen at 10:00:00 with a 3600 s cooldown gives 11:00:00, so at 10:15:00 the
                // countdown gets 2700 seconds.
                System.DateTime _nextTime = GamePersistance.Instance.lastTimeAdToFreeDiamondSeen.AddSeconds(GameAdvertisement.Instance.timeToGetNewDiamondAfterAd);
                this.timeLeftText.text = TimeUtils.GetTimeFromSeconds((float)(_nextTime - System.DateTime.Now).TotalSeconds);
            }
        }
    }

    public void SeeAdToFreeDiamond()
    {
        // On platforms other than Android and iPhone, ShowInterstitial calls AdSeen(true)
        // immediately, so diamonds are granted without an ad.
        GameAdvertisement.Instance.ShowInterstitial(AdSeen);
    }

    private void AdSeen(bool _result)
    {
        if (_result)
        {
            GameEconomy.Instance.AddDiamonds(this.diamondsGot);
            // Stamping and saving the viewing time restarts the cooldown that Update and
            // CanSeeVideoToFreeDiamond measure against.
            GamePersistance.Instance.lastTimeAdToFreeDiamondSeen = System.DateTime.Now;
            GamePersistance.Instance.Save();
            this.OnAdSeen.Invoke();
        }
        else
        {
            // A false result grants nothing and leaves the cooldown unchanged.
            this.OnNotAvailableAd.Invoke();
        }
    }

}
