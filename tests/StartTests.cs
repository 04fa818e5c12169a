/*
 * Startup tests: saved coins, distance and upgrade levels are loaded and the selected vehicle is
 * spawned with its menu. A ride that ends the game is saved and seen by a later run on the same
 * prefs file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsProgressAndSpawnsTheSelectedVehicleWithItsMenu()
    {
        if (Isolated.Rerun(this)) return;
        // A saved vehicle that is no longer in the list gives way to the first one.
        var prefs = Play.Prefs("COINS\t42", "DIST_TOTAL\t77", "Moped_engine\t3", "SelectedVehicle\tGone");
        var play = new Play(prefs);
        var shown = play.Run("frames 2", "show");

        Assert.Contains("Total distance: 77   Play time: 0", play.Printed);
        Assert.Contains("Ads: initialised", play.Printed);
        Assert.Equal("Moped", play.Car.CarName);
        // The car is placed at the spawner's point with its engine off until play starts.
        Assert.Equal(play.Scene.Spawner.SpawnPosition.position, play.Car.transform.position);
        Assert.False(play.Car.Engine);
        Assert.Contains("Coins: 42\n", shown);
        Assert.Contains("VehicleName: MOPED\n", shown);
        Assert.Contains("EngineLevel: LEVEL 3 / 20\n", shown);
        // The level 3 price is 3*20 + 2*2*4 = 76.
        Assert.Contains("EnginePrice: 76\n", shown);
    }

    [Fact]
    public void ASecondRunSeesWhatTheFirstSaved()
    {
        if (Isolated.Inside) return;
        var prefs = Path.GetTempFileName();
        Isolated.Run(GetType(), nameof(RideAndLose), prefs);
        Isolated.Run(GetType(), nameof(LoadAgain), prefs);
    }

    internal void RideAndLose(string prefs)
    {
        var play = new Play(prefs);
        play.Run(play.Stroke(4));
        // Drive and then brake until the game ends, which stores the ride.
        play.Run("drive 10 0", "frames 60", "break", "frames 3");
        Assert.True(play.Scene.Game.GameEnded);
    }

    internal void LoadAgain(string prefs)
    {
        var play = new Play(prefs);
        // A leading nonzero digit rules out a saved distance or play time of 0.
        Assert.Matches(@"Total distance: [1-9]\d*   Play time: [1-9]", play.Printed);
        Assert.Equal(1, PlayerPrefs.GetInt(GameController.TotalGamesPref));
    }
}
