/*
 * Links the slider to the saved MusicVolume preference. It loads the value (default 1) at Start,
 * then on each change saves it and applies it through SoundController.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class MusicVolumeSlider : MonoBehaviour {

    private Slider m_slider;

    private void Start()
    {
        m_slider = GetComponent<Slider>();

        float v = PlayerPrefs.GetFloat("MusicVolume", 1f);
        // The saved value is set before the listener is added, so loading it does not call
        // SetValue.
        m_slider.value = v;
        m_slider.onValueChanged.AddListener(SetValue);
    }

    public void SetValue(float v)
    {
        PlayerPrefs.SetFloat("MusicVolume", v);
        MonoBehaviourSingleton<SoundController>.Instance.SetMusicVolume(v);
    }
}
