/*
 * Fades the in-play HUD in while a game is running and unpaused, and fades it out otherwise. The
 * HUD starts fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class PlayTimeHUD : MonoBehaviour 
{
    private CanvasGroup m_canvasGroup;
    
    void Awake()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
        m_canvasGroup.alpha = 0.0f;
    }
    
    void Update()
    {
        if (GameController.Instance.GameStarted == true && GameController.Instance.GameEnded == false && GameController.Instance.Paused == false)
        {
            // Lerping by a fraction of the remaining gap gives an eased approach. At 60 fps each
            // frame covers 5% of what is left, so alpha nears its target without a fixed end time.
            m_canvasGroup.alpha = Mathf.Lerp(m_canvasGroup.alpha, 1.0f, Time.deltaTime * 3.0f);
        }
        else
        {
            m_canvasGroup.alpha = Mathf.Lerp(m_canvasGroup.alpha, 0.0f, Time.deltaTime * 3.0f);
        }
    }
}
