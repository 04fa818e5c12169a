using UnityEngine;

[RequireComponent(typeof(FlareGlow))]
public class CollectableGlow : MonoBehaviour
{
	private Animator m_animator;
	public FlareGlow Glow;

    public static CollectableGlow Create(Color c, float scale)
    {
        CollectableGlow go = GameObject.Instantiate(MonoBehaviourSingleton<GameController>.Instance.Settings.CollectableGlowPrefab);
        go.gameObject.SetActive(true);
        go.SetColor(c);
        go.SetScale(scale);
        return go;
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
		Glow.EndColor = Color.clear;
        Glow.StartColor = c;
	}

    public void SetScale(float scale)
    {
        transform.localScale = Vector3.one * scale;
    }
}
