namespace GoogleMobileAds.Common
{
    /// <summary>
    /// App-wide ads settings. Initialize is called once per instance; the volume and mute settings
    /// apply to the whole application.
    /// </summary>
    public interface IMobileAdsClient
    {

        // Initializes the Google mobile ads client.  Call this method
        // early as it may take some time to receive a response.
        //
        // This method should be called only once throughout the life
        // of instance of GoogleMobileAds.
        //
        // Ads can be loaded before the initialization completes. In that case
        // any ads that don't match one of the configured ad sources
        // are likely to NO_FILL.  Ads with unmatched configurations
        // are used only after the SDK is initialized.  On initialization,
        // implemented ad sources may be loaded and eligible ads shown.
        //
        // The behavior of this method is undefined if called
        // more than once.
        void Initialize(string appId);

        // Sets the application volume.
        void SetApplicationVolume(float volume);

        // Mutes or unmutes the app volume.
        void SetApplicationMuted(bool muted);

    }

}
