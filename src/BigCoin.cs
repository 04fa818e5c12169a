/*
 * Splits a big coin into its child BigCoinPart coins. They stay hidden until the big coin is
 * collected, and are then shown so they can be picked up one by one.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigCoin : Collectable
{
    private List<BigCoinPart> m_parts = new List<BigCoinPart>();

    public override void Awake()
    {
        base.Awake();
        GetComponentsInChildren(m_parts);
        for (int i = 0; i < m_parts.Count; i++)
        {
            // The parts are fanned out evenly and start following one after another. With 4 parts,
            // they are 90 degrees apart with delays of 0.5, 0.65, 0.8 and 0.95 s.
            m_parts[i].transform.Rotate(0, 0, i * (360 / m_parts.Count));
            m_parts[i].StartFollowDelay = 0.5f + i * 0.15f;
        }
    }

    public override void Start()
    {
        base.Start();
        foreach (BigCoinPart part in m_parts)
        {
            part.gameObject.SetActive(false);
        }
    }

    public override void OnCollect()
    {
        base.OnCollect();
        foreach (BigCoinPart part in m_parts)
        {
            part.gameObject.SetActive(true);
        }
    }
}
