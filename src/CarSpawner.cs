/*
 * Owns the current car instance. It spawns SelectedVehicle at SpawnPosition and replaces any
 * existing car first. It announces spawns and destructions through static events. On game reset it
 * respawns the car with the engine off, and when road drawing begins it starts the engine, but
 * only for an unlocked car.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class CarSpawner : MonoBehaviourSingleton<CarSpawner>
{
    public List<Car> AllVehicles = new List<Car>();

    public Car SelectedVehicle;

    public Transform SpawnPosition;

    public static UnityAction<Car> OnCarSpawn;
    public static UnityAction OnCarDestroy;

    Car m_currentCar;

    public Car CurrentCar {
        get {
            return m_currentCar;
        }
    }

    public void Awake()
    {
        GameController.OnGameReset += OnGameReset;
        RoadDrawer.OnBeginDraw += OnBeginDraw;

        // AllVehicles must have at least one entry, or indexing [0] throws here.
        SelectedVehicle = AllVehicles[0];
    }

    public void Start()
    {
        SpawnCar();
    }

    private void OnBeginDraw(Road r)
    {
        if (m_currentCar != null && m_currentCar.Unlocked)
        {
            m_currentCar.Engine = true;
        }
    }

    public void SpawnCar(Vector2 pos)
    {
        DestroyCurrentCar();

        Car car = Instantiate<Car>(SelectedVehicle);
        car.transform.position = pos;
        car.transform.rotation = Quaternion.identity;
        m_currentCar = car;
        // Awake has already run inside Instantiate, so the motor joint list exists and the car
        // starts with its engine off.
        m_currentCar.Engine = false;

        if (OnCarSpawn != null)
            OnCarSpawn(car);
    }

    public void SpawnCar()
    {
        SpawnCar(SpawnPosition.position);
    }

    public void OnGameReset()
    {
        DestroyCurrentCar();
        SpawnCar();
        // SpawnCar already sets the engine off, so this line only repeats that state.
        m_currentCar.Engine = false;
    }


    public void DestroyCurrentCar()
    {
        if (m_currentCar != null)
        {
            Destroy(m_currentCar.gameObject);
            m_currentCar = null;

            if (OnCarDestroy != null)
                OnCarDestroy();
        }
    }
}
