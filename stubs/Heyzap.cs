// Stand-in for the Heyzap ads SDK (an ad network): no ad is fetched or shown; each ad that would be
// shown, and the consent, prints one line.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static bool started;

        public static void Start(string publisherId, int flags)
        {
            started = true;
        }

        public static void SetGdprConsent(bool consent)
        {
            Console.WriteLine("[ads] GDPR consent given: " + consent);
        }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            Console.WriteLine("[ads] banner at the " + options.Position);
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static bool IsAvailable()
        {
            return HeyzapAds.started;
        }

        public static void Show()
        {
            Console.WriteLine("[ads] interstitial shown");
            listener?.Invoke("hide", null);
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            available = true;
            listener?.Invoke("available", null);
        }

        public static bool IsAvailable()
        {
            return available;
        }

        // Set to have the player close the next video before its end.
        public static bool closedEarly;

        // The video plays to its end, or is closed early; another needs a new Fetch.
        public static void Show()
        {
            if (available)
            {
                available = false;
                Console.WriteLine(closedEarly ? "[ads] rewarded video closed early" : "[ads] rewarded video watched");
                listener?.Invoke(closedEarly ? "incentivized_result_incomplete" : "incentivized_result_complete", null);
                closedEarly = false;
            }
        }
    }
}
