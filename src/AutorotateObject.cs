/*
 * Spins the object by Velocity degrees per second on each axis while some camera sees it, and
 * resets its rotation whenever it becomes visible.
 */
using UnityEngine;

public class AutorotateObject :MonoBehaviour {
    private bool m_visible;
    public Vector3 Velocity = Vector3.zero;

    public void OnBecameInvisible()
    {
        m_visible = false;
    }

    public void OnBecameVisible()
    {
        m_visible = true;
        transform.rotation = Quaternion.identity;
    }

    public void Update()
    {
        if (m_visible)
        {
            transform.Rotate(Velocity * Time.deltaTime);
        }
    }
}
