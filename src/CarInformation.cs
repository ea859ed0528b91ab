using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One name per car prefab under Resources/Cars.
/// </summary>
public enum CarType
{
    Truck,
    Pickup
}

[Serializable]
public class CarInfo
{
    public CarType type;
    public int engineOriginal;
    public int brakeOriginal;
    public int EngineUpgrade;
    public int BrakeUpgrade;
    public int SteerUpgrade;
}

[CreateAssetMenu(fileName = "CarInfo", menuName = "Data/CarInfo")]
public class CarInformation : ScriptableObject
{
    public List<CarInfo> carInfo;

    /// <summary>
    /// The car chosen in the profile.
    /// </summary>
    public CarInfo currentCar
    {
        get { return carInfo[PlayerData.instance.currentCar]; }
    }

    /// <summary>
    /// Takes every car back to no upgrades.
    /// </summary>
    public void Clear()
    {
        foreach (var car in carInfo)
        {
            car.EngineUpgrade = 0;
            car.BrakeUpgrade = 0;
            car.SteerUpgrade = 0;
        }
    }
}
