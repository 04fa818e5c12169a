/*
 * Drives the car info panel for the car on show. SetCar is called on each CarSpawner spawn while
 * the panel is enabled, and it also runs after every coin change. An unlocked car shows the
 * upgrades and the tap-to-start prompt. A locked car shows the lock icon and a buy button whose
 * price turns NotEnoughMoneyColor, and which is disabled, when coins fall short. Buying takes
 * coins, unlocks the car, logs an analytics event, and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class NameAndUpgradesUI : MonoBehaviour
{
    public Text Name;

    [Space(10)]
    public Transform UpgradesTransform;

    [Space(10)]
    public Transform BuyVehicleTransform;
    public Button BuyButton;
    public Text BuyPrice;
    public Color NotEnoughMoneyColor = Color.red;

    [Space(10)]
    public Transform TapToStartText;

    [Space(10)]
    public Transform LockIcon;

    private Car m_car;
    /// <summary>
    /// Color.clear marks that the real price colour has not been captured yet. It is replaced by
    /// the Text's own colour on the first SetCar call.
    /// </summary>
    private Color m_defaultPriceColor = Color.clear;
	
	public void Awake()
    {
        BuyButton.onClick.AddListener(BuyVehicleClick);
    }

    public void SetCar(Car car)
    {
        m_car = car;

        // The colour is captured only once, before UpdateButtons may recolour the price. Otherwise
        // a red price could be stored as the default.
        if (m_defaultPriceColor == Color.clear)
        {
            m_defaultPriceColor = BuyPrice.color;
        }

        Name.text = car.CarName.ToUpper();

        UpdateButtons();
        BuyPrice.text = m_car.Price.ToString();
    }

    private void OnEnable()
    {
        // Subscriptions are added on enable and removed on disable, so a hidden panel ignores coin
        // and spawn events.
        GameController.OnCoinsAmountChanged += OnCoinsAmountChanged;
        CarSpawner.OnCarSpawn += OnCarSpawn;
    }

    private void OnCarSpawn(Car car)
    {
        SetCar(car);
    }

    private void OnDisable()
    {
        GameController.OnCoinsAmountChanged -= OnCoinsAmountChanged;
        CarSpawner.OnCarSpawn -= OnCarSpawn;
    }

    private void OnCoinsAmountChanged(int dif)
    {
        UpdateButtons();
    }

    private void BuyVehicleClick()
    {
        if (!m_car.Unlocked && m_car != null)
        {
            // Coins are taken before Unlock. The button's interactable flag, set in UpdateButtons,
            // is what requires enough coins for the click.
            GameController.Instance.Coins -= m_car.Price;
            m_car.Unlock();

            GameAnalytics.NewDesignEvent ("VehicleUnlocked:Bought:" + m_car.CarName);
        }

        UpdateButtons();
        // The game is saved on every click, including when the car was already unlocked.
        GameController.Instance.SaveGame();
    }

    private void UpdateButtons()
    {
        if (m_car.Unlocked)
        {
            UpgradesTransform.gameObject.SetActive(true);
            TapToStartText.gameObject.SetActive(true);

            BuyVehicleTransform.gameObject.SetActive(false);
            LockIcon.gameObject.SetActive(false);
        }
        else
        {
            UpgradesTransform.gameObject.SetActive(false);
            TapToStartText.gameObject.SetActive(false);

            BuyVehicleTransform.gameObject.SetActive(true);
            LockIcon.gameObject.SetActive(true);

            // Both the colour and the button state use the same test. For example, with 150 coins
            // and a price of 200 the price turns NotEnoughMoneyColor and the button is disabled.
            BuyPrice.color = GameController.Instance.Coins >= m_car.Price ? m_defaultPriceColor : NotEnoughMoneyColor;
            BuyButton.interactable = GameController.Instance.Coins >= m_car.Price;
        }
    }
}
