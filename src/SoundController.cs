/*
 * A singleton sound hub. Awake creates one child AudioSource per clip under Resources "Sounds",
 * keyed by clip name, and applies any per-clip overrides. PlaySound finds a source by name and
 * plays it with the given volume, pitch and mixer group, with overrides taking priority. The music
 * and effects volume setters map 0..1 to dB parameters on a master mixer that is loaded from
 * Resources on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundController : MonoBehaviourSingleton<SoundController>
{
    /// <summary>
    /// Static, so the loaded mixer is cached and shared by every caller of GetMasterMixer.
    /// </summary>
    private static AudioMixer m_globalMixer;

    [System.Serializable]
    public class ClipOverrideParameters
    {
        public AudioClip Clip;
        public float Volume = 1f;
        public float Pitch = 1f;
    }

    public List<ClipOverrideParameters> Overrides = new List<ClipOverrideParameters>();
    private Dictionary<string, AudioSource> m_sources = new Dictionary<string, AudioSource>();

   

    private void Awake()
    {
        AudioClip[] allClips = Resources.LoadAll<AudioClip>("Sounds");

        foreach (AudioClip cl in allClips)
        {
            GameObject soundGo = new GameObject(cl.name);
            soundGo.transform.SetParent(transform);
            AudioSource source = soundGo.AddComponent<AudioSource>();
            source.clip = cl;
            source.playOnAwake = false;

            // Dictionary.Add throws an ArgumentException if two clips share a name.
            m_sources.Add(cl.name, source);

            // Overrides are matched by clip reference, not by name.
            ClipOverrideParameters clParams = Overrides.Find(x => x.Clip == source.clip);
            if (clParams != null)
            {
                source.volume = clParams.Volume;
                source.pitch = clParams.Pitch;
            }
        }
    }

    private void Start()
    {
        // Applies the saved volumes at Start, using the same preference keys that
        // MusicVolumeSlider writes.
        SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume", 1));
        SetSFXVolume(PlayerPrefs.GetFloat("SFXVolume", 1));
    }

    public void PlaySound(AudioInfo info)
    {
        PlaySound(info.AudioClipName, info.Volume, info.Pitch, info.MixerGroup);
    }

    public void PlaySound(string name, float volume = 1, float pitch = 1, AudioMixerGroup group = null)
    {
        if (m_sources.ContainsKey(name))
        {
            AudioSource source = m_sources[name];
            source.volume = volume;
            source.pitch = pitch;

            // Assigning on every call means a null group clears any group set by an earlier call.
            source.outputAudioMixerGroup = group;

            // An override replaces the caller's volume and pitch, so those arguments have no
            // effect on overridden clips.
            ClipOverrideParameters clParams = Overrides.Find(x => x.Clip == source.clip);
            if (clParams != null)
            {
                source.volume = clParams.Volume;
                source.pitch = clParams.Pitch;
            }

            // Each name has one source, so playing a sound again restarts it and cuts off a copy
            // that is still playing.
            source.Play();
        } else
        {
            Debug.Log(string.Format("Audio clip not found: {0}", name));
        }
    }

    public AudioSource GetSource(string name)
    {
        if (m_sources.ContainsKey(name))
        {
            return m_sources[name];
        }

        return null;
    }

	public static AudioMixer GetMasterMixer()
	{
        return m_globalMixer ?? (m_globalMixer = Resources.Load<AudioMixer>("MasterMixer"));
    }

    public void SetSFXVolume(float v)
    {
        // 0 mutes at -80 dB; any other value maps linearly from -30 to 0 dB, so 0.5 gives -15. A
        // value of 0.01 is still about -29.7 dB, so the drop to -80 happens only at exactly 0.
        float dB = v == 0 ? -80 : Mathf.Lerp(-30, 0, v);
        GetMasterMixer().SetFloat("SFXVolume", dB);
    }

    public void SetMusicVolume(float v)
    {
        float dB = v == 0 ? -80 : Mathf.Lerp(-30, 0, v);
        GetMasterMixer().SetFloat("MusicVolume", dB);
    }
}
