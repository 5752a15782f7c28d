/*
 * Wraps the Google Mobile Ads SDK for one interstitial ad and the shared reward-based video ad,
 * turning SDK events into callbacks supplied by the caller. InitAdService must run before any
 * reward video request, because it initializes the SDK and attaches the reward handlers. The
 * request methods store the callbacks and capture the caller's SynchronizationContext, then start
 * a load. The SDK event handlers post the stored callbacks back to that context, so they run there
 * rather than on the thread raising the event. A reward video is shown as soon as its load
 * completes, while an interstitial waits for a separate ShowInterstitialAd call.
 */
using System;
using System.Threading;
using GoogleMobileAds.Api;
using UniFramework.Generic;
using UnityEngine;

public class AdManager : SingletonMonoBehaviour<AdManager>
{
    private bool isInitiated;
    private bool isShowingRewardVideo;
    private InterstitialAd interstitial;
    private Action interstitialShowCallback;
    private RewardBasedVideoAd rewardVideo;
    private Action<int, int> rewardVideoGetRewardCallback;
    private Action rewardVideoCloseCallback;
    private Action rewardVideoFailCallback;

    /// <summary>
    /// Captured when a request or show starts, and used by the handlers to post callbacks back to
    /// the caller's context.
    /// </summary>
    private SynchronizationContext interstitialContext;
    private SynchronizationContext rewardContext;
    private SynchronizationContext closeContext;
    
    private readonly string APP_ID = "ca-app-pub-0000000000000000~0000000000";
    private readonly string UNIT_ID_INTERSTITIAL = "ca-app-pub-0000000000000000/0000000000";
    private readonly string UNIT_ID_INTERSTITIAL_TEST = "ca-app-pub-3940256099942544/1033173712"; // google test
    private readonly string UNIT_ID_REWARD_VIDEO = "ca-app-pub-0000000000000000/0000000001";
    private readonly string UNIT_ID_REWARD_VIDEO_TEST = "ca-app-pub-3940256099942544/5224354917"; // google test

    public void InitAdService()
    {
        // Attaching the handlers a second time to the shared reward instance would make every
        // callback fire twice per event.
        if (isInitiated) return;

        MobileAds.Initialize(APP_ID);
        Debug.Log("[== AdManager ==] Init Service");
        
        // RewardVideo
        rewardVideo = RewardBasedVideoAd.Instance;
        // The reward video instance is a shared singleton, so its handlers are attached once here
        // and never detached.
        rewardVideo.OnAdLoaded += RewardVideoCallbackOnAdLoaded;
        rewardVideo.OnAdFailedToLoad += RewardVideoCallbackOnAdFailedToLoad;
        rewardVideo.OnAdOpening += RewardVideoCallbackOnAdOpened;
        rewardVideo.OnAdStarted += RewardVideoCallbackOnAdStarted;
        rewardVideo.OnAdRewarded += RewardVideoCallbackOnAdRewarded;
        rewardVideo.OnAdClosed += RewardVideoCallbackOnAdClosed;
        rewardVideo.OnAdLeavingApplication += RewardVideoCallbackOnAdLeavingApplication;

        isInitiated = true;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        DestroyAll();
    }

    public void DestroyAll()
    {
        if (interstitial != null)
            interstitial.Destroy();

        // The shared reward instance is not destroyed, only dereferenced, after which
        // CheckRewardAdAvailable returns false.
        rewardVideo = null;
    }

    /// <summary>
    /// InterstitialAD
    /// </summary>
    public void RequestInterstitialAd(Action showCallback)
    {
        // An already loaded interstitial is kept as it is, and the showCallback passed to this
        // call is dropped in favor of the stored one.
        if (interstitial != null && interstitial.IsLoaded())
            return;

        interstitialShowCallback = showCallback;
        string adUnitId = UNIT_ID_INTERSTITIAL;
        // A previous instance that has not loaded is destroyed before being replaced, and its
        // event handlers go with it.
        if (interstitial != null)
            interstitial.Destroy();
        interstitial = new InterstitialAd(adUnitId);

        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += InterstitialCallbackOnAdLoaded;

        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += InterstitialCallbackOnAdFailedToLoad;

        // Called when an ad is shown.
        interstitial.OnAdOpening += InterstitialCallbackOnAdOpened;

        // Called when the ad is closed.
        interstitial.OnAdClosed += InterstitialCallbackOnAdClosed;

        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += InterstitialCallbackOnAdLeavingApplication;

        AdRequest request = new AdRequest.Builder().Build();

        interstitial.LoadAd(request);
    }

    public void ShowInterstitialAd()
    {
        // With nothing loaded, the stored callback runs at once and synchronously, so the caller
        // continues as if the ad had closed.
        if (interstitial.IsLoaded() == false)
        {
            interstitialShowCallback();
            return;
        }

        // The context must be captured before Show, so that the close handler can post the
        // callback back to it.
        interstitialContext = SynchronizationContext.Current;
        interstitial.Show();
    }

