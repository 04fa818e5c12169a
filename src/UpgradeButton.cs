/*
 * Drives one upgrade button per car stat: engine, suspension or tires. It shows the current car's
 * level and the next price, charges coins on a click, and refreshes on coin changes, car spawns
 * and unlocks. After each game reset a random stat may be offered free. The static m_allowFree
 * holds the single free type for all buttons. Clicking the free button opens UpgradeChooseInfo,
 * which offers a reward video or payment. Each finished upgrade clears the offer, refreshes the
 * button and saves.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UpgradeButton : MonoBehaviour 
{
    /// <summary>
    /// Engine, Suspension and Tire are 0, 1 and 2, matching the range drawn in OnGameReset. None
    /// sits far outside that range to mean no type is free.
    /// </summary>
    public enum UpgradeType
    {
        Engine,
        Suspension,
        Tire,
        None = 10000
    }

    public UpgradeType Type;
    public Text Name;
    public Text Level;
    public Text Price;
    public Color NotEnoughMoneyColor = Color.red;
    public GameObject UpgradePriceContainer;
    public GameObject UpgradeFreeContainer;

    private Button m_button;
    private Color m_defaultPriceColor = Color.clear;

    /// <summary>
    /// Shared by every button, so only one upgrade type can be free at a time.
    /// </summary>
    private static UpgradeType m_allowFree = UpgradeType.None;

    void Awake()
    {
        m_button = GetComponent<Button>();
        m_button.onClick.AddListener(OnClick);

        // Subscriptions live from Awake to OnDestroy rather than enable to disable, so the button
        // keeps reacting while hidden.
        GameController.OnCoinsAmountChanged += OnCoinsAmountChanged;
        GameController.OnGameReset += OnGameReset;
        CarSpawner.OnCarSpawn += OnCarSpawn;
        Car.OnUnlock += CarUnlocked;

        // Captured before any recolouring so UpdateButton can restore the normal price colour.
        m_defaultPriceColor = Price.color;
        DisallowFree();

    }

    private void OnDestroy()
    {
        GameController.OnCoinsAmountChanged -= OnCoinsAmountChanged;
        GameController.OnGameReset -= OnGameReset;
        CarSpawner.OnCarSpawn -= OnCarSpawn;
        Car.OnUnlock -= CarUnlocked;
    }
    
    private void OnGameReset()
    {
        // An offer is rolled only when a reward video is loaded and no type is free. Each button
        // draws 0 to 2 and becomes free only on matching its own type. Once one button claims the
        // offer, the rest take DisallowFree, so at most one stat is free.
        if (AdController.RewardVideo.IsLoaded() && m_allowFree == UpgradeType.None)
        {
            int value = Random.Range(0, 3);
            if (value == (int)this.Type)
            {
                AllowFree();
            }
            else
            {
                DisallowFree();
            }
        }
        else
        {
            DisallowFree();
        }
    }

    private void AllowFree()
    {
        m_allowFree = Type;
        UpgradeFreeContainer.gameObject.SetActive(true);
        UpgradePriceContainer.gameObject.SetActive(false);
    }

    private void DisallowFree()
    {
        // Only the button that owns the offer clears the shared value. Hiding another button's
        // free badge leaves the offer intact.
        if (m_allowFree == Type) m_allowFree = UpgradeType.None;

        UpgradeFreeContainer.gameObject.SetActive(false);
        UpgradePriceContainer.gameObject.SetActive(true);
    }

    private void CarUnlocked(Car car)
    {
        if (CarSpawner.Instance.CurrentCar != null && CarSpawner.Instance.CurrentCar.Unlocked)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

        UpdateButton();
    }

    private void OnCarSpawn(Car car)
    {
        if (car.Unlocked)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

        UpdateButton();
    }

    private void OnCoinsAmountChanged(int dif)
    {
        UpdateButton();
    }

    private void OnClick()
    {
        if (CarSpawner.Instance.CurrentCar == null) return;

        // The free button opens the choice dialog with the next level's paid price instead of
        // upgrading at once. The dialog calls UpgradeFree after a reward video, or Upgrade when
        // paying.
        if(this.Type == m_allowFree)
        {
            int price = 0;
            switch (Type)
            {
                case UpgradeType.Engine: price = GetUpgradePriceByLevel (CarSpawner.Instance.CurrentCar.EngineLevel); break;
                case UpgradeType.Suspension: price = GetUpgradePriceByLevel (CarSpawner.Instance.CurrentCar.SuspensionLevel); break;
                case UpgradeType.Tire: price = GetUpgradePriceByLevel (CarSpawner.Instance.CurrentCar.TiresLevel); break;
            }
            UpgradeChooseInfo.Instance.Open (UpgradeFree, Upgrade, price, Name.text);
        }else
        {
            Upgrade ();
        }
    }

    void UpgradeFree()
    {
        switch (Type)
        {
            case UpgradeType.Engine: CarSpawner.Instance.CurrentCar.UpgradeEngine(); break;
            case UpgradeType.Suspension: CarSpawner.Instance.CurrentCar.UpgradeSuspension(); break;
            case UpgradeType.Tire: CarSpawner.Instance.CurrentCar.UpgradeTires(); break;
        }

        // Clearing the offer before the refresh makes the button's state depend on coins again.
        DisallowFree();
        UpdateButton();
        GameController.Instance.SaveGame();
    }

    void Upgrade()
    {
        switch (Type)
        {
            case UpgradeType.Engine:
                CarSpawner.Instance.CurrentCar.UpgradeEngine();
                // The upgrade runs first, so the price is for the level just left. Going from
                // level 3 to 4 charges GetUpgradePriceByLevel(3) = 60 + 16 = 76, the same figure
                // shown before the click.
                GameController.Instance.Coins -= GetUpgradePriceByLevel(CarSpawner.Instance.CurrentCar.EngineLevel - 1);
                break;
            case UpgradeType.Suspension:
                CarSpawner.Instance.CurrentCar.UpgradeSuspension();
                GameController.Instance.Coins -= GetUpgradePriceByLevel(CarSpawner.Instance.CurrentCar.SuspensionLevel - 1);
                break;
            case UpgradeType.Tire:
                CarSpawner.Instance.CurrentCar.UpgradeTires();
                GameController.Instance.Coins -= GetUpgradePriceByLevel(CarSpawner.Instance.CurrentCar.TiresLevel - 1);
                break;
        }

        DisallowFree();
        UpdateButton();
        GameController.Instance.SaveGame();
    }

    private void UpdateButton()
    {
        bool upgradeable = false;
        int level = 0;
        int price = 0;
        
        if (CarSpawner.Instance.CurrentCar != null)
        {
            switch (Type)
            {
                case UpgradeType.Engine:
                    level = CarSpawner.Instance.CurrentCar.EngineLevel;
                    price = GetUpgradePriceByLevel (level);
                    // Buying needs enough coins and a level below the cap of 20.
                    upgradeable = GameController.Instance.Coins >= price && level < 20;
                    break;
                case UpgradeType.Suspension:
                    level = CarSpawner.Instance.CurrentCar.SuspensionLevel;
                    price = GetUpgradePriceByLevel (level);
                    upgradeable = GameController.Instance.Coins >= price && level < 20;
                    break;
                case UpgradeType.Tire:
                    level = CarSpawner.Instance.CurrentCar.TiresLevel;
                    price = GetUpgradePriceByLevel (level);
                    upgradeable = GameController.Instance.Coins >= price && level < 20;
                    break;
            }
        }

        // A free offer keeps the button clickable even without enough coins, since the dialog then
        // settles how to pay.
        m_button.interactable = upgradeable || m_allowFree == this.Type;

        Price.color = upgradeable ? m_defaultPriceColor : NotEnoughMoneyColor;
        // At level 20 the price reads MAX. It still shows NotEnoughMoneyColor, because upgradeable
        // is false at the cap.
        Price.text = level >= 20 ? "MAX" : price.ToString();
        Level.text = string.Format ("LEVEL {0} / 20", level);
    }

    private int GetUpgradePriceByLevel(int level)
    {
        // The price grows quadratically. Level 1 costs 20, level 5 costs 100 + 64 = 164, and level
        // 19 costs 380 + 1296 = 1676.
        return level * 20 + (level - 1) * (level - 1) * 4;
    }
}
