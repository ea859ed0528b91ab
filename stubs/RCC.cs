// Plain stand-in for Realistic Car Controller, a vehicle-physics package: the fields and calls
// this game uses, with no driving physics. CollisionAction and SetConditionPart are this game's
// own additions to the package and are kept.
using System;
using UnityEngine;
using UnityEngine.UI;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float engineTorque, brakeTorque, maxspeed, orgMaxSpeed;
    public float gasInput, brakeInput;
    public bool AIController, canControl = true, semiAutomaticGear, difflock;
    public float biasedWheelTorque = 80;
    public int totalGears = 5;
    public float gearShiftingDelay = 0.5f;
    public RCC_WheelCollider FrontLeftWheelCollider, FrontRightWheelCollider, RearLeftWheelCollider, RearRightWheelCollider;

    /// <summary>Raised with the first contact point of each collision.</summary>
    public Action<Vector3> CollisionAction;

    /// <summary>The Rigidbody's speed in km/h.</summary>
    public float speed => GetComponent<Rigidbody>() is Rigidbody body ? body.velocity.magnitude * 3.6f : 0;

    /// <summary>Gear changes are the package's physics; the stand-in has none.</summary>
    public void GearBox() { }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.contacts.Length > 0 && CollisionAction != null)
            CollisionAction(collision.contacts[0].point);
    }
}

public class RCC_WheelCollider : MonoBehaviour
{
    public WheelFrictionCurve forwardFrictionCurve, sidewaysFrictionCurve;
    public float conditionPart = 100;
    public WheelCollider wheelCollider => GetComponent<WheelCollider>();

    /// <summary>Keeps the wheel's condition (100 is undamaged).</summary>
    public void SetConditionPart(float condition) => conditionPart = condition;
}

public class RCC_Settings : ScriptableObject
{
    static RCC_Settings settings;
    public static RCC_Settings instance => settings ? settings : settings = CreateInstance<RCC_Settings>();
    public bool useSteeringWheelForSteering, useAccelerometerForSteering;
}

public class RCC_MobileButtons : MonoBehaviour
{
    public Scrollbar tireReleaseScrollbar;
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float distance = 6, height = 2;

    /// <summary>Puts the camera behind the car, looking its way.</summary>
    public void Init()
    {
        transform.position = playerCar.TransformPoint(new Vector3(0, height, -distance));
        transform.rotation = playerCar.rotation;
    }
}

public class RCCCamManager : MonoBehaviour
{
    public int cameraChangeCount;
    /// <summary>Switching the view is the package's rendering; the stand-in keeps only the count.</summary>
    public void ChangeCamera() { }
}
