/*
 * Drives the drawing input through Play script lines and checks the roads it builds. A stroke
 * becomes one child Road whose edge collider and line renderer both hold the smoothed points, and
 * the stroke's first point starts the game. Close drags are skipped, and a long stroke is split
 * into pieces that share an end point. No road appears for a locked vehicle or after the game has
 * ended. Each test first reruns itself in a fresh load context through Isolated.Rerun, so its body
 * runs only inside that context.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DrawTests
{
    [Fact]
    public void ATouchDrawsASmoothedRoadAndItsFirstPointStartsTheRide()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run("frames 5");
        play.Run(play.Stroke(6));

        Assert.Equal(1, play.Scene.Drawer.transform.childCount);
        var road = play.Scene.Drawer.GetComponentInChildren<Road>();
        var smooth = Road.SmoothLine(road.Points, road.SegmentsWidth);
        // Smoothing must add points, so the collider and renderer checks below test the smoothed
        // line rather than the raw points.
        Assert.True(smooth.Count > road.Points.Count);
        Assert.Equal(smooth, road.GetComponent<EdgeCollider2D>().points);
        var line = road.GetComponent<LineRenderer>();
        Assert.Equal(smooth.Select(p => (Vector3)p), Enumerable.Range(0, line.positionCount).Select(line.GetPosition));
        Assert.True(play.Scene.Game.GameStarted);
        Assert.True(play.Car.Engine);
        play.Scene.Game.SaveGame();
        Assert.Equal(1, PlayerPrefs.GetInt(GameController.TotalGamesPref));
    }

    [Fact]
    public void CloseDragsAreDroppedAndALongStrokeGoesOnInANewPiece()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run("frames 5", "touch 540 900", "drag 600 900", "drag 660 900", "drag 670 900", "drag 680 900", "release");
        var first = play.Scene.Drawer.GetComponentInChildren<Road>();
        // The touch and five drags leave only three points; the last two drags move just 10 px
        // each.
        Assert.Equal(3, first.Points.Count);

        play.Run(play.Stroke(60, 700));
        var pieces = play.Scene.Drawer.GetComponentsInChildren<Road>();
        Assert.Equal(3, pieces.Length);
        // The 60-drag stroke yields a second piece of 51 points and a third piece whose first
        // point repeats the second's last, so the road stays joined.
        Assert.Equal(51, pieces[1].Points.Count);
        Assert.Equal(pieces[1].Points.Last(), pieces[2].Points.First());
    }

    [Fact]
    public void NothingIsDrawnForALockedVehicleOrOnceTheGameHasEnded()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run("frames 2", "click Next", "frames 2");
        Assert.False(play.Car.Unlocked);
        play.Run(play.Stroke(4));
        Assert.Equal(0, play.Scene.Drawer.transform.childCount);
        Assert.False(play.Scene.Game.GameStarted);

        play.Run("click Prev", "frames 2");
        play.Run(play.Stroke(4));
        play.Run("break", "frames 3");
        Assert.True(play.Scene.Game.GameEnded);
        // After the game ended this stroke, started at y 700, must add nothing, so the count stays
        // at the one road drawn earlier.
        play.Run(play.Stroke(4, 540, 700));
        Assert.Equal(1, play.Scene.Drawer.transform.childCount);
    }
}
