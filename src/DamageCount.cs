using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageCount", menuName = "Data/DamageCount")]
public class DamageCount : ScriptableObject
{

    [Serializable]
    public class CountDamage
    {
        public float partSpeed;
        public float countDamage;
    }

    public List<CountDamage> countDamages;
    public float MinСonditionPart;

    /// <summary>
    /// Sum of damages over the summed partSpeed, taken as percent of maxSpeed. With maxSpeed 200,
    /// points (50,10) and (100,20): 30/300 = 0.1. An empty list gives 0/0, which is NaN.
    /// </summary>
    public float DamageKoefMaxSpeed(float maxSpeed)
    {
        float valMax = 0.0f;
        float valDamages = 0.0f;
        foreach (CountDamage countDamage in countDamages)
        {
            valMax += (maxSpeed / 100) * countDamage.partSpeed;
            valDamages += countDamage.countDamage;
        }
        return valDamages / valMax;
    }

    /// <summary>
    /// With fewer than two points, or a speed at or above every partSpeed, the result stays 75.
    /// Otherwise the first segment ending above the speed is followed from its start point. With
    /// points (0,10) and (100,60) at speed 50: 10 + 0.5 × 50 = 35.
    /// </summary>
    public float Damage(float currentSpeed)
    {
        float damage = 75;
        for (int part = 1; part < countDamages.Count;part++)
        {
            if (currentSpeed < countDamages[part].partSpeed)
            {
                float lineFunction = (countDamages[part].countDamage - countDamages[part - 1].countDamage) / (countDamages[part].partSpeed - countDamages[part - 1].partSpeed);
                Debug.Log(lineFunction);
                damage = countDamages[part - 1].countDamage + lineFunction * (currentSpeed - countDamages[part - 1].partSpeed);
                break;
            }
        }
        return damage;
    }
}
