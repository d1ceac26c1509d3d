/*
 * Runs the continue screen in two ways. StartFade drains a radial image over secondsFading real
 * seconds and then fires OnFadeDone. SeeAd asks GameAdvertisement for an interstitial and fires
 * OnAdSeen on success. Both paths end in ResetState, which refills the image and returns to READY.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AdToContinueController : MonoBehaviour
{
    public enum State { READY, SEEING_AD, FADE_START};

    public float secondsFading;
    public Image fadeTransition;

    public UnityEvent OnFadeDone;
    public UnityEvent OnAdSeen;

    State state;

    void Awake()
    {
        if (OnFadeDone == null)
            OnFadeDone = new UnityEvent();

        if (OnAdSeen == null)
            OnAdSeen = new UnityEvent();
    }

    void Start()
    {
        state = State.READY;
    }

    void Update()
    {
        // Uses unscaled time, so the fade runs even while the game is paused; with secondsFading 4
        // the image empties in 4 seconds.
        if (state.Equals(State.FADE_START))
        {
            fadeTransition.fillAmount -= Time.unscaledDeltaTime / secondsFading;

            if(fadeTransition.fillAmount <= 0)
            {
                OnFadeDone.Invoke();

                ResetState();
            }
        }
    }

    public void StartFade()
    {
        if (state.Equals(State.READY))
            state = State.FADE_START;
    }

    public void SeeAd()
    {
        state = State.SEEING_AD;

        SingletonMonobehaviour<GameAdvertisement>.Instance.ShowInterstitial(AdSeen);    //Handles ad request here.
    }

    /// <summary>
    /// On a false result the state stays SEEING_AD, so StartFade does nothing until ResetState is
    /// called.
    /// </summary>
    void AdSeen(bool _result)
    {
        if(_result)
        {
            OnAdSeen.Invoke();
            ResetState();
        }
    }

    public void ResetState()
    {
        state = State.READY;
        fadeTransition.fillAmount = 1;
    }
}
