/*
 * Applies a part's condition to the vehicle. A part with an RCC_WheelCollider forwards the value
 * to it; any other part is treated as the engine, scales the car's speed limits and updates the
 * effects. Awake finds components on parents, children and the object itself, so Setcondition
 * relies on Awake having run first.
 */
using UnityEngine;

public class PartCar : MonoBehaviour
{
    [SerializeField]
    private RCC_WheelCollider rccWheel;

    private float _conditon;

    [SerializeField]
    private RCC_CarControllerV3 rccCarControllerV3;

    private OffroadCarController offroadCarController;

    private ExplosionsController explosionsController;

    private void Awake()
    {
        rccCarControllerV3 = GetComponentInParent<RCC_CarControllerV3>();
        offroadCarController = GetComponentInParent<OffroadCarController>();
        explosionsController = GetComponentInChildren<ExplosionsController>();
        rccWheel = GetComponent<RCC_WheelCollider>();
    }

    /// <summary>
    /// A wheel collider on the same object decides between wheel and engine handling.
    /// </summary>
    public void Setcondition(float condition)
    {
        _conditon = condition;
        if (rccWheel)
            WheelPart();
        else
            EnginePart();
    }

    private void WheelPart()
    {
        

        rccWheel.SetConditionPart(_conditon);
        

    }

    private void EnginePart()
    {
        // The multiplier is 0.1 plus condition/100 and scales the current limits, so calls
        // compound: at condition 50 it is 0.6, and a limit of 100 becomes 60, then 36 on the next
        // call; at 100 it is 1.1.
        float koefMaxSpeed = 0.1f + _conditon / 100;
        rccCarControllerV3.maxspeed = rccCarControllerV3.maxspeed * koefMaxSpeed;
        rccCarControllerV3.orgMaxSpeed = rccCarControllerV3.orgMaxSpeed * koefMaxSpeed;
        offroadCarController.originalMaxSpeed = offroadCarController.originalMaxSpeed * koefMaxSpeed;
        // At 25 or below, all three limits are set to 0.1, replacing the scaled values.
        if(_conditon <= 25)
        {
            rccCarControllerV3.maxspeed = 0.1f;
            rccCarControllerV3.orgMaxSpeed = 0.1f;
            offroadCarController.originalMaxSpeed = 0.1f;
        }
        if (explosionsController)
            explosionsController.SetDisplayExplosions(_conditon);
    }
}
