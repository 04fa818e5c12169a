/*
 * Ties a UI slider to the sound-effects volume, which is stored in PlayerPrefs under "SFXVolume"
 * with a default of 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SFXVolumeSlider : MonoBehaviour 
{
    Slider m_slider;

    void Start()
    {
        m_slider = GetComponent<Slider>();

        float sfxVolume = PlayerPrefs.GetFloat("SFXVolume", 1);

        // The saved value is applied before the listener is added, so loading does not write back
        // or call SoundController.
        m_slider.value = sfxVolume;
        m_slider.onValueChanged.AddListener (SetValue);
    }

    public void SetValue(float v)
    {
        PlayerPrefs.SetFloat("SFXVolume", v);
        // Each slider change is stored and applied at once.
        SoundController.Instance.SetSFXVolume (v);
    }

}
