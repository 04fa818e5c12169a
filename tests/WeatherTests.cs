/*
 * Weather tests: the clock advances and wraps past midnight, lighting is blended between the two
 * schemes around the current hour, and the sun and moon turn with the hour.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeatherTests
{
    /// <summary>
    /// Direction in degrees from the body's parent to the body, taken from their positions with
    /// Atan2.
    /// </summary>
    private static float Angle(Transform body) => Mathf.Atan2(body.position.y - body.parent.position.y, body.position.x - body.parent.position.x) * Mathf.Rad2Deg;

    /// <summary>
    /// Signed shortest turn in [-180, 180). For example, from 170 to -170: -340 + 540 = 200, then
    /// 200 - 180 = 20.
    /// </summary>
    private static float Delta(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    [Fact]
    public void TheDayRunsOnAndItsColoursBlendAcrossMidnight()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        var weather = play.Scene.Weather;
        var schemes = weather.Schemes;
        Assert.Equal(new[] { 6f, 12f, 18f, 22f }, schemes.Select(s => s.DayTime));
        // Forty 18-frame steps (720 frames) take the clock from 21 to 9, wrapping past 24.
        weather.DayTime = 21f;
        Color last = default;
        float biggestStep = 0;
        for (int i = 0; i < 40; i++)
        {
            play.Run("frames 18");
            // The red and blue change between samples is summed. Its bounds show the colours kept
            // moving with no jump across the 22-to-6 gap.
            if (i > 0) biggestStep = Mathf.Max(biggestStep, Mathf.Abs(RenderSettings.ambientLight.r - last.r) + Mathf.Abs(RenderSettings.ambientLight.b - last.b));
            last = RenderSettings.ambientLight;
        }
        Assert.Equal(9f, weather.DayTime, 3);
        Assert.InRange(biggestStep, 0.001f, 0.1f);

        // Hour 2 is 4 hours into the 8-hour gap from 22 to 6, so the blend weight is 0.5.
        weather.DayTime = 2f;
        weather.UpdateColors();
        var expected = ScriptableObject.CreateInstance<ColorScheme>();
        expected.LerpBetween(schemes[3], schemes[0], 0.5f);
        Assert.Equal(expected.AmbientColor, RenderSettings.ambientLight);
        Assert.Equal(expected.FogColor, RenderSettings.fogColor);
        Assert.Equal(expected.SunGlowColorStart, GameObject.FindGameObjectWithTag("Sun Glow").GetComponent<MeshRenderer>().sharedMaterial.GetColor("_StartColor"));
        Assert.Equal(expected.MoonFlareColorEnd, GameObject.FindGameObjectWithTag("Moon Flare").GetComponent<FlareGlow>().EndColor);
        Assert.Equal(expected.SunIntensity, GameObject.FindGameObjectWithTag("Sun Light").GetComponent<Light>().intensity, 4);
        var gradient = GameObject.FindGameObjectWithTag("Background Gradient").GetComponent<BackgroundGradient>();
        Assert.Equal(expected.BGTop, gradient.TopColor);
        // The first mesh vertex colour holds the bottom colour. Both sides are compared as Color32
        // bytes.
        Assert.Equal((Color32)expected.BGBottom, (Color32)gradient.m_meshFilter.sharedMesh.colors[0]);

        // Stopping the clock keeps the hours set below.
        weather.AutoTime = false;
        weather.DayTime = 12f;
        play.Run("frames 1");
        var noon = Angle(weather.Sun);
        // The moon stays opposite the sun.
        Assert.Equal(180f, Mathf.Abs(Delta(noon, Angle(weather.Moon))), 2);
        weather.DayTime = 13f;
        play.Run("frames 1");
        // One hour turns the sun by -15 degrees, which is 360 / 24 per hour.
        Assert.Equal(-15f, Delta(noon, Angle(weather.Sun)), 2);
    }
}
