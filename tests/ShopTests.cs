/*
 * Tests for the vehicle shop. They cover stepping through vehicles, buying a locked one, paying
 * for upgrades and how upgrade levels feed the car's joints and wheels, and the free-upgrade
 * choice between a reward video and coins. Two-run tests call Isolated.Run twice with the same
 * prefs, so the second run's new Play sees what the first one saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void VehiclesAreChosenAndALockedOneIsBoughtForGood()
    {
        if (Isolated.Inside) return;
        // Each entry is a key and a value joined by a tab, so the shop starts with 250 coins.
        var prefs = Play.Prefs("COINS\t250");
        Isolated.Run(GetType(), nameof(ChooseAndBuy), prefs);
        Isolated.Run(GetType(), nameof(StartAgain), prefs);
    }

    internal void ChooseAndBuy(string prefs)
    {
        var play = new Play(prefs);
        var info = play.Scene.Root.GetComponentInChildren<NameAndUpgradesUI>();
        // Toggling the component must leave exactly one OnCarSpawn handler pointing at it, so
        // re-enabling must not subscribe a second time.
        info.enabled = false;
        info.enabled = true;
        Assert.Single(CarSpawner.OnCarSpawn.GetInvocationList(), h => ReferenceEquals(h.Target, info));
        // The first vehicle is selected at start, so Prev is disabled.
        Assert.Contains("click Prev: off", play.Run("frames 2", "click Prev"));
        var shown = play.Run("click Next", "frames 1", "show");
        Assert.Equal("Truck", play.Car.CarName);
        // Truck is the last vehicle, so Next is disabled on it.
        Assert.Contains("click Next: off", play.Run("click Next"));
        // A locked vehicle shows its buy price and hides the upgrade rows and the start prompt.
        Assert.Contains("VehicleName: TRUCK\nBuyPrice: 300\n", shown);
        Assert.DoesNotContain("EngineLevel", shown);
        Assert.DoesNotContain("TapToStart", shown);
        // 250 coins is below the 300 price, so Buy stays disabled.
        Assert.Contains("click Buy: off", play.Run("click Buy"));

        // This brings the coins to exactly 300, so the purchase leaves 0.
        play.Scene.Game.Coins += 50;
        shown = play.Run("click Buy", "frames 1", "show");
        Assert.True(play.Car.Unlocked);
        Assert.Contains("Coins: 0\n", shown);
        Assert.Contains("EngineLevel: LEVEL 1 / 20\n", shown);
        Assert.DoesNotContain("BuyPrice", shown);
    }

    internal void StartAgain(string prefs)
    {
        var play = new Play(prefs);
        play.Run("frames 2");
        Assert.Equal("Truck", play.Car.CarName);
        Assert.True(play.Car.Unlocked);
        // Both the selection and the unlock were restored from prefs, and Truck is not first, so
        // Prev is enabled.
        Assert.DoesNotContain("off", play.Run("click Prev"));
    }

    [Fact]
    public void AnUpgradeTakesItsPriceRaisesTheLevelAndSetsTheCar()
    {
        if (Isolated.Rerun(this)) return;
        // Tires start at level 20, the top of 20 levels, so their upgrade is already maxed.
        var play = new Play(Play.Prefs("COINS\t100", "Moped_tire\t20"));
        // At level 1 a step costs 1*20 + 0*0*4 = 20, so engine plus suspension take 40 of the 100
        // coins. The next engine step at level 2 costs 2*20 + 1*1*4 = 44.
        var shown = play.Run("frames 2", "click EngineUpgrade", "click SuspensionUpgrade", "frames 1", "show");
        Assert.Contains("EngineLevel: LEVEL 2 / 20\n", shown);
        Assert.Contains("EnginePrice: 44\n", shown);
        Assert.Contains("Coins: 60\n", shown);
        Assert.Contains("TirePrice: MAX\n", shown);
        Assert.Contains("click TireUpgrade: off", play.Run("click TireUpgrade"));
        Assert.Equal(2, PlayerPrefs.GetInt("Moped_engine"));
        Assert.Equal(60, PlayerPrefs.GetInt(GameController.CoinsPref));

        // Each value is lerped with t = (level - 1) / 19, which is 1/19 at level 2 of 20. Tires at
        // level 20 give t = 1, the top friction.
        var joint = play.Car.Rigidbody.GetComponents<WheelJoint2D>()[0];
        Assert.Equal(Mathf.Lerp(50, 200, 1 / 19f), joint.motor.maxMotorTorque, 3);
        Assert.Equal(Mathf.Lerp(-2300, -11000, 1 / 19f), joint.motor.motorSpeed, 1);
        Assert.Equal(Mathf.Lerp(-0.8f, -0.6f, 1 / 19f), joint.anchor.y, 4);
        Assert.Equal(Mathf.Lerp(0.1f, 0.8f, 1 / 19f), joint.suspension.dampingRatio, 4);
        Assert.All(play.Car.GetComponentsInChildren<Wheel>(), w => Assert.Equal(0.8f, w.Rigidbody.sharedMaterial.friction, 4));

        play.Scene.Game.Coins = 10;
        // Ten coins cannot cover the 44 price, so the engine button is disabled.
        Assert.Contains("click EngineUpgrade: off", play.Run("frames 1", "click EngineUpgrade"));
    }

    [Fact]
    public void AFreeUpgradeIsPaidByTheRewardVideoOrByCoins()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play(Play.Prefs("COINS\t200"));
        play.Run("frames 2");
        // Each case gives the button picked in the choice panel, whether coins drop and how many
        // levels are gained. Closing changes nothing.
        foreach (var (choice, coinsTaken, levelsGained) in new[] { ("UpgradeWithAd", false, 1), ("UpgradeWithPay", true, 1), ("CloseChoice", false, 0) })
        {
            var shown = "";
            // ResetGame re-rolls which upgrade is free, so the loop resets up to 20 times until
            // one shows FREE.
            for (int resets = 0; resets < 20 && !shown.Contains("Free: FREE"); resets++)
            {
                play.Scene.Game.ResetGame();
                shown = play.Run("frames 1", "show");
            }
            var free = new[] { "Engine", "Suspension", "Tire" }.Single(t => shown.Contains(t + "Free: FREE"));
            int Level() => free == "Engine" ? play.Car.EngineLevel : free == "Suspension" ? play.Car.SuspensionLevel : play.Car.TiresLevel;
            int level = Level(), coins = play.Scene.Game.Coins;
            // The paid option uses the normal price formula for the current level.
            Assert.Contains("UpgradeWithPayPrice: " + (level * 20 + (level - 1) * (level - 1) * 4), play.Run($"click {free}Upgrade", "show"));
            var printed = play.Run($"click {choice}", "frames 1", "show");
            Assert.Equal(level + levelsGained, Level());
            Assert.Equal(coinsTaken, play.Scene.Game.Coins < coins);
            Assert.Equal(choice == "UpgradeWithAd", printed.Contains("Ads: reward video shown"));
            // Whichever button is picked, the choice panel closes.
            Assert.DoesNotContain("UpgradeWithPayPrice", printed);
        }
    }
}