    public void InterstitialCallbackOnAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("[== AdManager ==] Interstitial : Loaded Successfully");
    }

    public void InterstitialCallbackOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("[== AdManager ==] Interstitial : Loaded failed : " + args.Message);
    }

    public void InterstitialCallbackOnAdOpened(object sender, EventArgs args)
    {
        Debug.Log("[== AdManager ==] Interstitial : ad clicked");
    }

    public void InterstitialCallbackOnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("[== AdManager ==] Interstitial : ad closed");
        interstitialContext.Post(_ =>
        {
            interstitialShowCallback();
        }, null);
    }

    public void InterstitialCallbackOnAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("[== AdManager ==] Interstitial : leave application");
    }

    /// <summary>
    /// RewardVideoAD
    /// </summary>
    public void RequestRewardVideoAd(Action<int, int> getRewardCallback, Action closeCallback, Action failCallback)
    {
        // When an ad is already loaded, the request reports failure through failCallback and
        // starts no new load.
        if (IsRewardAdLoaded())
        {
            failCallback();
            return;
        }

        // Both contexts take the same current context, so the reward, close and fail callbacks all
        // return to the requesting context.
        rewardContext = SynchronizationContext.Current;
        closeContext = SynchronizationContext.Current;
        rewardVideoGetRewardCallback = getRewardCallback;
        rewardVideoCloseCallback = closeCallback;
        rewardVideoFailCallback = failCallback;
        string adUnitId = UNIT_ID_REWARD_VIDEO;

        AdRequest request = new AdRequest.Builder().Build();
        rewardVideo.LoadAd(request, adUnitId);
    }

    private void ShowRewardVideoAd()
    {
        rewardVideo.Show();
        // Set after Show and cleared by the reward or close handler, so that
        // CheckRewardAdAvailable refuses a second show in between.
        isShowingRewardVideo = true;
    }

    private bool IsRewardAdLoaded()
    {
        return rewardVideo.IsLoaded();
    }

    /// <summary>
    /// Returns false after DestroyAll or while an ad is on screen, and otherwise reports the SDK's
    /// loaded state.
    /// </summary>
    public bool CheckRewardAdAvailable()
    {
        // 로드된 광고가 없으면 실패
        if (rewardVideo == null)
            return false;

        // 현재 광고 show 중이면 실패
        if (isShowingRewardVideo)
            return false;

        return rewardVideo.IsLoaded();
    }

    public void RewardVideoCallbackOnAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("[== AdManager ==] RewardVideo : Loaded Successfully");
        // A load completing while another reward video is still showing does not show the ad and
        // posts the fail callback instead.
        if (CheckRewardAdAvailable())
            ShowRewardVideoAd();
        else
        {
            rewardContext.Post(_ =>
            {
                rewardVideoFailCallback();
            }, null);
        }
    }

    public void RewardVideoCallbackOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("[== AdManager ==] RewardVideo : Loaded failed : " + args.Message);
        rewardContext.Post(_ =>
        {
            rewardVideoFailCallback();
        }, null);
    }

    public void RewardVideoCallbackOnAdOpened(object sender, EventArgs args)
    {
        Debug.Log("[== AdManager ==] RewardVideo : AdOpened");
    }

    public void RewardVideoCallbackOnAdStarted(object sender, EventArgs args)
    {
        Debug.Log("[== AdManager ==] RewardVideo : AdStarted");
    }

    public void RewardVideoCallbackOnAdRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        Debug.Log("[== AdManager ==] RewardVideo : OnAdRewarded : " + amount + " " + type);

        // 1. 아이템 지급
        int rewardItemId = 0;
        int rewardItemAmount = 0;
        // Only this reward type maps to an item. Any other type delivers (0, 0) to the callback.
        if (type.Equals("Reward_BatteryPack"))
        {
            rewardItemId = GameSettings.BATTERY_PACK_ID;
            // The cast truncates toward zero, so an amount of 2.7 grants 2.
            rewardItemAmount = (int)amount;
        }

        // The flag is cleared here and again in the close handler, so either event alone ends the
        // showing state.
        isShowingRewardVideo = false;
        rewardContext.Post(_ =>
        {
            rewardVideoGetRewardCallback(rewardItemId, rewardItemAmount);
        }, null);
    }

    public void RewardVideoCallbackOnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("[== AdManager ==] RewardVideo : AdClose");

        isShowingRewardVideo = false;
        closeContext.Post(_ =>
        {
            rewardVideoCloseCallback();
        }, null);
    }

    public void RewardVideoCallbackOnAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("[== AdManager ==] RewardVideo : OnAdLeavingApplication");
    }
    
}
