using System;
using UnityEngine;
using UnityEngine.Events;
using GoogleMobileAds.Api;
using GameAnalyticsSDK;
using CodeStage.AntiCheat.ObscuredTypes;


/// <summary>
/// Init must run before ShowRewardVideo, because RewardVideo is only assigned there.
/// </summary>
public class AdController
{
    public static string AndroidAppID = "YOUR_ADMOB_APP_ID";
    public static string IOSAppID = "YOUR_ADMOB_APP_ID";


    public static string InterstitialAndroid = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    public static string InterstitialIOS = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    private static InterstitialAd m_interstitial;

    public static string rewardVideoAndroid = "YOUR_REWARDED_AD_UNIT_ID";
    public static string rewardVideoIOS = "YOUR_REWARDED_AD_UNIT_ID";

    public static RewardBasedVideoAd RewardVideo;

    private static AdRequest m_rewardVideoAdRequest;
    public static UnityAction OnReward;

    private static int m_rewardLoadFailCount = 0;

    /// <summary>
    /// Init reads this from ObscuredPrefs key "AD", defaulting to true. When it is false, no
    /// interstitial is loaded or shown.
    /// </summary>
    static ObscuredBool m_allowAD = true;

    public static void Init()
    {
#if UNITY_IOS
        MobileAds.Initialize(IOSAppID);
#else
        MobileAds.Initialize(AndroidAppID);
#endif
       
        CreateRewardVideoAD();
        LoadRewardVideo();

        // Only interstitials depend on the flag. Reward videos load regardless.
        m_allowAD = ObscuredPrefs.GetBool("AD", true);
        if (m_allowAD)
        {
            CreateInterstitialAD();
            LoadInterstitial();
        }

        Debug.Log("Ad initilized");
    }

    private static void CreateInterstitialAD()
    {

    }

    private static void LoadInterstitial()
    {
        // Each load replaces the ad object. The old one is destroyed first, and fresh handlers are
        // attached to the new one.
        if (m_interstitial != null)
            m_interstitial.Destroy();

#if UNITY_IOS
      string adUnitId = InterstitialIOS;
#else
      string adUnitId = InterstitialAndroid;
#endif

      Debug.Log("Start load interstitial video ad");
      m_interstitial = new InterstitialAd(adUnitId);

      m_interstitial.OnAdClosed += InterstitialOnAdClosed;
      m_interstitial.OnAdFailedToLoad += InterstitialOnAdFailedToLoad;
      m_interstitial.OnAdLeavingApplication += InterstitialOnAdLeavingApplication;

      AdRequest request = new AdRequest.Builder().Build();
      m_interstitial.LoadAd(request);
    }

    public static void ShowInterstitial()
    {
        // Does nothing unless an ad is loaded and allowed. The caller gets no signal either way.
        if (m_interstitial != null && m_interstitial.IsLoaded() && m_allowAD)
        {
            m_interstitial.Show();
            GameAnalytics.NewDesignEvent("AD:Interstitial:Show");
        }
    }
    

    private static void InterstitialOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
    {
        Debug.LogWarning("Failed to load interstitial video " + adFailedToLoadEventArgs.Message);
        GameAnalytics.NewDesignEvent("AD:Interstitial:FailedToLoad");
        // Retries at once, with no delay or retry limit.
        LoadInterstitial();
    }
    

    private static void InterstitialOnAdLeavingApplication(object sender, EventArgs eventArgs)
    {
        GameAnalytics.NewDesignEvent("AD:Interstitial:LeavingApplication");
        LoadInterstitial();
    }

    private static void InterstitialOnAdClosed(object sender, EventArgs eventArgs)
    {
        GameAnalytics.NewDesignEvent("AD:Interstitial:Closed");
        // A closed ad is used up, so the next one loads immediately.
        LoadInterstitial();
    }

    public static void ShowRewardVideo(UnityAction onReward)
    {
        // The callback is held only while a video plays. If no video is loaded, the callback is
        // cleared and never invoked.
        if (RewardVideo.IsLoaded())
        {
            OnReward = onReward;
            RewardVideo.Show();

        }
        else
            OnReward = null;

    }

    private static void CreateRewardVideoAD()
    {
        // RewardBasedVideoAd is a single shared instance. Each call here attaches the handlers
        // again, and one request object is reused for every load.
        RewardVideo = RewardBasedVideoAd.Instance;
        m_rewardVideoAdRequest = new AdRequest.Builder().Build();

        RewardVideo.OnAdFailedToLoad += RewardVideoOnAdFailedToLoad;
        RewardVideo.OnAdClosed += RewardVideoOnAdClosed;
        RewardVideo.OnAdRewarded += RewardVideoOnAdRewarded;
    }

    private static void RewardVideoOnAdRewarded(object sender, Reward reward)
    {
        // Cleared after use, so a later reward cannot run an earlier caller's action.
        if (OnReward != null)
            OnReward();
        GameAnalytics.NewDesignEvent("AD:Reward:Rewarded");
        OnReward = null;
        LoadRewardVideo();
    }

    private static void RewardVideoOnAdClosed(object sender, EventArgs eventArgs)
    {
        // Closing also clears the callback, so it runs only if the rewarded event arrives before
        // the close.
        OnReward = null;
        LoadRewardVideo();
    }

    private static void RewardVideoOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
    {
        Debug.LogWarning("Failed to load reward video " + adFailedToLoadEventArgs.Message);
        m_rewardLoadFailCount++;
        // Once more than 10 failures have been counted, automatic retries stop. Loading then
        // resumes only through an explicit LoadRewardVideo call.
        if (m_rewardLoadFailCount > 10)
            return;
        
        OnReward = null;
        LoadRewardVideo();
    }

    public static void LoadRewardVideo()
    {

#if UNITY_IOS
        string adUnitId = rewardVideoIOS;
#else
        string adUnitId = rewardVideoAndroid;
#endif

        Debug.Log("Start load reward video ad");
        RewardVideo.LoadAd(m_rewardVideoAdRequest, adUnitId);
    }
}
