/*
 * A coin piece that resets to its parent's centre each time it is enabled. It drifts upward,
 * becomes collectible after one second, and then homes in on the current car until it is collected
 * or the game ends.
 */
using UnityEngine;

public class BigCoinPart : Coin
{
    private                 bool  m_followPlayer;
    public                  float StartFollowDelay = 3f;
    private float m_lifeTime = 0f;

    public void OnEnable()
    {
        ResetCollectable();
    }

    public override void ResetCollectable()
    {
        base.ResetCollectable();
        transform.localPosition = Vector3.zero;
        m_followPlayer = false;
        // A fresh part cannot be collected, which keeps it from being picked up the moment it
        // appears.
        m_allowCollect = false;
        m_lifeTime = 0f;
    }

    public override void FixedUpdate()
    {
        if (!m_collected
            && MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar != null && !MonoBehaviourSingleton<GameController>.Instance.GameEnded)
        {
            m_lifeTime += Time.fixedDeltaTime;
            // Collection is allowed once the part has existed for 1 s of physics time.
            if (m_lifeTime >= 1)
            {
                m_allowCollect = true;
            }

            // Before the delay, the part rises 4 units per second. After it, each step covers
            // fixedDeltaTime*15 of the remaining gap; at a 0.02 s step, that is 30% per step.
            if (m_lifeTime >= StartFollowDelay)
            {
                transform.position = Vector3.Lerp(transform.position,
                    MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.Rigidbody.transform.position,
                    Time.fixedDeltaTime * 15);
            }
            else
            {
                this.transform.Translate(Vector3.up * Time.fixedDeltaTime * 4, Space.World);
            }
        }
    }

    public override void OnCollect()
    {
        base.OnCollect();
        // The collected part is hidden. Enabling it again runs ResetCollectable through OnEnable.
        gameObject.SetActive(false);
    }
}
