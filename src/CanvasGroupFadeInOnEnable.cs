/*
 * Fades a CanvasGroup in from fully transparent each time the object is enabled, easing alpha
 * toward 1 at a rate set by speed.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFadeInOnEnable : MonoBehaviour {

    private CanvasGroup m_canvasGroup;

    public float speed = 1f;

    private void Awake()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
        m_canvasGroup.alpha = 0;
    }

    private void OnEnable()
    {
        m_canvasGroup.alpha = 0;
    }

    private void Update()
    {
        if (m_canvasGroup.alpha < 1)
        {
            // Each frame closes the fraction deltaTime*speed of the remaining gap. At 60 fps with
            // speed 1 that is about 1.7% per frame, so the fade slows as it nears 1.
            m_canvasGroup.alpha = Mathf.Lerp(m_canvasGroup.alpha, 1, Time.deltaTime * speed);
        }
    }
}
