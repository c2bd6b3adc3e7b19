/*
 * Builds race cars from the object pool. GenerateCar parents each car, gives it a new driver
 * instance, applies the car id and records it in carList. UpdatePlayerCar places the player's car
 * at the start point and points the follow camera at it. Turn results from every generated car are
 * passed on to RacingManager as a perfect success or a fail.
 */
using System;
using System.Collections.Generic;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class CarFactory : Singleton<CarFactory>
{
    [SerializeField]
    private Transform carsParent;
    [SerializeField]
    private BaseControlInput[] drivers;
    [SerializeField]
    private Camera2DFollow camera2DFollow;
    [SerializeField]
    private Transform carStartingPoint;
    
    public override void Awake()
    {
        // Set before base.Awake so the base singleton setup sees the value.
        base.DontDes = false;
        base.Awake();
    }
	
    public Car PlayerCar { get; set; }

	public List<Car> carList = new List<Car>();
	
    public Car GenerateCar(int id, DriverTypes driver = DriverTypes.Player)
    {
        Car car = (Car)MonoSingleton<ObjectPooler>.Instance.GetPooledObject("Car", string.Empty);

        car.transform.SetParent(carsParent);
        // Each call creates a new instance of the driver prefab.
        car.Driver = GetDriver(driver);
        car.transform.rotation = carStartingPoint.rotation;
        car.ChangeSelectedCar(id);
        car.OnTurn += OnTurn;
        // RaceIndex is the list count before the car is added, so cars are numbered 0, 1, 2 in the
        // order they were created.
        car.RaceIndex = carList.Count;
        carList.Add(car);
        return car;
    }

    public void UpdatePlayerCar(int id)
    {
        PlayerCar = GenerateCar(id, DriverTypes.Player);
        // Only the player's car is moved to the start point; GenerateCar sets the rotation but not
        // the position.
        PlayerCar.transform.position = carStartingPoint.position;
        camera2DFollow.Target = PlayerCar.transform;
        camera2DFollow.SetInitialPosition(PlayerCar.transform.position);
    }

    public void UpdatePlayerCarAttribute()
    {
        PlayerCar.InitAttribute();
    }

    private void OnTurn(Car car, bool isPerfect)
    {
        if (isPerfect)
        {
            Singleton<RacingManager>.Instance.PerfectSuccess(car);
            return;
        }
        Singleton<RacingManager>.Instance.PerfectFail(car);
    }

    public BaseControlInput GetDriver(DriverTypes type)
    {
        // Indexes drivers by the enum's integer value, so the array order must match DriverTypes.
        // A value beyond the end of the array throws.
        return Object.Instantiate(drivers[(int)type]);
    }

    public void ClearCars()
    {
        PlayerCar = null;
        carList.Clear();
    }

    private static Vector3[] BEGIN_POSITIONS = new Vector3[]
    {
        new Vector3(-1.25f, 1.5f, 0f),
        new Vector3(-1.25f, -1.5f, 0f),
        new Vector3(1.25f, 1.5f, 0f),
        new Vector3(1.25f, -1.5f, 0f),
        new Vector3(0f, -3f, 0f),
        new Vector3(-1.25f, -4.5f, 0f),
        new Vector3(1.25f, -4.5f, 0f)
    };
}
