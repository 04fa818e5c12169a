/*
 * Plays the configured sound through the shared SoundController each time the button on the same
 * object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonClickSound : MonoBehaviour
{
    public AudioInfo Info;

    private Button m_btn;

    private void Start()
    {
        m_btn = GetComponent<Button>();
        m_btn.onClick.AddListener(PlaySound);
    }

    private void PlaySound()
    {
        // This calls the controller directly, so the blank-name check in AudioInfo.Play does not
        // apply here.
        MonoBehaviourSingleton<SoundController>.Instance.PlaySound(Info);
    }
}
