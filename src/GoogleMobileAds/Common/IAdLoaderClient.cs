using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// LoadAd returns nothing, so the loaded ad or the failure is reported through these events.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Ad loader event raised when native custom template ad is loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Ad loader event raised when an ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Load an ad with the associated AdRequest.
        void LoadAd(AdRequest request);

    }

}
