using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Keys passed to GetText, GetImageByteArray and PerformClick are expected to be among those
    /// from GetAvailableAssetNames. Images come back as raw bytes.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Returns the template ID of the CustomNativeTemplateAd.
        string GetTemplateId();

        // Returns the image byte array associated the key of the native template ad.
        byte[] GetImageByteArray(string key);

        // Returns the list of available keys of the native template ad.
        List<string> GetAvailableAssetNames();

        // Returns the text associated with the key of the native template ad.
        string GetText(string key);

        // Programmatically performs a click on the native template ad asset specified by the asset name.
        void PerformClick(string assetName);

        // Records an impression on the associated native ad.
        void RecordImpression();

    }

}
