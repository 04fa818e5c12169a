/*
 * Singleton dialog for choosing how to pay for a free-offered upgrade. Open stores two callbacks,
 * one for a reward video and one for coins, and enables the pay option only when coins cover the
 * price. Either click runs its path and then Close clears both callbacks and hides the content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UpgradeChooseInfo :MonoBehaviourSingleton<UpgradeChooseInfo> {
    private UnityAction UpgradeWithAd;
    private UnityAction UpgradeWithPay;
    public Button UpgradeWithPayButton;
    public Text UpgradeWithPayText;
    public Text Name;
    public Color AllowUpgradeWithPayColor;
    public Color DisallowUpgradeWithPayColor;

    public Transform Content;
    public void Start()
    {
        // The dialog starts hidden. Only Content is toggled, so the singleton object itself stays
        // active.
        Content.gameObject.SetActive(false);
    }

    public void Open(UnityAction WithAd, UnityAction WithPay, int upgradePrice, string name)
    {
        Content.gameObject.SetActive(true);
        UpgradeWithAd = WithAd;
        UpgradeWithPay = WithPay;
        // With 50 coins and a price of 76, the pay button is disabled and its text uses
        // DisallowUpgradeWithPayColor.
        bool upgradeable = GameController.Instance.Coins >= upgradePrice;

        UpgradeWithPayButton.interactable = upgradeable;
        UpgradeWithPayText.color = upgradeable ? AllowUpgradeWithPayColor : DisallowUpgradeWithPayColor;
        UpgradeWithPayText.text = upgradePrice.ToString();
        Name.text = name;
    }
    public void UpgradeWithAdClick()
    {
        // The callback is passed to AdController before Close clears the field, so clearing does
        // not cancel the call made after the video.
        AdController.ShowRewardVideo(UpgradeWithAd);
        Close();
    }
    public void UpgradeWithPayClick()
    {
        // The null check covers a click after Close has already cleared the callbacks.
        if(UpgradeWithPay != null)
            UpgradeWithPay();
        Close();
    }
    public void Close()
    {
        UpgradeWithAd = UpgradeWithPay = null;
        Content.gameObject.SetActive(false);
    }
}
