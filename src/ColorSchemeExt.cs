/*
 * Extension methods over the 17 ColorScheme fields. Lerp moves a scheme in place toward another,
 * LerpBetween writes a blend of two schemes into a third, and CopyValues copies field by field.
 * All three cover the same fields in the same order, so a field added to ColorScheme must be added
 * to each method, or blends and copies will silently skip it.
 */
using UnityEngine;

public static class ColorSchemeExt 
{
	/// <summary>
	/// Mutates c1 rather than returning a new scheme. Calling it every frame with a fixed t gives
	/// an exponential approach. With t = 0.1 the gap shrinks to 90% on each call, leaving about 35%
	/// after ten calls. The Lerp functions clamp t to 0–1, so t above 1 acts as 1.
	/// </summary>
	public static void Lerp(this ColorScheme c1, ColorScheme c2, float t)
	{
		c1.DayTime = Mathf.Lerp(c1.DayTime, c2.DayTime, t);
		c1.AmbientColor = Color.Lerp(c1.AmbientColor, c2.AmbientColor, t);
		c1.FogColor = Color.Lerp(c1.FogColor, c2.FogColor, t);
		c1.MoonFlareColorStart = Color.Lerp(c1.MoonFlareColorStart, c2.MoonFlareColorStart, t);
		c1.MoonFlareColorEnd = Color.Lerp(c1.MoonFlareColorEnd, c2.MoonFlareColorEnd, t);
		c1.MoonGlowColorStart = Color.Lerp(c1.MoonGlowColorStart, c2.MoonGlowColorStart, t);
		c1.MoonGlowColorEnd = Color.Lerp(c1.MoonGlowColorEnd, c2.MoonGlowColorEnd, t);
		c1.SunFlareColorStart = Color.Lerp(c1.SunFlareColorStart, c2.SunFlareColorStart, t);
		c1.SunFlareColorEnd = Color.Lerp(c1.SunFlareColorEnd, c2.SunFlareColorEnd, t);
		c1.SunGlowColorStart = Color.Lerp(c1.SunGlowColorStart, c2.SunGlowColorStart, t);
		c1.SunGlowColorEnd = Color.Lerp(c1.SunGlowColorEnd, c2.SunGlowColorEnd, t);
		// Quaternion.Lerp blends the components and normalizes the result. For large angles this
		// moves at an uneven rate compared with a spherical blend.
		c1.SunRotation = Quaternion.Lerp(c1.SunRotation, c2.SunRotation, t);
		c1.SunLightColor = Color.Lerp(c1.SunLightColor, c2.SunLightColor, t);
		c1.SunIntensity = Mathf.Lerp(c1.SunIntensity, c2.SunIntensity, t);
		c1.BGTop = Color.Lerp(c1.BGTop, c2.BGTop, t);
		c1.BGMiddle = Color.Lerp(c1.BGMiddle, c2.BGMiddle, t);
		c1.BGBottom = Color.Lerp(c1.BGBottom, c2.BGBottom, t);
	}

	/// <summary>
	/// result may be the same object as c1 or c2. Each line reads a field before writing only that
	/// same field, and the fields do not depend on each other, so aliasing gives the expected
	/// blend.
	/// </summary>
	public static void LerpBetween(this ColorScheme result, ColorScheme c1, ColorScheme c2, float t)
	{
		// Example: DayTime 0.2 and 0.6 at t = 0.25 gives 0.2 + 0.4 × 0.25 = 0.3.
		result.DayTime = Mathf.Lerp(c1.DayTime, c2.DayTime, t);
		result.AmbientColor = Color.Lerp(c1.AmbientColor, c2.AmbientColor, t);
		result.FogColor = Color.Lerp(c1.FogColor, c2.FogColor, t);
		result.MoonFlareColorStart = Color.Lerp(c1.MoonFlareColorStart, c2.MoonFlareColorStart, t);
		result.MoonFlareColorEnd = Color.Lerp(c1.MoonFlareColorEnd, c2.MoonFlareColorEnd, t);
		result.MoonGlowColorStart = Color.Lerp(c1.MoonGlowColorStart, c2.MoonGlowColorStart, t);
		result.MoonGlowColorEnd = Color.Lerp(c1.MoonGlowColorEnd, c2.MoonGlowColorEnd, t);
		result.SunFlareColorStart = Color.Lerp(c1.SunFlareColorStart, c2.SunFlareColorStart, t);
		result.SunFlareColorEnd = Color.Lerp(c1.SunFlareColorEnd, c2.SunFlareColorEnd, t);
		result.SunGlowColorStart = Color.Lerp(c1.SunGlowColorStart, c2.SunGlowColorStart, t);
		result.SunGlowColorEnd = Color.Lerp(c1.SunGlowColorEnd, c2.SunGlowColorEnd, t);
		result.SunRotation = Quaternion.Lerp(c1.SunRotation, c2.SunRotation, t);
		result.SunLightColor = Color.Lerp(c1.SunLightColor, c2.SunLightColor, t);
		result.SunIntensity = Mathf.Lerp(c1.SunIntensity, c2.SunIntensity, t);
		result.BGTop = Color.Lerp(c1.BGTop, c2.BGTop, t);
		result.BGMiddle = Color.Lerp(c1.BGMiddle, c2.BGMiddle, t);
		result.BGBottom = Color.Lerp(c1.BGBottom, c2.BGBottom, t);
	}

	/// <summary>
	/// Every field is a float, Color or Quaternion, all value types, so later edits to from do not
	/// reach to.
	/// </summary>
	public static void CopyValues(this ColorScheme to, ColorScheme from)
	{
		to.DayTime = from.DayTime;
		to.AmbientColor = from.AmbientColor;
		to.FogColor = from.FogColor;
		to.MoonFlareColorStart = from.MoonFlareColorStart;
		to.MoonFlareColorEnd = from.MoonFlareColorEnd;
		to.MoonGlowColorStart = from.MoonGlowColorStart;
		to.MoonGlowColorEnd = from.MoonGlowColorEnd;
		to.SunFlareColorStart = from.SunFlareColorStart;
		to.SunFlareColorEnd = from.SunFlareColorEnd;
		to.SunGlowColorStart = from.SunGlowColorStart;
		to.SunGlowColorEnd = from.SunGlowColorEnd;
		to.SunRotation = from.SunRotation;
		to.SunLightColor = from.SunLightColor;
		to.SunIntensity = from.SunIntensity;
		to.BGTop = from.BGTop;
		to.BGMiddle = from.BGMiddle;
		to.BGBottom = from.BGBottom;
	}
}
