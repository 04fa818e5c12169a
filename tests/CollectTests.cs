/*
 * Drives a car through a level in play and checks pickups: what each kind pays out, how many the
 * level controller counts for the ride, the analytics lines they print, and how a big coin breaks
 * into eight parts that fly off. A second test checks that coins inside the magnet radius move
 * toward the car body, and that the magnet time bar's fill drops in step with the time left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CollectTests
{
    [Fact]
    public void PickupsPayOutAndCountForTheRide()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        var picked = new List<string>();
        var fuelAfterCanister = 0f;
        // Records the concrete type name of every pickup; for a fuel canister it also samples fuel
        // at that moment, so the later assert sees the refill and not fuel after more driving.
        Collectable.OnCollectablePickup += c =>
        {
            picked.Add(c.GetType().Name);
            if (c is FuelCanister) fuelAfterCanister = play.Car.FuelAmount;
        };
        play.Run(play.Stroke(4));
        play.Run("drive 10 0");
        // Fuel starts at half, so finding 1 right after a canister shows a refill rather than a
        // tank that was full all along.
        play.Car.FuelAmount = 0.5f;
        BigCoin bigCoin = null;
        // Steps one frame at a time, for at most 900 frames, until all eight parts of a big coin
        // have been picked.
        for (int frame = 0; frame < 900 && picked.Count(p => p == "BigCoinPart") < 8; frame++)
        {
            play.Run("frames 1");
            // The first time a BigCoin is picked, this finds it as the big coin whose collider is
            // off, checks that it split into eight parts, and checks that a part rises more than
            // one unit within 20 frames.
            if (bigCoin == null && picked.Contains("BigCoin"))
            {
                bigCoin = play.Scene.Level.GetComponentsInChildren<BigCoin>().First(b => !b.GetComponent<Collider2D>().enabled);
                Assert.Equal(8, bigCoin.GetComponentsInChildren<BigCoinPart>().Length);
                var startY = bigCoin.GetComponentInChildren<BigCoinPart>().transform.position.y;
                play.Run("frames 20");
                Assert.True(bigCoin.GetComponentInChildren<BigCoinPart>().transform.position.y > startY + 1);
            }
        }

        Assert.Equal(8, picked.Count(p => p == "BigCoinPart"));
        Assert.Contains("Magnet", picked);
        Assert.Equal(1f, fuelAfterCanister);
        // Coins and big coin parts both count toward the coin total, so their sum must match the
        // game's Coins, the show output and the ride's coin count.
        int coins = picked.Count(p => p == "Coin" || p == "BigCoinPart");
        Assert.Equal(coins, play.Scene.Game.Coins);
        Assert.Contains($"Coins: {coins}\n", play.Run("show"));
        var level = MonoBehaviourSingleton<LevelController>.Instance;
        Assert.Equal(coins, level.LastRideCoinsAmount);
        Assert.Equal(picked.Count(p => p == "FuelCanister"), level.LastRideCanisters);
        Assert.Equal(picked.Count(p => p == "Magnet"), level.LastRideMagnets);
        // Each pickup of any kind must print exactly one Collectable:Collected analytics line.
        Assert.Equal(picked.Count, play.Printed.Split('\n').Count(l => l.StartsWith("Analytics: Collectable:Collected:")));

        // Takes the glow directly under the big coin, not one under its parts; that glow's
        // Animator must have been told to hide.
        var glow = bigCoin.GetComponentsInChildren<CollectableGlow>().First(g => g.transform.parent == bigCoin.transform);
        Assert.True(glow.GetComponent<Animator>().GetBool("Hide"));
        var sound = MonoBehaviourSingleton<SoundController>.Instance.GetSource("Coin_collect");
        Assert.Equal("Collectable", sound.outputAudioMixerGroup.name);
        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void AMagnetPullsCoinsInsideItsRadiusWhileItsTimeRunsDown()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run(play.Stroke(4));
        play.Run("drive 10 0");
        while (play.Car.MagnetTimeLeft < 10) play.Run("frames 1");
        // Stops the car and lets one frame pass, so the body position used as the pull target
        // holds still.
        play.Run("drive 0 0", "frames 1");
        var body = play.Car.Rigidbody.transform.position;
        // Tracks only coins not yet collected (collider still enabled) that lie within
        // MagnetRadius of the body.
        var near = play.Scene.Level.GetComponentsInChildren<Coin>()
            .Where(c => c.GetComponent<Collider2D>().enabled && Vector3.Distance(c.transform.position, body) < play.Car.MagnetRadius).ToList();
        Assert.NotEmpty(near);
        var distances = near.Select(c => Vector3.Distance(c.transform.position, body)).ToList();
        play.Run("frames 30");
        // After 30 frames, each tracked coin must be either collected or nearer to the body than
        // it was before.
        Assert.All(near.Zip(distances), p => Assert.True(!p.First.GetComponent<Collider2D>().enabled
            || Vector3.Distance(p.First.transform.position, body) < p.Second));
        var magnetFill = GameObject.FindObjectsOfType(typeof(MagnetTime)).Cast<MagnetTime>().Single().FillImage;
        var first = magnetFill.fillAmount;
        play.Run("frames 120");
        Assert.True(magnetFill.fillAmount < first);
        // The fill must equal the time left divided by MagnetTime, compared to one decimal place.
        Assert.Equal(play.Car.MagnetTimeLeft / play.Car.MagnetTime, magnetFill.fillAmount, 1);
    }
}
