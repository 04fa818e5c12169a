/*
 * Fades the UI group out and stops it catching clicks while a game is running, then fades it back
 * in and makes it clickable again when not.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFadeOnGameStart : MonoBehaviour
{
    private CanvasGroup m_canvasGroup;


    private void Awake()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
    }

    private void Update()
    {
        if (MonoBehaviourSingleton<GameController>.Instance.GameStarted)
        {
            // The fade-out uses a fixed 9% per frame, so its speed depends on frame rate. The
            // fade-in is time-based at three times deltaTime.
            m_canvasGroup.alpha = Mathf.LerpUnclamped(m_canvasGroup.alpha, 0, 0.09f);
            m_canvasGroup.blocksRaycasts = false;
        }
        else
        {
            m_canvasGroup.alpha = Mathf.LerpUnclamped(m_canvasGroup.alpha, 1, Time.deltaTime * 3);
            m_canvasGroup.blocksRaycasts = true;
        }
    }
   
}
