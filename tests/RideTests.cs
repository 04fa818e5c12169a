/*
 * Checks what the player sees during a ride: the HUD readouts and fades, and the best-distance
 * cup, which shows only for a stored best of at least 50 and drops between 290 and 310 frames into
 * the drive. It also checks the fuel gauge colour and where the main camera, dolly camera,
 * background gradient and screen-fit renderers sit relative to the body.
 */
using UnityEngine;
using Xunit;

public class RideTests
{
    [Fact]
    public void TheHudFollowsTheRide()
    {
        if (Isolated.Rerun(this)) return;
        var prefs = Play.Prefs("DIST_BEST\t60");
        var play = new Play(prefs);
        Assert.DoesNotContain("BestDistance:", play.Run("frames 5", "show"));
        Assert.False(play.Scene.Cup.Cup.activeSelf);

        play.Run(play.Stroke(4));
        var shown = play.Run("drive 10 0", "frames 60", "show");
        Assert.Contains("Odometer: 10m\n", shown);
        // Speed 10 reads as 10 × 3.6 = 36 km/h, and 60 frames at that speed give 10 m.
        Assert.Contains("Speedometer: 36km/h\n", shown);
        Assert.Contains("BestDistance: 50m\n", shown);
        Assert.Contains("FPS: 60\n", shown);
        // Expects fuel at 1 − 0.011 × 66 / 60 ≈ 0.9879: 0.011 per 60 frames, over 66 frames.
        Assert.Equal(1 - 0.011f * 66 / 60, play.Car.FuelAmount, 3);
        Assert.True(play.Scene.Cup.Cup.activeSelf);
        Assert.Equal(60, play.Scene.Cup.transform.position.x);
        Assert.InRange(((Component)GameObject.FindObjectsOfType(typeof(PlayTimeHUD))[0]).GetComponent<CanvasGroup>().alpha, 0.9f, 1f);
        Assert.InRange(((Component)GameObject.FindObjectsOfType(typeof(CanvasGroupFadeOnGameStart))[0]).GetComponent<CanvasGroup>().alpha, 0f, 0.01f);

        var cup = play.Scene.Cup.Cup.GetComponent<Animator>();
        play.Run("frames 230");
        Assert.False(cup.GetBool("Drop"));
        play.Run("frames 20");
        Assert.True(cup.GetBool("Drop"));

        var destroyed = play.Scene.Cup;
        Object.Destroy(destroyed.gameObject);
        play.Run("frames 1");
        // A destroyed cup must have left the static OnGameStartedValueChanged event, so no handler
        // still targets it.
        Assert.DoesNotContain(GameController.OnGameStartedValueChanged.GetInvocationList(), h => ReferenceEquals(h.Target, destroyed));
    }

    [Fact]
    public void TheFuelGaugeTurnsRedAtHalfAndTheRecordNeedsFiftyMetres()
    {
        if (Isolated.Rerun(this)) return;
        // A stored best of 49 is below the 50 m threshold, so neither the best distance nor the
        // cup is shown.
        var prefs = Play.Prefs("DIST_BEST\t49");
        var play = new Play(prefs);
        play.Run(play.Stroke(4));
        var shown = play.Run("frames 5", "show");
        Assert.DoesNotContain("BestDistance:", shown);
        Assert.False(play.Scene.Cup.Cup.activeSelf);

        var gauge = GameObject.FindObjectsOfType(typeof(FuelLevel))[0] as FuelLevel;
        play.Run("frames 60");
        Assert.Equal(Color.white, gauge.m_levelImage.color);
        play.Car.FuelAmount = 0.25f;
        play.Run("frames 120");
        var fill = gauge.m_levelImage.fillAmount;
        Assert.InRange(fill, 0.2f, 0.25f);
        // Below half fuel the gauge blends from red to white by fill / 0.5; e.g. a fill of 0.24
        // gives Lerp(red, white, 0.48).
        Assert.Equal(Color.Lerp(Color.red, Color.white, fill / 0.5f), gauge.m_levelImage.color);
    }

    [Fact]
    public void TheCamerasFollowTheBody()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run(play.Stroke(4));
        play.Run("drive 10 0", "frames 300");
        var body = play.Car.Rigidbody.transform.position;
        var main = play.Scene.MainCamera;
        var onScreen = main.WorldToScreenPoint(body);
        // After 300 frames the body sits 18.5–30% across the screen and at mid-height, 28 units in
        // front of the main camera.
        Assert.InRange(onScreen.x / Screen.width, 0.185f, 0.3f);
        Assert.InRange(onScreen.y / Screen.height, 0.49f, 0.51f);
        Assert.Equal(28f, body.z - main.transform.position.z, 2);

        var dolly = play.Scene.DollyCamera.transform.position;
        // The dolly camera stays at body height and z −21, at most 5 units past the body, with a
        // field of view above 60.
        Assert.InRange(dolly.x, 20f, body.x + 5);
        Assert.Equal(body.y, dolly.y);
        Assert.Equal(-21f, dolly.z, 2);
        Assert.True(play.Scene.DollyCamera.fieldOfView > 60);

        var gradient = GameObject.FindGameObjectWithTag("Background Gradient").transform.position;
        Assert.InRange(main.transform.position.x - gradient.x, 0f, 0.5f);
        var fit = play.Scene.Root.GetComponentInChildren<FitScreen>();
        Assert.Equal(4, fit.m_renderers.Count);
        // FitScreen holds four renderers, each with a right edge past 26 units left of the camera.
        Assert.All(fit.m_renderers, r => Assert.True(r.bounds.max.x > main.transform.position.x - 26));
    }
}
