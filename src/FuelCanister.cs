/*
 * Collectable fuel that, when picked up, emits 4 particles at its position and refuels the current
 * car if there is one.
 */
using UnityEngine;

public class FuelCanister : Collectable
{
	public ParticleSystem CollectParticlesPrefab;

	/// <summary>
	/// Static, so a single particle system is created on the first pickup and reused by every
	/// canister.
	/// </summary>
	public static ParticleSystem m_collectParticles;

	public override void OnCollect()
	{
		if(CollectParticlesPrefab != null)
		{
			if(m_collectParticles == null)
			{
				m_collectParticles = Instantiate(CollectParticlesPrefab);
			}
			m_collectParticles.transform.position = transform.position;
			m_collectParticles.Emit(4);
		}
		var car = MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar;
		if(car == null)
			return;
		
		car.Refuel();
	}
}
