/*
 * Builds a glow effect from the prefab in the game settings, coloured and scaled once at creation.
 * Show activates it. Hide either plays an animation or deactivates it straight away.
 */
using UnityEngine;

[RequireComponent(typeof(FlareGlow))]
public class CollectableGlow : MonoBehaviour
{
	private Animator m_animator;
	public FlareGlow Glow;

    public static CollectableGlow Create(Color c, float scale)
    {
        CollectableGlow glow = GameObject.Instantiate(MonoBehaviourSingleton<GameController>.Instance.Settings.CollectableGlowPrefab);
        glow.gameObject.SetActive(true);
        glow.SetColor(c);
        glow.SetScale(scale);
        return glow;
    }

	private void Awake()
	{
		m_animator = GetComponent<Animator>();
		Glow = GetComponent<FlareGlow>();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide(bool force = false)
	{
		// When forced, or when the object is already inactive, the glow is disabled at once. When
		// it is active but has no Animator, the call does nothing.
		if(!force && gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			if(m_animator == null) return;
			m_animator.SetTrigger("Hide");
		}
		else Disable();
	}

	public void Disable()
	{
		GameObject go = gameObject;
		if(go == null) return;
		go.SetActive(false);
	}

	public void SetColor(Color c)
	{
		// The flare fades from the given colour to clear.
		Glow.EndColor = Color.clear;
        Glow.StartColor = c;
	}

    public void SetScale(float scale)
    {
        // Uniform scale; for example, 1.5 makes the glow 1.5 times larger on every axis.
        transform.localScale = Vector3.one * scale;
    }
}
