/*
 * Tests for the audio: the volume sliders against the master mixer and the saved prefs, per-clip
 * sources and their overrides, and how the engine source's volume and pitch follow driving,
 * pausing and braking.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class SoundTests
{
    /// <summary>
    /// Reads one exposed parameter of the master mixer.
    /// </summary>
    private static float Mixer(string parameter)
    {
        SoundController.GetMasterMixer().GetFloat(parameter, out var value);
        return value;
    }

    [Fact]
    public void SlidersSetTheMixerAndALaterRunRestoresThem()
    {
        if (Isolated.Inside) return;
        // An empty temp file is the prefs store that both runs share.
        var prefs = Path.GetTempFileName();
        Isolated.Run(GetType(), nameof(Slide), prefs);
        Isolated.Run(GetType(), nameof(Restore), prefs);
    }

    internal void Slide(string prefs)
    {
        var play = new Play(prefs);
        play.Run("frames 2");
        // With nothing saved, the music stays at 0 dB.
        Assert.Equal(0f, Mixer("MusicVolume"));
        play.Run("slide MusicSlider 0.5", "slide SFXSlider 0");
        // A slider value of 0.5 maps to -15 dB and 0 maps to -80 dB. The raw slider value is what
        // goes into the prefs.
        Assert.Equal(-15f, Mixer("MusicVolume"));
        Assert.Equal(-80f, Mixer("SFXVolume"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
    }

    internal void Restore(string prefs)
    {
        var play = new Play(prefs);
        var shown = play.Run("frames 2", "show");
        Assert.Contains("MusicSlider: 0.5\nSFXSlider: 0\n", shown);
        Assert.Equal(-15f, Mixer("MusicVolume"));
        Assert.Equal(-80f, Mixer("SFXVolume"));
    }

    [Fact]
    public void ClipsPlayFromTheirOwnSourcesWithTheirOverrides()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        var sounds = MonoBehaviourSingleton<SoundController>.Instance;
        // The controller keeps one child audio source per clip.
        Assert.Equal(8, sounds.transform.childCount);
        play.Run("frames 2", "click Next", "click Prev");
        var click = sounds.GetSource("Click");
        Assert.True(click.isPlaying);
        // The Click clip plays with its own volume and pitch overrides, not the defaults.
        Assert.Equal(0.5f, click.volume);
        Assert.Equal(1.2f, click.pitch);

        // An unknown clip name only prints a message.
        sounds.PlaySound("Nope");
        Assert.Contains("Audio clip not found: Nope", play.Printed);
        play.Run(play.Stroke(2, 900, 1500));
        play.Run("hit");
        Assert.True(sounds.GetSource("Stickman_die").isPlaying);
    }

    [Fact]
    public void TheEngineSoundFollowsTheEngineThePauseAndTheAir()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run("frames 2");
        var source = play.Car.m_engineAudioSource;
        Assert.Equal("Engine", source.clip.name);
        Assert.True(source.isPlaying);
        play.Run("frames 120");
        // Before any input the engine sound has faded to silence while still playing.
        Assert.Equal(0f, source.volume);

        play.Run(play.Stroke(2, 900, 1500));
        play.Run("frames 240");
        Assert.Equal(0.6f, source.volume, 2);
        Assert.Equal(2f, source.pitch, 2);

        play.Run("click Pause", "frames 240");
        // Pausing fades the engine sound out.
        Assert.Equal(0f, source.volume, 2);
        play.Run("click Resume", "break", "frames 240");
        Assert.Equal(0f, source.volume, 2);
        // After braking, the sound stays silent and the pitch drops to 0.2.
        Assert.Equal(0.2f, source.pitch, 2);
    }
}
