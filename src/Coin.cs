/*
 * Coin that adds one to the session coin count when collected. While magnetized it is pulled
 * toward the current car each physics step, and it stops being pulled once the magnet runs out,
 * the car is gone or the game has ended.
 */
using UnityEngine;

public class Coin : Collectable
{
	public virtual void FixedUpdate()
	{
		if(m_magnetized && !m_collected)
		{
			if(MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar != null && MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.MagnetTimeLeft > 0 && !MonoBehaviourSingleton<GameController>.Instance.GameEnded)
			{
				// Each step covers 8 × fixedDeltaTime of the remaining gap. At a 0.02 s step that
				// is 16%, so the coin eases in rather than moving at a fixed speed.
				transform.position = Vector3.Lerp(transform.position, MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.Rigidbody.transform.position, Time.fixedDeltaTime * 8);
			}
			else
			{
				m_magnetized = false;
			}
		}
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnCollect()
	{
		// Going through the Coins setter also updates the lifetime total and raises the
		// coin-change event.
		MonoBehaviourSingleton<GameController>.Instance.Coins++;
	}
}
