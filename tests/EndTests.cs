/*
 * Checks how a ride ends and what follows. Each end reason is shown once, with a screenshot and a
 * single lose analytics line, and the results panel shows distance, coins, magnets and score. The
 * tests also cover records kept in player prefs and loaded by a later run, sharing, the scene
 * reset on closing results, interstitial ads on resets, and pausing. Ride draws a short stroke
 * near the car, then drives at a set speed for a number of frames. Tests whose prefs file must
 * outlive a run call Isolated.Run twice on the same temp file instead of Rerun.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndTests
{
    /// <summary>
    /// RideTo and the reset test rely on this giving 1 m per 6 frames at speed 10.
    /// </summary>
    private static void Ride(Play play, float speed, int frames)
    {
        play.Run(play.Stroke(2, 900, 1500));
        play.Run($"drive {speed} 0", $"frames {frames}");
    }

    [Fact]
    public void ABrokenVehicleEndsTheRideWithItsResults()
    {
        if (Isolated.Rerun(this)) return;
        // A stored best distance of 5 and best score of 500 mean this ride should set a distance
        // record but not a high score.
        var prefs = Play.Prefs("DIST_BEST\t5", "BEST_SCORE\t500");
        var play = new Play(prefs);
        Ride(play, 10, 120);
        var shown = play.Run("break", "frames 5", "show");
        Assert.Contains("EndReasonText: VEHICLE IS BROKEN\n", shown);
        Assert.False(play.Car.Engine);
        Assert.NotNull(MonoBehaviourSingleton<ScreenshotToShare>.Instance.Screenshot);

        var level = MonoBehaviourSingleton<LevelController>.Instance;
        // Score is the distance plus 10 per coin, 100 per canister and 100 per magnet; e.g. 20 m,
        // 3 coins and 1 magnet give 20 + 30 + 100 = 150.
        int score = level.LastRideDistance + level.LastRideCoinsAmount * 10 + level.LastRideCanisters * 100 + level.LastRideMagnets * 100;
        shown = play.Run("click OpenResults", "show");
        Assert.Contains($"ResultDistance: {level.LastRideDistance}m\n", shown);
        Assert.Contains($"ResultCoins: {level.LastRideCoinsAmount} x 10\n", shown);
        Assert.Contains($"ResultMagnets: {level.LastRideMagnets} x 100\n", shown);
        Assert.Contains($"ResultScore: {score}\n", shown);
        Assert.Contains("NewDistanceRecord: NEW RECORD\n", shown);
        Assert.DoesNotContain("NewHighScore", shown);
        Assert.True(level.LastRideDistance > 5 && score < 500);
        Assert.Equal(level.LastRideDistance, play.Scene.Game.BestDistance);
        Assert.Equal(1, PlayerPrefs.GetInt(GameController.TotalGamesPref));
        var best = level.LastRideDistance;
        play.Run("click CloseResults");
        Assert.Equal(best, PlayerPrefs.GetInt(GameController.BestDistancePref));
    }

    [Fact]
    public void FuelFlightAndTheDriversHeadEachEndTheRideOnce()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        Ride(play, 10, 10);
        // With almost no fuel the engine stops within ten frames, yet the game does not end; OUT
        // OF FUEL appears only after the drive drops to 0.5.
        play.Car.FuelAmount = 0.001f;
        play.Run("frames 10");
        Assert.False(play.Car.Engine);
        Assert.False(play.Scene.Game.GameEnded);
        Assert.Contains("EndReasonText: OUT OF FUEL\n", play.Run("drive 0.5 0", "frames 2", "show"));
        var screenshot = MonoBehaviourSingleton<ScreenshotToShare>.Instance.Screenshot;
        // A later hit must not end the ride again: the screenshot stays the same object and only
        // one Game:Lose analytics line is printed.
        play.Run("hit", "frames 2");
        Assert.Same(screenshot, MonoBehaviourSingleton<ScreenshotToShare>.Instance.Screenshot);
        Assert.Single(play.Printed.Split('\n').Where(l => l.StartsWith("Analytics: Game:Lose")));

        play.Run("click OpenResults", "click CloseResults", "frames 2");
        Ride(play, 0, 2);
        // With "drive 0 -30" no end reason shows after 30 frames, but FLEW OFF does after 30 more.
        Assert.DoesNotContain("EndReasonText", play.Run("drive 0 -30", "frames 30", "show"));
        Assert.Contains("EndReasonText: FLEW OFF\n", play.Run("frames 30", "show"));
        Assert.NotNull(MonoBehaviourSingleton<ScreenshotToShare>.Instance.Screenshot);

        play.Run("click OpenResults", "click CloseResults", "frames 2");
        Ride(play, 10, 10);
        Assert.Contains("EndReasonText: DRIVER DOWN\n", play.Run("hit", "frames 1", "show"));
        Assert.False(play.Car.Engine);
    }

    [Fact]
    public void OnlyAStrictlyBetterDistanceIsARecordAndALaterRunLoadsIt()
    {
        // Runs only outside isolation. Both runs share one prefs file, so the second run starts
        // with the first run's best of 10, and an equal 10 m is not a record.
        if (Isolated.Inside) return;
        var prefs = Path.GetTempFileName();
        Isolated.Run(GetType(), nameof(RideTo), prefs, 10, true);
        Isolated.Run(GetType(), nameof(RideTo), prefs, 10, false);
    }

    internal void RideTo(string prefs, int metres, bool record)
    {
        var play = new Play(prefs);
        Ride(play, 10, metres * 6);
        var shown = play.Run("break", "frames 5", "click OpenResults", "show");
        Assert.Contains($"ResultDistance: {metres}m\n", shown);
        // Both markers follow the flag, so a tie with the stored best earns neither.
        Assert.Equal(record, shown.Contains("NewDistanceRecord"));
        Assert.Equal(record, shown.Contains("NewHighScore"));
        Assert.Equal(metres, play.Scene.Game.BestDistance);
        play.Run("click CloseResults");
    }

    [Fact]
    public void ShareHandsTheScreenshotAndTheResultsOn()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        Ride(play, 10, 60);
        var shared = play.Run("hit", "frames 1", "click OpenResults", "click Share");
        // At 6 frames per metre, 60 frames give 10 m, and a score of 10 means nothing was
        // collected.
        Assert.Contains("My Distance: 10m\nMy Score: 10\n", shared);
        Assert.Contains("[image 1080x1920]", shared);
        Assert.Contains("Analytics: Social:ScreenshotShare", shared);
    }

    [Fact]
    public void ClosingTheResultsResetsTheScene()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        var dollyStart = play.Scene.DollyCamera.transform.position;
        Ride(play, 10, 300);
        var oldCar = play.Car;
        int destroyed = 0;
        // Counts destroy notifications from the static event; the reset must send exactly one.
        CarSpawner.OnCarDestroy += () => destroyed++;
        play.Run("hit", "frames 1", "click OpenResults", "click CloseResults");
        Assert.Equal(1, destroyed);

        // Unity's overloaded == reports a destroyed object as null, yet the reference still points
        // at the old car, hence both checks.
        Assert.True(oldCar == null);
        Assert.NotSame(oldCar, play.Car);
        Assert.Equal(play.Scene.Spawner.SpawnPosition.position, play.Car.transform.position);
        Assert.False(play.Car.Engine);
        Assert.Equal(0, play.Scene.Drawer.transform.childCount);
        Assert.Empty(play.Scene.Level.GetComponentsInChildren<LevelPattern>());
        Assert.Equal(dollyStart, play.Scene.DollyCamera.transform.position);
        Assert.Null(MonoBehaviourSingleton<ScreenshotToShare>.Instance.Screenshot);
        Assert.False(play.Scene.Game.GameStarted || play.Scene.Game.GameEnded);
        // At 6 frames per metre, the 300 ridden frames add 50 m to the total distance.
        Assert.Equal(50, PlayerPrefs.GetInt(GameController.TotalDistancePref));
    }

    [Fact]
    public void EveryFifthResetShowsAnAdOnceMoreThanFiveGamesWerePlayed()
    {
        // With 5 games stored the fifth reset shows no ad; with 6 it shows one.
        if (Isolated.Inside) return;
        Isolated.Run(GetType(), nameof(Resets), 5, false);
        Isolated.Run(GetType(), nameof(Resets), 6, true);
    }

    internal void Resets(int games, bool ad)
    {
        var prefs = Play.Prefs("GAMES_TOTAL\t" + games);
        var play = new Play(prefs);
        play.Run("frames 1");
        // The first four resets must print no interstitial, so only the fifth can.
        for (int i = 0; i < 4; i++) play.Scene.Game.ResetGame();
        Assert.DoesNotContain("interstitial shown", play.Printed);
        play.Scene.Game.ResetGame();
        Assert.Equal(ad, play.Printed.Contains("Ads: interstitial shown"));
    }

    [Fact]
    public void PauseStopsGameTimeAndRestartEndsTheRideLater()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        Ride(play, 10, 10);
        bool pausedWhenTold = false;
        // Records Paused at the moment the event fires, which shows the flag is set before
        // listeners run.
        GameController.PausedStateChanged += () => pausedWhenTold = play.Scene.Game.Paused;
        play.Run("click Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(pausedWhenTold);
        var x = play.Car.Rigidbody.transform.position.x;
        var fuel = play.Car.FuelAmount;
        play.Run("frames 60");
        // At time scale 0, sixty frames change neither the body's x nor the fuel.
        Assert.Equal(x, play.Car.Rigidbody.transform.position.x);
        Assert.Equal(fuel, play.Car.FuelAmount);
        // Clicking Resume twice must leave time running at scale 1.
        Assert.Contains("Resume", play.Run("click Resume", "click Resume"));
        Assert.Equal(1, Time.timeScale);
        play.Run("frames 6");
        Assert.True(play.Car.Rigidbody.transform.position.x > x);

        // After Restart the ride is still on after 17 frames and ends as DRIVER DOWN within 2
        // more.
        play.Run("click Pause", "click Restart", "frames 17");
        Assert.False(play.Scene.Game.GameEnded);
        Assert.Contains("EndReasonText: DRIVER DOWN\n", play.Run("frames 2", "show"));
    }
}
