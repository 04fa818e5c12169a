/*
 * Tracks statistics for the current ride. Awake subscribes to the game-start and pickup events.
 * Each pickup raises one counter chosen by the collectable's type, and a game-start change clears
 * all counters. Every frame of a running game, the distance is raised to the car's distance from
 * start. Values are stored as ObscuredInt and exposed as plain ints.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;

public class LevelController : MonoBehaviourSingleton<LevelController>
{
    private ObscuredInt m_lastRideDistance = 0;
    private ObscuredInt m_lastRideCoinsAmount = 0;
    private ObscuredInt m_lastRideCanistersCollected = 0;
    private ObscuredInt m_lastRideMagnetsCollected = 0;

    public int LastRideDistance
    {
        get { return m_lastRideDistance; }
    }
    public int LastRideCoinsAmount
    {
        get { return m_lastRideCoinsAmount; }
    }
    public int LastRideCanisters
    {
        get { return m_lastRideCanistersCollected; }
    }
    public int LastRideMagnets
    {
        get { return m_lastRideMagnetsCollected; }
    }

    public void Awake()
    {
        GameController.OnGameStartedValueChanged += OnGameStartedValueChanged;
        Collectable.OnCollectablePickup += OnCollectablePickup;
    }

    private void OnCollectablePickup(Collectable collectable)
    {
        // Each pickup adds exactly one, whatever the item is worth. The is checks also match
        // subclasses, so the first matching branch wins.
        if (collectable is FuelCanister)
        {
            m_lastRideCanistersCollected++;
        }
        else if (collectable is Coin)
        {
            m_lastRideCoinsAmount++;
        }
        else if (collectable is Magnet)
        {
            m_lastRideMagnetsCollected++;
        }
    }

    private void OnGameStartedValueChanged()
    {
        // Clears all four counters every time this event fires.
        m_lastRideDistance = m_lastRideCoinsAmount = m_lastRideMagnetsCollected = m_lastRideCanistersCollected = 0;
    }

    private void Update()
    {
        // The distance only ever grows, so it records the farthest point reached even if the car
        // rolls back.
        if (GameController.Instance.GameStarted && !GameController.Instance.GameEnded && m_lastRideDistance < CarSpawner.Instance.CurrentCar.DistanceFromStart)
            m_lastRideDistance = Convert.ToInt32(CarSpawner.Instance.CurrentCar.DistanceFromStart);
    }
}
