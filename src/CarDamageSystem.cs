/*
 * Tracks the condition of each car part, turns collisions into speed-based damage and keeps the
 * results in PlayerData. Start loads the CarDamage and DamageCount assets, restores the stored
 * conditions for the current car type and subscribes to the controller's collision event. Each
 * collision chooses a side from the contact angle, maps it to a part and subtracts damage. It then
 * raises DamagePartAction, and BreakagePartAction when the part is at or below the minimum, and
 * writes every part's condition back to PlayerData. CarPart passes every condition change to its
 * PartCar, so driving effects follow the numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One damageable part with its condition, which starts at 100 by default, and the PartCar
/// component that applies the condition's effects.
/// </summary>
[System.Serializable]
public class CarPart
{
    public PartCarDamageEnum namePart;
    public PartCar PartCarSystem;

    [SerializeField]
    private float conditionPart = 100;

    public float ConditionPart
    {
        get { return conditionPart; }
    }

    /// <summary>
    /// Adds count, which is negative for damage, with no clamping, then passes the new value on to
    /// PartCarSystem.
    /// </summary>
    public void ChangeConditonPartCar(float count)
    {
        conditionPart += count;
        UpdateCondition();
    }

    public void SetConditonPartCar(float conditon)
    {
        conditionPart = conditon;
        UpdateCondition();
    }

    /// <summary>
    /// Skipped when no PartCarSystem is assigned, so the part still tracks its number without one.
    /// </summary>
    public void UpdateCondition()
    {
        if (PartCarSystem)
            PartCarSystem.Setcondition(ConditionPart);
    }
}

public class CarDamageSystem : MonoBehaviour
{
    /// <summary>
    /// Start overwrites this with DamageKoefMaxSpeed for the controller's max speed, so the
    /// serialized value only holds until then.
    /// </summary>
    [SerializeField]
    private float koefDamage = 0.10277778f;
    private CarDamage carDamageinfo;
    private RCC_CarControllerV3 rccCarControllerV3;
    [SerializeField]
    private List<CarPart> carParts;
    /// <summary>
    /// ApplyDamage indexes this directly, so every side that GetSide returns must be one of the
    /// five keys added in Start.
    /// </summary>
    private Dictionary<SideEnum, PartCarDamageEnum> relationSideAndPartCar;
    [SerializeField]
    private DamageCount damageCountContainer;
    [SerializeField]
    private float MinСonditionPart;
    /// <summary>
    /// Arguments are the part, its new condition, and whether a message should show: false while
    /// loading stored values, true after a hit.
    /// </summary>
    public System.Action<PartCarDamageEnum, float, bool> DamagePartAction;
    /// <summary>
    /// Raised with a part whose condition is at or below the minimum after a hit; Start subscribes
    /// a handler that ends the game.
    /// </summary>
    public System.Action<PartCarDamageEnum> BreakagePartAction;

    void Start()
    {
        carDamageinfo = Resources.Load<CarDamage>("CarDamage");
        rccCarControllerV3 = gameObject.GetComponent<RCC_CarControllerV3>();
        damageCountContainer = Resources.Load<DamageCount>("DamageCount");
        koefDamage = damageCountContainer.DamageKoefMaxSpeed(rccCarControllerV3.maxspeed);
        // DamageCount is loaded again here only to read the minimum part condition.
        MinСonditionPart = Resources.Load<DamageCount>("DamageCount").MinСonditionPart;
        relationSideAndPartCar = new Dictionary<SideEnum, PartCarDamageEnum>();
        relationSideAndPartCar.Add(SideEnum.Front, PartCarDamageEnum.Engine);
        relationSideAndPartCar.Add(SideEnum.FrontLeft, PartCarDamageEnum.WheelFrontLeft);
        relationSideAndPartCar.Add(SideEnum.FrontRight, PartCarDamageEnum.WheelFrontRight);
        relationSideAndPartCar.Add(SideEnum.BackLeft, PartCarDamageEnum.WheelBackLeft);
        relationSideAndPartCar.Add(SideEnum.BackRight, PartCarDamageEnum.WheelBackRight);
        // Stored conditions are applied before the collision subscription, so a new hit can't
        // change a part before its stored value is set. Only DamagePartAction handlers already
        // attached receive these load notifications.
        LoadConditionPartCar();
        rccCarControllerV3.CollisionAction += CollisionCar;
        BreakagePartAction += (partDamage) =>
        {
            GameManager.instance.GameOver(CauseOfDeath.brokenCar);

        };
    }

    private void LoadConditionPartCar()
    {
        // Finds the stored entry for the current car type; when it is missing, one is added and
        // the search runs again to get its index.
        int infoConditionCar = PlayerData.carDamageInfo.infoCarDamage.FindIndex(carInfo => carInfo.carType == PlayerData.carInformation.currentCar.type);
       
        Debug.Log("infoConditionCar = " + infoConditionCar);
        if (infoConditionCar == -1)
        {
            PlayerData.carDamageInfo.infoCarDamage.Add(new InfoCarDamage(PlayerData.carInformation.currentCar.type));
            infoConditionCar = PlayerData.carDamageInfo.infoCarDamage.FindIndex(carInfo => carInfo.carType == PlayerData.carInformation.currentCar.type);
        }
        Debug.Log(infoConditionCar);
        foreach (CarPart carPart in carParts)
        {
            // The stored entry needs a record for every part's namePart, because the Find result
            // is used directly.
            carPart.SetConditonPartCar(PlayerData.carDamageInfo.infoCarDamage[infoConditionCar].carParts.Find(parts => parts.NamePart == carPart.namePart).ConditonalParts);
            if (DamagePartAction != null)
            {
                DamagePartAction(carPart.namePart, carPart.ConditionPart, false);
            }
        }
    }

    

    /// <summary>
    /// The contact offset is flattened onto the horizontal plane, and its signed angle from the
    /// car's forward direction around world up picks the side: a contact straight ahead gives 0,
    /// one to the right gives about +90.
    /// </summary>
    void CollisionCar(Vector3 pointContact)
    {
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        Vector3 toContact = pointContact - gameObject.transform.position;
        toContact = new Vector3(toContact.x, 0, toContact.z);
        // Scaling doesn't change the angle; it only lengthens the blue debug line, which is scaled
        // by 100 again below.
        forward *= 100;
        float angle = Vector3.SignedAngle(forward, toContact, Vector3.up);
        // Damage comes from the car's current speed through the DamageCount curve, not from the
        // impact itself.
        ApplyDamage(carDamageinfo.GetSide(angle), CalculationDamage());
        Debug.Log(angle + " " + carDamageinfo.GetSide(angle));
        Debug.DrawLine(gameObject.transform.localPosition, gameObject.transform.localPosition + forward * 100, Color.blue, 1000);
        Debug.DrawLine(gameObject.transform.position, pointContact, Color.red, 1000);
    }

    private float CalculationDamage()
    {
        return damageCountContainer.Damage(rccCarControllerV3.speed);
    }


    /// <summary>
    /// Every CarPart whose name matches the part mapped to this side is damaged and reported.
    /// Afterwards all parts' conditions are copied into the stored entry for the current car type;
    /// nothing is stored if that entry is absent.
    /// </summary>
    void ApplyDamage(SideEnum side, float countDamage)
    {
        PartCarDamageEnum partDamage = relationSideAndPartCar[side];
        foreach (CarPart carPart in carParts)
        {
            if (carPart.namePart == partDamage)
            {
                carPart.ChangeConditonPartCar(-countDamage);
                if (DamagePartAction != null)
                {
                    DamagePartAction(carPart.namePart, carPart.ConditionPart, true);
                }
                // Fires on every hit while the part stays at or below the minimum, not only on the
                // first crossing.
                if (carPart.ConditionPart <= MinСonditionPart && BreakagePartAction != null)
                {
                    BreakagePartAction(carPart.namePart);
                }
            }
        }

        int infoConditionCar = PlayerData.carDamageInfo.infoCarDamage.FindIndex(car => car.carType == PlayerData.carInformation.currentCar.type);
        if (infoConditionCar != -1)
        {
            foreach (CarPart carPart in carParts)
            {
                PlayerData.carDamageInfo.infoCarDamage[infoConditionCar].carParts.Find(part => part.NamePart == carPart.namePart).ConditonalParts = carPart.ConditionPart;
            }
        }
    }

    /// <summary>
    /// Inspector context-menu action that sets each part to 100. PartCar effects update, but
    /// DamagePartAction isn't raised and PlayerData isn't written.
    /// </summary>
    [ContextMenu("Repear")]
    public void RepearAllPart()
    {
        foreach (CarPart carPart in carParts)
        {
            carPart.SetConditonPartCar(100);
        }
    }
}
