/*
 * Starts the IronSource ads SDK with the ad units chosen by the inspector flags, subscribes the
 * matching event handlers, and exposes show and hide calls for rewarded video, interstitial and
 * banner ads. The rewarded and interstitial close handlers both reset Controller's deathCount and
 * adTime. The rewarded handlers also pause Controller while a video is open and grant 50 crystals
 * on close when the menu scene is active. Interstitials are loaded at Start and reloaded after
 * each close, so Show_Interstitial can find one ready.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ISAds : MonoBehaviour
{
    /// <summary>
    /// Passed to IronSource.Agent.init in Start.
    /// </summary>
    [Header("AppKey:")]
    public string appKey = "YOUR_IRONSOURCE_APP_KEY";

    /// <summary>
    /// Each flag both adds its ad unit at init and decides whether its events are subscribed; they
    /// are read only in Start, so changing one later has no effect.
    /// </summary>
    public bool REWARDED_VIDEO = true;
    public bool INTERSTITIAL = true;
    public bool OFFERWALL = true;
    public bool BANNER = true;
    public IronSourceBannerSize bannerSize = IronSourceBannerSize.BANNER;
    public IronSourceBannerPosition bannerPosition = IronSourceBannerPosition.BOTTOM;

    private void Start()
    {
        List<string> adUnits = new List<string>();
        if (REWARDED_VIDEO)
            adUnits.Add(IronSourceAdUnits.REWARDED_VIDEO);
        if (INTERSTITIAL)
            adUnits.Add(IronSourceAdUnits.INTERSTITIAL);
        if (BANNER)
            adUnits.Add(IronSourceAdUnits.BANNER);
        if (OFFERWALL)
            adUnits.Add(IronSourceAdUnits.OFFERWALL);
        // init takes an array, so the list is copied; with all four flags true it holds rewarded
        // video, interstitial, banner and offerwall in that order.
        string[] adUnitsArray = new string[adUnits.Count];
        for (var i = 0; i < adUnits.Count; i++)
        {
            adUnitsArray[i] = adUnits[i];
        }
        // Initializing the SDK, check out our integration guide - https://developers.ironsrc.com/ironsource-mobile/unity/unity-plugin/#step-1
        IronSource.Agent.init(appKey, adUnitsArray);
        IronSource.Agent.reportAppStarted();

        // Enable ClientSideCallbacks
        IronSourceConfig.Instance.setClientSideCallbacks(true);

        // Integration checks run after init.
        ValidateIntegration();

        // Handlers are attached after init; several of them have empty bodies and do nothing when
        // raised.
        if (REWARDED_VIDEO)
        {
            // Add Rewarded Video Events
            IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        }

        if (INTERSTITIAL)
        {
            // Add Interstitial Events
            IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
            IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
            IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
            IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
            IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
            IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
            IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

            // The first interstitial is loaded here, so the earliest Show_Interstitial call can
            // find it ready.
            IronSource.Agent.loadInterstitial();
        }

        if (BANNER)
        {
            // Add Banner Events
            IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
            IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
            IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
            IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
            IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
            IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;
        }
    }


    /************* Validate Integration *************/

    void ValidateIntegration()
    {
        IronSource.Agent.validateIntegration();
    }

    void OnApplicationPause(bool isPaused)
    {
        // Unity's pause and resume are passed on to the SDK.
        IronSource.Agent.onApplicationPause(isPaused);
    }

    #region 激励视频监听
    public void RewardedVideoAdOpenedEvent()
    {
        // The game stays paused while the video is open; RewardedVideoAdClosedEvent lifts the
        // pause.
        Controller._instance.pause = true;
    }

    //在菜单场景奖励50水晶
    public void RewardedVideoAdClosedEvent()
    {
        // The reward is paid on close, not in RewardedVideoAdRewardedEvent, so any rewarded video
        // closed in the "menu" scene grants 50 crystals and shows a hint; other scenes get only
        // the counter reset.
        if (SceneManager.GetActiveScene().name == "menu")
        {
            Controller._instance.crystal += 50;
            FindObjectOfType<Canvas>().GetComponent<Menu>().ShowHint(50);
        }

        // Both ad close handlers zero these counters, so the next ad is timed from this point.
        Controller._instance.deathCount = 0;//计数器归零

        Controller._instance.adTime = 0;

        Controller._instance.pause = false;
    }
    public void RewardedVideoAvailabilityChangedEvent(bool available)
    {
    }
    public void RewardedVideoAdStartedEvent()
    {
    }

    //主要用于实现视频播放器门控，例如，您可以禁用奖励按钮，直到看完广告奖励。
    public void RewardedVideoAdEndedEvent()
    {
    }

    public void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
    }
    public void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
    }

    public void Show_RewardVideo()
    {
        // Does nothing when no video is available.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
        }
    }
    #endregion

    #region Banner监听
    public void BannerAdLoadedEvent()
    {
    }
    public void BannerAdLoadFailedEvent(IronSourceError error)
    {
    }
    public void BannerAdClickedEvent()
    {
    }
    public void BannerAdScreenPresentedEvent()
    {
    }
    public void BannerAdScreenDismissedEvent()
    {
    }
    public void BannerAdLeftApplicationEvent()
    {
    }

    public void Show_Banner()
    {
        // The banner is loaded with the inspector size and position, then displayed.
        IronSource.Agent.loadBanner(bannerSize, bannerPosition);
        IronSource.Agent.displayBanner();
    }
    public void HideBanner()
    {
        IronSource.Agent.hideBanner();
    }
    public void DestroyBanner()
    {
        IronSource.Agent.destroyBanner();
    }
    #endregion

    #region 插页式
    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
    }

    void InterstitialAdShowSucceededEvent()
    {
    }
    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
    }
    void InterstitialAdClickedEvent()
    {
    }

    void InterstitialAdClosedEvent()
    {
        // Resets the same counters as a closed rewarded video.
        Controller._instance.deathCount = 0;//计数器归零

        Controller._instance.adTime = 0;

        // The next interstitial is loaded straight away, so a later Show_Interstitial can find it
        // ready.
        IronSource.Agent.loadInterstitial();
    }

    void InterstitialAdReadyEvent()
    {
    }
    void InterstitialAdOpenedEvent()
    {

    }
    public void Show_Interstitial()
    {
        // Silently skips when no interstitial is loaded.
        if (IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
        }
    }
    #endregion
}
