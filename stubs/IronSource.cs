// Stand-in for the ironSource ads SDK: no ads are shown; each request prints one "[ad] ..." line
// and the matching events are raised at once, in the order the real SDK raises them.
using System;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    bool rewardedVideoAvailable;
    bool interstitialReady;

    // Called by the host on each fresh boot: drops all event handlers and any loaded ad.
    public static void Reset()
    {
        IronSourceEvents.Clear();
        Agent.rewardedVideoAvailable = false;
        Agent.interstitialReady = false;
    }

    /// <summary>
    /// Whatever the app key and ad units, rewarded video is available right after this call,
    /// whereas the SDK must fetch a video first and can report it unavailable.
    /// </summary>
    public void init(string appKey, string[] adUnits)
    {
        Debug.Log("[ad] init " + appKey + " " + string.Join(",", adUnits));
        rewardedVideoAvailable = true;
        IronSourceEvents.RewardedVideoAvailabilityChanged(true);
    }

    public void reportAppStarted() { Debug.Log("[ad] app started"); }
    public void validateIntegration() { Debug.Log("[ad] validate integration"); }
    public void onApplicationPause(bool isPaused) { Debug.Log("[ad] pause " + isPaused); }

    public bool isRewardedVideoAvailable() { return rewardedVideoAvailable; }

    // The video stays available afterwards.
    public void showRewardedVideo()
    {
        if (!rewardedVideoAvailable)
        {
            Debug.Log("[ad] rewarded video not available");
            return;
        }
        Debug.Log("[ad] rewarded video");
        IronSourceEvents.RewardedVideoShown(new IronSourcePlacement());
    }

    /// <summary>
    /// Every load succeeds at once and never raises onInterstitialAdLoadFailedEvent, whereas the
    /// SDK can fail a load and report it through that event.
    /// </summary>
    public void loadInterstitial()
    {
        Debug.Log("[ad] load interstitial");
        interstitialReady = true;
        IronSourceEvents.InterstitialReady();
    }

    public bool isInterstitialReady() { return interstitialReady; }

    // An interstitial shows once; it must be loaded again after.
    public void showInterstitial()
    {
        if (!interstitialReady)
        {
            Debug.Log("[ad] interstitial not ready");
            return;
        }
        Debug.Log("[ad] interstitial");
        interstitialReady = false;
        IronSourceEvents.InterstitialShown();
    }

    /// <summary>
    /// The size is ignored and the load always succeeds, whereas the SDK can report a failed banner
    /// load through onBannerAdLoadFailedEvent.
    /// </summary>
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Debug.Log("[ad] load banner " + position);
        IronSourceEvents.BannerLoaded();
    }

    public void displayBanner()
    {
        Debug.Log("[ad] display banner");
        IronSourceEvents.BannerLoaded();
    }

    public void hideBanner() { Debug.Log("[ad] hide banner"); }
    public void destroyBanner() { Debug.Log("[ad] destroy banner"); }
}

public static class IronSourceEvents
{
    // Some events are never raised here.
#pragma warning disable 0067, 0414
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdClosedEvent;

    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action onBannerAdClickedEvent;
    public static event Action onBannerAdScreenPresentedEvent;
    public static event Action onBannerAdScreenDismissedEvent;
    public static event Action onBannerAdLeftApplicationEvent;
#pragma warning restore 0067, 0414

    // Raised from IronSource above (an event can only be raised by its own class).
    internal static void RewardedVideoAvailabilityChanged(bool available)
    {
        if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(available);
    }

    internal static void RewardedVideoShown(IronSourcePlacement placement)
    {
        if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent();
        if (onRewardedVideoAdStartedEvent != null) onRewardedVideoAdStartedEvent();
        if (onRewardedVideoAdEndedEvent != null) onRewardedVideoAdEndedEvent();
        if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement);
        if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
    }

    internal static void InterstitialReady()
    {
        if (onInterstitialAdReadyEvent != null) onInterstitialAdReadyEvent();
    }

    internal static void InterstitialShown()
    {
        if (onInterstitialAdOpenedEvent != null) onInterstitialAdOpenedEvent();
        if (onInterstitialAdShowSucceededEvent != null) onInterstitialAdShowSucceededEvent();
        if (onInterstitialAdClosedEvent != null) onInterstitialAdClosedEvent();
    }

    internal static void BannerLoaded()
    {
        if (onBannerAdLoadedEvent != null) onBannerAdLoadedEvent();
    }

    internal static void Clear()
    {
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdOpenedEvent = null;
        onRewardedVideoAdStartedEvent = null;
        onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
        onInterstitialAdReadyEvent = null;
        onInterstitialAdLoadFailedEvent = null;
        onInterstitialAdOpenedEvent = null;
        onInterstitialAdShowSucceededEvent = null;
        onInterstitialAdShowFailedEvent = null;
        onInterstitialAdClickedEvent = null;
        onInterstitialAdClosedEvent = null;
        onBannerAdLoadedEvent = null;
        onBannerAdLoadFailedEvent = null;
        onBannerAdClickedEvent = null;
        onBannerAdScreenPresentedEvent = null;
        onBannerAdScreenDismissedEvent = null;
        onBannerAdLeftApplicationEvent = null;
    }
}

public class IronSourceConfig
{
    public static IronSourceConfig Instance { get; } = new IronSourceConfig();
    /// <summary>
    /// The body is empty here, whereas the SDK uses this setting to choose between client-side and
    /// server-side rewarded callbacks.
    /// </summary>
    public void setClientSideCallbacks(bool status) { }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string OFFERWALL = "offerwall";
    public const string BANNER = "banner";
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize();
}

/// <summary>
/// Only the bottom position exists here; the SDK also offers a top one.
/// </summary>
public enum IronSourceBannerPosition { BOTTOM }

/// <summary>
/// Empty here, unlike the SDK's placement, which carries the reward's name and amount.
/// </summary>
public class IronSourcePlacement { }

/// <summary>
/// Empty here, unlike the SDK's error, which carries a code and a description.
/// </summary>
public class IronSourceError { }
