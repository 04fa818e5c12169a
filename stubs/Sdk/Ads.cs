// Stand-in for the mobile ad service's SDK (GoogleMobileAds.Api). No ads are fetched: an ad is
// loaded on LoadAd, and Show on a loaded ad prints one line, uses it up and raises its events.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
        public string Type = "reward";
        public double Amount = 1;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public static class MobileAds
    {
        public static bool Initialized { get; private set; }

        public static void Initialize(string appId)
        {
            Initialized = true;
            Debug.Log("Ads: initialised");
        }
    }

    public class InterstitialAd
    {
        private readonly string m_adUnitId;
        private bool m_loaded;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { m_adUnitId = adUnitId; }

        /// <summary>
        /// Marks the ad as loaded at once: no request goes out and OnAdFailedToLoad is never
        /// raised, while the real SDK loads over the network and reports the result by event.
        /// </summary>
        public void LoadAd(AdRequest request) => m_loaded = true;
        public bool IsLoaded() => m_loaded;

        public void Show()
        {
            if (!m_loaded) return;
            m_loaded = false;
            Debug.Log("Ads: interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => m_loaded = false;
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd s_instance;
        private bool m_loaded;

        public static RewardBasedVideoAd Instance => s_instance ?? (s_instance = new RewardBasedVideoAd());

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => m_loaded = true;
        public bool IsLoaded() => m_loaded;

        public void Show()
        {
            if (!m_loaded) return;
            m_loaded = false;
            Debug.Log("Ads: reward video shown");
            // Every show grants this fixed Reward before closing, whatever was watched.
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
