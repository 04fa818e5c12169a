/*
 * One ragdoll limb. Awake sorts its enabled joints into BodyJoints (connected to the "Body" layer)
 * and CarJoints (connected to "Car_base"). It forwards its collisions to the owning Stickman and
 * unparents itself once every tracked joint has broken.
 */
using Spine;
using System.Collections.Generic;
using UnityEngine;

public class StickmanPart : MonoBehaviour {

    public Rigidbody2D Rigidbody;

    private SpriteRenderer m_sprite;

    private Stickman m_stickman;

    public List<Joint2D> BodyJoints = new List<Joint2D>();
    public List<Joint2D> CarJoints = new List<Joint2D>();

    private void Awake()
    {
        Rigidbody = GetComponent<Rigidbody2D>();
        Joint2D[] joints = GetComponents<Joint2D>();

        foreach(Joint2D j in joints)
        {
            // Disabled joints are not tracked, and joints connected to other layers go into
            // neither list.
            if (!j.enabled) continue;
            if (j.connectedBody.gameObject.layer == LayerMask.NameToLayer("Body"))
            {
                BodyJoints.Add(j);
            } else if (j.connectedBody.gameObject.layer == LayerMask.NameToLayer("Car_base"))
            {
                CarJoints.Add(j);
            }
        }

        m_stickman = GetComponentInParent<Stickman>() ?? GetComponent<Stickman>();
        m_sprite = GetComponent<SpriteRenderer>();
    }

    public void SetColor(Color c)
    {
        m_sprite.color = c;
    }

    /// <summary>
    /// Unity calls this when a joint on this object breaks; the broken joint is removed from
    /// whichever list holds it.
    /// </summary>
    private void OnJointBreak2D(Joint2D joint)
    {
        if (BodyJoints.Contains(joint))
        {
            BodyJoints.Remove(joint);
        } else if (CarJoints.Contains(joint))
        {
            CarJoints.Remove(joint);
        }

        // The part is detached from its parent only when both lists are empty. Because
        // DestroyAllCarJoints disables joints without removing them from the list, it does not
        // trigger this.
        if (BodyJoints.Count == 0 && CarJoints.Count == 0)
        {
            // make standalone
            transform.parent = null;
        }
    }

    public void DestroyAllCarJoints()
    {
        // Car joints are disabled, not destroyed, and stay in CarJoints.
        foreach (Joint2D j in CarJoints)
        {
            j.enabled = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D c)
    {
        // Relies on m_stickman found in Awake; Stickman decides whether the hit matters.
        m_stickman.OnPartCollisionEnter(this, c);
    }

    private void OnCollisionExit2D(Collision2D c)
    {
        m_stickman.OnPartCollisionExit(this, c);
    }
}
