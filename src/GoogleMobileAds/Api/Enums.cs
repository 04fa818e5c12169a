namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender specification for publisher provided targeting info.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The user’s gender is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// Male
        /// </summary>
        Male,

        /// <summary>
        /// Female
        /// </summary>
        Female

    }

    /// <summary>
    /// Native ad types supported by the Google Mobile Ads SDK. For more
    /// information about native ads, see the native ad format
    /// guides at https://developers.google.com/admob/unity/native.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Native custom template ad.
        /// </summary>
        CustomTemplate

    }

}
