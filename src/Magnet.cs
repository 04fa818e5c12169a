/*
 * Makes a pickup that, when collected, recharges the current car's magnet.
 */
using UnityEngine;

public class Magnet : Collectable
{
	public override void OnCollect ()
	{
		CarSpawner.Instance.CurrentCar.MagnetRefuel();
	}

}
