/*
 * Holds one sound's settings (clip name, mixer group, volume, pitch) and hands itself to the
 * shared SoundController to play it or to look up its clip.
 */
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class AudioInfo
{
    public string AudioClipName;
    public AudioMixerGroup MixerGroup;
    
    public float Volume = 1f;
    public float Pitch = 1f;

    public void Play()
    {
        // A null, empty or whitespace-only name plays nothing.
        if(string.IsNullOrWhiteSpace(AudioClipName))
            return;
        MonoBehaviourSingleton<SoundController>.Instance.PlaySound(this);
    }

    public AudioClip GetAudioClipFromResource()
    {
        if (AudioClipName == string.Empty)
        {
            Debug.LogWarning("AUdio clip name can't be empty!");
            return null;
        }
        return MonoBehaviourSingleton<SoundController>.Instance.GetSource(AudioClipName).clip;
    }
    

}
