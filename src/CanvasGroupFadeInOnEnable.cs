using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFadeInOnEnable : MonoBehaviour {

    private CanvasGroup m_canvsGroup;

    public float speed = 1f;

    private void Awake()
    {
        m_canvsGroup = GetComponent<CanvasGroup>();
        m_canvsGroup.alpha = 0;
    }

    private void OnEnable()
    {
        m_canvsGroup.alpha = 0;
    }

    /// <summary>
    /// Every enable restarts the fade from 0. Each frame closes a fixed share of the remaining gap,
    /// so the fade is fast at first and slows as alpha nears 1.
    /// </summary>
    private void Update()
    {
        if (m_canvsGroup.alpha < 1)
        {
            m_canvsGroup.alpha = Mathf.Lerp(m_canvsGroup.alpha, 1, Time.deltaTime * speed);
        }
    }
}
