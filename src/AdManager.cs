/*
 * Wraps the Heyzap SDK. At start it registers display listeners, fetches a rewarded video, shows a
 * bottom banner and arms a cooldown that gates interstitials. The cooldown is the shared timeCheck
 * flag: reklamAralariAyarlamasi clears it, and a delayed Invoke of timeCheckActivate sets it
 * again, so showAd shows an interstitial only once the delay has passed, and each ad shown
 * restarts it. A rewarded video's reward waits in the adSuccess callback, which is set by
 * ShowIncentivizedAdForExtraBalls and run once from the completion listener.
 */
using System;
using UnityEngine;
using Heyzap;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components can use it from their Start onward; a second AdManager
    /// would replace it.
    /// </summary>
    [HideInInspector]public static AdManager instance;

    /// <summary>
    /// Kept in PlayerPrefs so it persists across sessions; 0, the default when the key is absent,
    /// means consent has not been recorded yet.
    /// </summary>
    int HAS_ACCEPTED_GDPR
    {
        get { return PlayerPrefs.GetInt("HAS_ACCEPTED_GDPR", 0); }
        set { PlayerPrefs.SetInt("HAS_ACCEPTED_GDPR", value); }
    }

    /// <summary>
    /// Seconds after startup before showAd may show the first interstitial.
    /// </summary>
    int startGameDelayTime = 45;
    /// <summary>
    /// Seconds after an interstitial is shown or a rewarded video completes before showAd may show
    /// the next one.
    /// </summary>
    int ad2adDelayTime = 45;


    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

        // Runs on each rewarded-video state change; only a completed view grants the reward.
        HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag)
        {
            if (adState.Equals("incentivized_result_complete"))
            {
                onIncentivizedAdSuccess();
            }

            // A video closed early or not shown is used up too, so another is fetched.
            if (adState.Equals("incentivized_result_incomplete") || adState.Equals("failed"))
            {
                fetchIncentivizedAd();
            }

            if (adState.Equals("available"))
            {
            }
        };

        HZInterstitialAd.AdDisplayListener listener = delegate (string adState, string tag) {

            if (adState.Equals("hide"))
            {
            }

            if (adState.Equals("available"))
            {
            }
        };
        // Both listeners are registered before fetchIncentivizedAd below, so state changes from
        // that fetch reach them.
        HZInterstitialAd.SetDisplayListener(listener);
        HZIncentivizedAd.SetDisplayListener(incentivizedListener);

        fetchIncentivizedAd();

        HZBannerShowOptions showOptions = new HZBannerShowOptions();
        showOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;
        HZBannerAd.ShowWithOptions(showOptions);

        // Arms the cooldown with startGameDelayTime, so showAd does nothing for the first 45
        // seconds; showAdForSure ignores this.
        reklamAralariAyarlamasi(startGameDelayTime);
        // On first run the stored flag is 0, so it is set to 1 and consent is passed to the SDK as
        // granted; later runs skip the SetGdprConsent call.
        if (HAS_ACCEPTED_GDPR == 0)
        {
            HAS_ACCEPTED_GDPR = 1;
            HeyzapAds.SetGdprConsent(true);
        }
    }

    public void reklamAralariAyarlamasi(int delayTime)
    {
        timeCheck = false;
        // Without the cancel, an older pending call could set timeCheck early and cut the new
        // delay short.
        CancelInvoke("timeCheckActivate");
        Invoke("timeCheckActivate", delayTime);
    }

    void timeCheckActivate()
    {
        timeCheck = true;
    }

    /// <summary>
    /// Shows an interstitial only if the cooldown has elapsed and one is loaded, then restarts the
    /// cooldown; otherwise does nothing.
    /// </summary>
    public void showAd()
    {
        if (timeCheck && isInterstitialAdAvailable())
        {
            HZInterstitialAd.Show();
            reklamAralariAyarlamasi(ad2adDelayTime);
        }
    }

    /// <summary>
    /// Like showAd but skips the cooldown check; it still restarts the cooldown after showing.
    /// </summary>
    public void showAdForSure()
    {
        if (isInterstitialAdAvailable())
        {
            HZInterstitialAd.Show();
            reklamAralariAyarlamasi(ad2adDelayTime);
        }
    }

    /// <summary>
    /// Reports the same condition showAd checks, without showing anything.
    /// </summary>
    public bool canShowAd()
    {
        return timeCheck && isInterstitialAdAvailable();
    }

    /// <summary>
    /// Does nothing when no rewarded video is loaded, so an adSuccess set just before stays
    /// pending.
    /// </summary>
    public void showIncentivizedAd()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
    }

    public void fetchIncentivizedAd()
    {
        if (!HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Fetch();
        }
    }


    public bool isIncentivizedAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public bool isInterstitialAdAvailable()
    {
        return HZInterstitialAd.IsAvailable();
    }

    /// <summary>
    /// Called from the listener on a completed rewarded video: restarts the interstitial cooldown,
    /// runs the pending reward once, then fetches the next video.
    /// </summary>
    public void onIncentivizedAdSuccess()
    {
        
        reklamAralariAyarlamasi(ad2adDelayTime);
        if (adSuccess != null)
        {
            adSuccess();
            // Cleared after running, so one completed view grants one reward, and a later
            // completion with no new request grants nothing.
            adSuccess = null;
        }

        // Fetches unconditionally, unlike fetchIncentivizedAd.
        HZIncentivizedAd.Fetch();
    }

    //reklam zamanlarayar
    bool timeCheck;
    /// <summary>
    /// Reward to run when the next rewarded video completes; null when none is pending.
    /// </summary>
    Action adSuccess;
    /// <summary>
    /// Queues the extra-balls reward and tries to show a rewarded video; the reward runs only from
    /// the completion listener, not here.
    /// </summary>
    public void ShowIncentivizedAdForExtraBalls()
    {
        adSuccess = delegate {
            UIManager.instance.useExtraBalls();
        };
        showIncentivizedAd();
    }
}
