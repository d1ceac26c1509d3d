// Stand-in for the Fyber ads SDK (FyberPlugin); no ad network is available here.
using System;

namespace FyberPlugin
{
    public enum AdFormat { INTERSTITIAL }

    public class AdResult
    {
    }

    public class Fyber
    {
        /// <summary>Test-only switch: false makes every request answer AdNotAvailable. Neither the game nor the host sets it.</summary>
        public static bool AdsAvailableForTesting = true;

        string appId;
        string token;

        public static Fyber With(string appId) => new Fyber { appId = appId };

        public Fyber WithSecurityToken(string securityToken)
        {
            token = securityToken;
            return this;
        }

        public void Start()
        {
            Console.WriteLine("[Fyber] started, app " + appId + ", token " + token);
        }
    }

    public static class FyberCallback
    {
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;

        internal static void Available(Ad ad) { AdAvailable?.Invoke(ad); }
        internal static void NotAvailable(AdFormat f) { AdNotAvailable?.Invoke(f); }
        internal static void Started(Ad ad) { AdStarted?.Invoke(ad); }
        internal static void Finished(AdResult r) { AdFinished?.Invoke(r); }
    }

    // Only interstitials are asked for.
    public class Ad
    {
        internal Ad()
        {
        }

        /// <summary>
        /// This stub raises AdStarted and then AdFinished at once, inside Start; the real SDK shows
        /// the ad and reports its start and end later.
        /// </summary>
        public void Start()
        {
            Console.WriteLine("[Fyber] showing INTERSTITIAL ad");
            FyberCallback.Started(this);
            Console.WriteLine("[Fyber] INTERSTITIAL ad closed");
            FyberCallback.Finished(new AdResult());
        }
    }

    public class InterstitialRequester
    {
        public static InterstitialRequester Create() => new InterstitialRequester();

        /// <summary>
        /// This stub answers at once, inside Request, with no network call, whereas the real
        /// requester answers later.
        /// </summary>
        public void Request()
        {
            Console.WriteLine("[Fyber] interstitial asked: " + (Fyber.AdsAvailableForTesting ? "available" : "not available"));
            if (Fyber.AdsAvailableForTesting)
            {
                FyberCallback.Available(new Ad());
            }
            else
            {
                FyberCallback.NotAvailable(AdFormat.INTERSTITIAL);
            }
        }
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite()
        {
            Console.WriteLine("[Fyber] integration analyzer asked (nothing to show)");
        }
    }
}
