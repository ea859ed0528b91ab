/*
 * Stores per-car damage as part conditions, where 100 means undamaged, and derives total damage,
 * repair cost and the worst part's damage from them. Records are found by car type;
 * ConditionDamageCar creates a missing record with five parts at 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageInfo", menuName = "Data/DamageInfo")]
public class DamageInfo : ScriptableObject
{
    public List<InfoCarDamage> infoCarDamage;

    public float CostRepearOneDamage;
    /// <summary>
    /// Sets every part of the car back to 100; with no record for the car nothing happens.
    /// </summary>
    public void RepearCar(CarType car)
    {
        var currentCar = FindCurrentCarInfo(car);

        if (currentCar == null)
            return;

        foreach (var item in currentCar.carParts)
        {
            item.ConditonalParts = 100;
        }
    }

    InfoCarDamage FindCurrentCarInfo(CarType car)
    {
        foreach (var item in infoCarDamage)
        {
            if (item.carType == car)
                return item;
        }

        return null;
    }

    public float ConditionDamageCar(CarType car)
    {
        var indexCar = infoCarDamage.FindIndex(carInfo => carInfo.carType == car);

        if (indexCar == -1)
        {
            // Adds a fresh record so the lookup below finds one, so a car seen for the first time
            // reports zero damage.
            infoCarDamage.Add(new InfoCarDamage(car));
        }

        float allDamage = 0;

        var currentCar = FindCurrentCarInfo(car);
        foreach (var item in currentCar.carParts)
        {
            // Sums the missing condition, e.g. engine at 70 and one wheel at 90 give 30 + 10 = 40.
            allDamage += 100 - item.ConditonalParts;
        }

        return allDamage;
    }

    public float CostRepear(CarType car)
    {
        // E.g. 40 damage points at 2 per point cost 80.
        return ConditionDamageCar(car) * CostRepearOneDamage;
    }

    public float FindMaxDamagePart(CarType car)
    {
        // Starts at 100 to find the lowest part condition, and returns 100 minus it, e.g. a lowest
        // part at 70 gives 30.
        float percent = 100;

        var currentCar = FindCurrentCarInfo(car);
        foreach (var item in currentCar.carParts)
        {
            if (item.ConditonalParts < percent)
                percent = item.ConditonalParts;
        }

        return 100 - percent;
    }
}

[Serializable]
public class InfoCarDamage
{
    public CarType carType;

    public List<PartInfoCar> carParts;

    public InfoCarDamage(CarType nameCar)
    {
        carParts = new List<PartInfoCar>();

        carType = nameCar;

        carParts.Add(new PartInfoCar(PartCarDamageEnum.Engine, 100));
        carParts.Add(new PartInfoCar(PartCarDamageEnum.WheelFrontLeft, 100));
        carParts.Add(new PartInfoCar(PartCarDamageEnum.WheelFrontRight, 100));
        carParts.Add(new PartInfoCar(PartCarDamageEnum.WheelBackLeft, 100));
        carParts.Add(new PartInfoCar(PartCarDamageEnum.WheelBackRight, 100));

    }
}

[Serializable]
public class PartInfoCar
{
    public PartCarDamageEnum NamePart;
    public float ConditonalParts;

    public PartInfoCar(PartCarDamageEnum namePart, float conditonalParts)
    {
        NamePart = namePart;
        ConditonalParts = conditonalParts;
    }
}
