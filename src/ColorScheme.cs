/*
 * Stores one lighting and colour preset for the scene. InitFromCurrent copies the live values of
 * ambient light, fog, the sun and moon glow materials and flares, the sun light and the background
 * gradient into a scheme. SetScheme writes a scheme's values back and refreshes the gradient. Both
 * first call Init, which finds the target objects by tag the first time and caches them in static
 * fields shared by all schemes.
 */
using UnityEngine;

public class ColorScheme : ScriptableObject
{
    [Range(0f, 24f)]
    public float DayTime;

    [Space(20)]
    public Color AmbientColor = Color.white;

    [Space(10)]
    public Color FogColor = Color.white;

    [Space(10)]
    public Color BGBottom = Color.white;
    public Color BGMiddle = Color.white;
    public Color BGTop = Color.white;

    [Space(10)]
    public Color SunGlowColorStart = Color.white;
    public Color SunGlowColorEnd = Color.white;

    public Color SunFlareColorStart = Color.white;
    public Color SunFlareColorEnd = Color.white;

    [Space(10)]
    public Color MoonGlowColorStart = Color.white;
    public Color MoonGlowColorEnd = Color.white;

    public Color MoonFlareColorStart = Color.white;
    public Color MoonFlareColorEnd = Color.white;

    [Space(10)]
    public Quaternion SunRotation;
    public Color SunLightColor = Color.white;
    public float SunIntensity = 1f;

    /// <summary>
    /// These statics are shared by every ColorScheme asset. Init finds each again once Unity
    /// reports the cached object as destroyed, for example after a scene change.
    /// </summary>
    static Material m_sunGlowMat;
    static FlareGlow m_sunFlare;

    static Material m_moonGlowMat;
    static FlareGlow m_moonFlare;

    static Light m_sunLight;
    static BackgroundGradient m_backgroundGradient;

    /// <summary>
    /// Captures the live scene into the given asset, so the current look can be saved as a preset.
    /// </summary>
    public static void InitFromCurrent(ColorScheme s)
    {
        Init();
        s.AmbientColor = RenderSettings.ambientLight;
        s.FogColor = RenderSettings.fogColor;
        s.SunGlowColorStart = m_sunGlowMat.GetColor("_StartColor");
        s.SunGlowColorEnd = m_sunGlowMat.GetColor("_EndColor");
        s.SunFlareColorStart = m_sunFlare.StartColor;
        s.SunFlareColorEnd = m_sunFlare.EndColor;
        s.MoonGlowColorStart = m_moonGlowMat.GetColor("_StartColor");
        s.MoonGlowColorEnd = m_moonGlowMat.GetColor("_EndColor");
        s.MoonFlareColorStart = m_moonFlare.StartColor;
        s.MoonFlareColorEnd = m_moonFlare.EndColor;
        s.SunRotation = m_sunLight.transform.rotation;
        s.SunLightColor = m_sunLight.color;
        s.SunIntensity = m_sunLight.intensity;

        s.BGBottom = m_backgroundGradient.BottomColor;
        s.BGMiddle = m_backgroundGradient.MiddleColor;
        s.BGTop = m_backgroundGradient.TopColor;
    }

    public void SetScheme()
    {
        Init();
        RenderSettings.ambientLight = AmbientColor;
        RenderSettings.fogColor = FogColor;
        // The sun and moon glows change sharedMaterial, so every renderer using that material
        // changes colour.
        m_sunGlowMat.SetColor("_StartColor", SunGlowColorStart);
        m_sunGlowMat.SetColor("_EndColor", SunGlowColorEnd);
        m_sunFlare.StartColor = SunFlareColorStart;
        m_sunFlare.EndColor = SunFlareColorEnd;

        m_moonGlowMat.SetColor("_StartColor", MoonGlowColorStart);
        m_moonGlowMat.SetColor("_EndColor", MoonGlowColorEnd);
        m_moonFlare.StartColor = MoonFlareColorStart;
        m_moonFlare.EndColor = MoonFlareColorEnd;

        m_sunLight.transform.rotation = SunRotation;
        m_sunLight.color = SunLightColor;
        m_sunLight.intensity = SunIntensity;

        m_backgroundGradient.BottomColor = BGBottom;
        m_backgroundGradient.MiddleColor = BGMiddle;
        m_backgroundGradient.TopColor = BGTop;

        // The gradient's colour fields are set first, and this call then applies them.
        m_backgroundGradient.UpdateColors();
    }

    /// <summary>
    /// Each lookup needs an object with the matching tag and component in the scene. Without it,
    /// calling GetComponent on the result throws.
    /// </summary>
    static void Init()
    {
        if (m_sunGlowMat == null)
        {
            m_sunGlowMat = GameObject.FindGameObjectWithTag("Sun Glow").GetComponent<MeshRenderer>().sharedMaterial;
        }

        if (m_sunFlare == null)
        {
            m_sunFlare = GameObject.FindGameObjectWithTag("Sun Flare").GetComponent<FlareGlow>();
        }

        if (m_moonGlowMat == null)
        {
            m_moonGlowMat = GameObject.FindGameObjectWithTag("Moon Glow").GetComponent<MeshRenderer>().sharedMaterial;
        }

        if (m_moonFlare == null)
        {
            m_moonFlare = GameObject.FindGameObjectWithTag("Moon Flare").GetComponent<FlareGlow>();
        }

        if (m_sunLight == null)
        {
            m_sunLight = GameObject.FindGameObjectWithTag("Sun Light").GetComponent<Light>();
        }

        if (m_backgroundGradient == null)
        {
            m_backgroundGradient = GameObject.FindGameObjectWithTag("Background Gradient").GetComponent<BackgroundGradient>();
        }
    }
}
