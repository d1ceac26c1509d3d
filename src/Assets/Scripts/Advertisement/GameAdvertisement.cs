using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FyberPlugin;
using System;

/// <summary>
/// Wraps Fyber interstitials. requestAd moves NONE, then AVAILABLE or NOT_AVAILABLE, then FINISHED,
/// and back to NONE, driven by the Fyber callbacks below.
/// </summary>
public class GameAdvertisement : SingletonMonobehaviour<GameAdvertisement>
{
    public float timeToGetNewDiamondAfterAd;
    [Header("Fyber")]
    public bool showIntegrationAnalyzer;

    public string fyberAppID = "YOUR_FYBER_APP_ID";
    public string fyberSecurityToken = "YOUR_FYBER_SECURITY_TOKEN";

    private Ad interstitialAd;
    private RequestAdStatus requestAd;

    public enum RequestAdStatus { NONE, AVAILABLE, NOT_AVAILABLE, FINISHED};

    private void Start()
    {
        // The SDK is started and the callbacks are subscribed only on mobile. ShowInterstitial
        // never touches Fyber elsewhere.
        if(Application.platform.Equals(RuntimePlatform.Android) || Application.platform.Equals(RuntimePlatform.IPhonePlayer))
        {
            this.interstitialAd = null;
            this.requestAd = RequestAdStatus.NONE;

            Fyber
                .With(fyberAppID)
                .WithSecurityToken(fyberSecurityToken)
                .Start();

            FyberCallback.AdAvailable += delegate (Ad ad)
            {
                this.interstitialAd = ad;
                this.requestAd = RequestAdStatus.AVAILABLE;
            };

            FyberCallback.AdNotAvailable += delegate (AdFormat obj)
            {
                this.requestAd = RequestAdStatus.NOT_AVAILABLE;
            };

            // The ad is dropped once it starts, so every show needs a fresh request.
            FyberCallback.AdStarted += delegate (Ad ad)
            {
                this.interstitialAd = null;
            };

            FyberCallback.AdFinished += delegate (AdResult adResult)
            {
                this.requestAd = RequestAdStatus.FINISHED;
            };
        }
    }

    /// <summary>
    /// Solicita traer un anuncio, tanto los videos como successful view de los interstitials.
    /// </summary>
    public void RequestFyberAd()
    {
        InterstitialRequester.Create()
            .Request();
    }

    /// <summary>
    /// Muestra la aparición de un anuncio intersticial
    /// </summary>
    /// <param name="_action">Acción que se debe realizar después de realizar la derivación del anuncio.</param>
    public void ShowInterstitial(Action<bool> _action)
    {
        if (Application.platform.Equals(RuntimePlatform.Android) || Application.platform.Equals(RuntimePlatform.IPhonePlayer))
        {
            StartCoroutine(ShowInterstitialCoroutine(_action));
        } else
        {
            // Off mobile the callback gets true at once, so the reward is granted without any ad.
            _action(true);
        }
    }

    /// <summary>
    /// Indica si ya pasó el tiempo entero desde la última vez que se obtuvieron diamantes con el video.
    /// </summary>
    /// <returns></returns>
    public bool CanSeeVideoToFreeDiamond()
    {
        // Strictly greater, so exactly at the cooldown boundary this still returns false.
        return (DateTime.Now - GamePersistance.Instance.lastTimeAdToFreeDiamondSeen).TotalSeconds > this.timeToGetNewDiamondAfterAd;
    }

    /// <summary>
    /// Corutina que espera a que se solicite el anuncio y se muestra si hubo anuncios disponibles.
    /// </summary>
    /// <param name="_action"></param>
    /// <returns></returns>
    private IEnumerator ShowInterstitialCoroutine(Action<bool> _action)
    {
        this.RequestFyberAd();
        // Waits until a callback moves the state off NONE. Both completed paths reset it to NONE
        // so the next call waits again.
        yield return new WaitUntil(() => !this.requestAd.Equals(RequestAdStatus.NONE));

        if (this.requestAd.Equals(RequestAdStatus.AVAILABLE))
        {
            this.interstitialAd.Start();
            // AdFinished sets FINISHED whatever the AdResult holds, so _action receives true
            // whenever the ad ends.
            yield return new WaitUntil(() => this.requestAd.Equals(RequestAdStatus.FINISHED));
            this.requestAd = RequestAdStatus.NONE;
            _action(true);
        }
        else if(this.requestAd.Equals(RequestAdStatus.NOT_AVAILABLE))
        {
            this.requestAd = RequestAdStatus.NONE;
            _action(false);
        }
    }

    private void OnGUI()
    {
        // Debug button, shown only when debug mode and showIntegrationAnalyzer are both on.
        if (GameModeManager.Instance.debugMode && this.showIntegrationAnalyzer)
        {
            GUIStyle _style = new GUIStyle("button");
            _style.fontSize = 30;
            if (GUI.Button(new Rect(10, 100, 300, 70), "Fyber Analyzer", _style))
            {
                IntegrationAnalyzer.ShowTestSuite();
            }

        }
    }
}
