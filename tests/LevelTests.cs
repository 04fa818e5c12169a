/*
 * Watches level patterns while the car drives. For 900 frames it records each pattern whenever it
 * shows up at a new position. It then checks that each one sits just after the previous one with a
 * 0.1 overlap, that hill pieces come in order, that patterns left behind are removed and reused,
 * and that random heights stay within ±14.5. The second test finds a moving obstacle and checks
 * its swing range, its added rotation, and that its spinner turns only while visible.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void PatternsAreLaidAheadInGroupOrderAndReusedOnceLeftBehind()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run(play.Stroke(4));
        play.Run("drive 20 0");
        var placed = new List<(LevelPattern pattern, Vector3 at)>();
        for (int frame = 0; frame < 900; frame++)
        {
            play.Run("frames 1");
            foreach (var p in play.Scene.Level.GetComponentsInChildren<LevelPattern>())
            {
                // A pattern still at its recorded position is the same placement. A known pattern
                // at a new position is a reuse, and its collectables other than BigCoinPart must
                // have their colliders enabled again.
                if (placed.Any(x => x.pattern == p && x.at == p.transform.position)) continue;
                if (placed.Any(x => x.pattern == p))
                    Assert.All(p.Collectables.Where(c => !(c is BigCoinPart)), c => Assert.True(c.GetComponent<Collider2D>().enabled));
                placed.Add((p, p.transform.position));
            }
            var viewLeft = play.Scene.MainCamera.transform.position.x - 30;
            // Every live pattern's right edge stays past 30 units left of the camera, so patterns
            // left further behind must have been taken away.
            Assert.All(play.Scene.Level.GetComponentsInChildren<LevelPattern>(), p => Assert.True(p.transform.position.x + p.Bounds.extents.x > viewLeft));
        }

        // The first pattern's left edge is at 9.9: its centre is 10 plus half its width minus 0.1.
        Assert.Equal(10 + placed[0].pattern.Bounds.extents.x - 0.1f, placed[0].at.x, 3);
        for (int i = 1; i < placed.Count; i++)
        {
            var (last, lastAt) = placed[i - 1];
            var (next, at) = placed[i];
            // Each centre is the previous centre plus both half widths minus 0.1; e.g. a centre at
            // 20 with half widths 5 and 3 puts the next centre at 27.9.
            Assert.Equal(lastAt.x + last.Bounds.extents.x + next.Bounds.extents.x - 0.1f, at.x, 3);
            // A HillStart is followed by HillMiddle or HillEnd, a HillMiddle by HillEnd, and
            // middle or end pieces only ever follow a Hill piece.
            if (last.name == "HillStart") Assert.Contains(next.name, new[] { "HillMiddle", "HillEnd" });
            if (last.name == "HillMiddle") Assert.Equal("HillEnd", next.name);
            if (next.name == "HillMiddle" || next.name == "HillEnd") Assert.StartsWith("Hill", last.name);
            if (next.RandomYPosition) Assert.InRange(at.y, -14.5f, 14.5f); else Assert.Equal(0, at.y);
        }
        Assert.Contains(placed, p => p.pattern.name == "HillMiddle");
        Assert.Contains(placed, p => p.pattern.RandomYPosition && p.at.y != 0);
        // More placements than distinct patterns proves at least one pattern was reused.
        Assert.True(placed.Count > placed.Select(p => p.pattern).Distinct().Count());

        // Reused again and again, a pattern at a random height stays inside the world.
        for (int round = 0; round < 30; round++)
        {
            play.Scene.Game.ResetGame();
            // Seven patterns after each of 30 resets, so a random height that drifts with reuse
            // would leave the range.
            for (int i = 0; i < 7; i++) play.Scene.Level.CreateNextPattern();
            Assert.All(play.Scene.Level.GetComponentsInChildren<LevelPattern>().Where(p => p.RandomYPosition), p => Assert.InRange(p.transform.position.y, -14.5f, 14.5f));
        }
    }

    [Fact]
    public void ObstaclesSwingBetweenTheirOffsetsAndSpinOnlyWhileVisible()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run(play.Stroke(4));
        play.Run("drive 10 0");
        ObjectMover mover = null;
        while (mover == null) { play.Run("frames 10"); mover = play.Scene.Level.GetComponentInChildren<ObjectMover>(); }
        var spinner = mover.GetComponentInChildren<AutorotateObject>();
        while (!spinner.GetComponent<Renderer>().isVisible) play.Run("frames 1");
        play.Run("drive 0 0");
        var heights = new List<float>();
        for (int i = 0; i < 300; i++) { play.Run("frames 1"); heights.Add(mover.transform.localPosition.y); }
        // Local y must swing between 4 − 2 and 4 + 2, to within 0.1.
        Assert.InRange(heights.Min(), 4 - 2 - 0.1f, 4 - 2 + 0.1f);
        Assert.InRange(heights.Max(), 4 + 2 - 0.1f, 4 + 2 + 0.1f);
        mover.Rotate = 90;
        var turned = mover.transform.eulerAngles.z;
        play.Run("frames 1");
        // Rotate 90 turns the mover 1.5° in one frame (90 × 1/60). The double modulo folds the
        // difference into 0–360, so wrapping past 360 still compares.
        Assert.Equal(1.5f, ((mover.transform.eulerAngles.z - turned) % 360 + 360) % 360, 2);
        mover.Rotate = 0;

        var before = spinner.transform.rotation;
        play.Run("frames 1");
        Assert.NotEqual(before, spinner.transform.rotation);

        // Moving the parent to x −500 takes the spinner out of view; one frame passes first so
        // visibility updates before the sample.
        spinner.transform.parent.position = new Vector3(-500, 0, 0);
        play.Run("frames 1");
        before = spinner.transform.rotation;
        play.Run("frames 5");
        Assert.Equal(before, spinner.transform.rotation);
    }
}
