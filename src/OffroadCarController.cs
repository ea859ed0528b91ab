/*
 * Adds offroad behaviour to an RCC car: toggles for diff lock and low gear that also swap on/off
 * button objects, per-frame mud handling while inDirt is set, and dirt particles, sounds and a
 * screen splash. Init must supply the buttons and the baseline torque and top speed before the
 * toggles run, because both LowGear and DirtLogics restore those values. Start caches the
 * controller, wheels and rigidbody. Each frame, Update applies mud handling before the effects,
 * and FixedUpdate damps velocity while in low gear.
 */
using DG.Tweening;
using UnityEngine;

public class OffroadCarController : MonoBehaviour
{
    public RCC_CarControllerV3 rcc;
    private RCC_MobileButtons mobileButtons;
    public bool inDirt;
    private GameObject lowOnButton;
    private GameObject lowOffButton;
    private GameObject diffLockOnButton;
    private GameObject diffLockOffButton;
    public ParticleSystem[] dirtParaicles;

    private RCC_WheelCollider FLWheel;
    private RCC_WheelCollider FRWheel;
    private RCC_WheelCollider RLWheel;
    private RCC_WheelCollider RRWheel;
    private Rigidbody carRB;
    private float originalPower;
    public float originalMaxSpeed;
    private bool diffLock;
    public bool lowGear;
    private bool isTires;

    private bool rain
    {
        get { return GameManager.instance.rain;  }
    }

    /// <summary>
    /// Without an Init call, originalPower and originalMaxSpeed stay 0, and DirtLogics writes them
    /// to the car each frame outside mud.
    /// </summary>
    public void Init(GameObject lowOnButton,
        GameObject lowOffButton,
        GameObject diffLockOnButton,
        GameObject diffLockOffButton,
        float originalPower,
        float originalMaxSpeed)
    {
        this.lowOnButton = lowOnButton;
        this.lowOffButton = lowOffButton;
        this.diffLockOnButton = diffLockOnButton;
        this.diffLockOffButton = diffLockOffButton;
        this.originalPower = originalPower;
        this.originalMaxSpeed = originalMaxSpeed;

    }

    private void Start()
    {


        rcc = transform.GetComponent<RCC_CarControllerV3>();
        var temp = transform.Find("DirtParticles");
        for (int i = 0; i < temp.childCount - 1; i++)
        {
            temp.GetChild(i).gameObject.SetActive(true);
        }


        carRB = GetComponent<Rigidbody>();
        FLWheel = rcc.FrontLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        FRWheel = rcc.FrontRightWheelCollider.GetComponent<RCC_WheelCollider>();
        RLWheel = rcc.RearLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        RRWheel = rcc.RearRightWheelCollider.GetComponent<RCC_WheelCollider>();


        // Semi-automatic gearing is set only for player-controllable cars, not for AI ones.
        if (!rcc.AIController && rcc.canControl)
        {
            rcc.semiAutomaticGear = true;
        }
        mobileButtons = FindObjectOfType<RCC_MobileButtons>();


    }

    /// <summary>
    /// Repeats Start's lookup of the controller and wheels, for the case where DirtLogics runs
    /// before Start has set FLWheel.
    /// </summary>
    private void GetWheel()
    {
        rcc = transform.GetComponent<RCC_CarControllerV3>();
        var temp = transform.Find("DirtParticles");
        for (int i = 0; i < temp.childCount - 1; i++)
        {
            temp.GetChild(i).gameObject.SetActive(true);
        }


        FLWheel = rcc.FrontLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        FRWheel = rcc.FrontRightWheelCollider.GetComponent<RCC_WheelCollider>();
        RLWheel = rcc.RearLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        RRWheel = rcc.RearRightWheelCollider.GetComponent<RCC_WheelCollider>();

    }

    public void DiffLock()
    {
        // The buttons follow the old value, so afterwards diffLockOnButton is shown exactly when
        // diffLock is true.
        if (diffLock)
        {
            diffLockOnButton.SetActive(false);
            diffLockOffButton.SetActive(true);
        }
        else
        {
            diffLockOnButton.SetActive(true);
            diffLockOffButton.SetActive(false);
        }
        if (diffLock)
        {
            rcc.difflock = false;
            rcc.biasedWheelTorque = 80;
            diffLock = false;
        }
        else
        {
            rcc.biasedWheelTorque = 50;
            rcc.difflock = true;
            diffLock = true;
        }
        
    }

    public void LowGear()
    {
        // Same button rule as DiffLock: afterwards lowOnButton is visible exactly when lowGear is
        // true.
        if (lowGear)
        {
            lowOnButton.SetActive(false);
            lowOffButton.SetActive(true);
        }
        else
        {
            lowOnButton.SetActive(true);
            lowOffButton.SetActive(false);
        }
        // Leaving low gear restores the Init baseline with 5 gears and a 0.5 s shift delay.
        // Entering low gear doubles torque (400 becomes 800), caps maxspeed at 10 and allows 2
        // gears with fast shifts.
        if (lowGear)
        {
            rcc.engineTorque = originalPower;
            rcc.maxspeed = originalMaxSpeed;
            lowGear = false;
            rcc.orgMaxSpeed = 0;
            rcc.totalGears = 5;
            rcc.gearShiftingDelay = 0.5f;
        }
        else
        {
            Debug.Log(rcc.maxspeed + " =  maxspeed");
            rcc.engineTorque = originalPower * 2;
            rcc.maxspeed = 10;
            Debug.Log(rcc.maxspeed + " =  maxspeed2");
            rcc.orgMaxSpeed = 0;
            rcc.totalGears = 2;
            rcc.gearShiftingDelay = 0.062f;
            lowGear = true;
        }
        
    }


   
    private void Update()
    {
        DirtLogics();
        DirtEffects();
    }

    public void DirtLogics()
    {
        if (inDirt)
        {
            // In mud without low gear, every wheel is braked with 100000 and the engine is
            // weakened: torque drops to 1/100 and top speed to 1/3, so 400 and 120 become 4 and
            // 40. Grip stiffness is 0.3 above speed 15 and 0.2 at or below it.
            if (!lowGear)
            {
                if (!FLWheel)
                {
                    GetWheel();
                }

                FLWheel.wheelCollider.brakeTorque = 100000;
                FRWheel.wheelCollider.brakeTorque = 100000;
                RLWheel.wheelCollider.brakeTorque = 100000;
                RRWheel.wheelCollider.brakeTorque = 100000;


                rcc.engineTorque = originalPower / 100;
                rcc.maxspeed = originalMaxSpeed / 3;

                if (rcc.speed > 15)
                {
                    ApplyFrictionToALLWheel(0.3f, 0.3f);
                }
                else
                {


                    ApplyFrictionToALLWheel(0.2f, 0.2f);
                }
            }
            else
            {

                // In mud with low gear only grip changes, to 0.5 above speed 15 and 0.4 at or
                // below it, so LowGear's torque and speed limits stay in force.
                if (rcc.speed > 15)
                {
                    ApplyFrictionToALLWheel(0.5f, 0.5f);
                }
                else
                {

                    ApplyFrictionToALLWheel(0.4f, 0.4f);
                }

            }
        }
        // Outside mud the baseline is rewritten every frame unless low gear is on, which undoes
        // the mud cut as soon as inDirt clears.
        if (!inDirt)
        {
            if (!lowGear)
            {
                rcc.engineTorque = originalPower;
                rcc.maxspeed = originalMaxSpeed;
            }
        }
    }

    private void FixedUpdate()
    {
        // Scales velocity by 0.98 each physics step. At a 0.02 s fixed step that leaves about
        // 0.98^50 ≈ 36% after one second if no other forces act.
        if (lowGear)
        {
            carRB.velocity *= 0.98f;
        }

    }

    private void ApplyFrictionToALLWheel(float forwardFriction, float sidewaysFriction)
    {
        ApplyFrictionToWheel(FLWheel, forwardFriction, sidewaysFriction);
        ApplyFrictionToWheel(FRWheel, forwardFriction, sidewaysFriction);
        ApplyFrictionToWheel(RLWheel, forwardFriction, sidewaysFriction);
        ApplyFrictionToWheel(RRWheel, forwardFriction, sidewaysFriction);
    }

    private void ApplyFrictionToWheel(RCC_WheelCollider rccWheel, float forwardFriction, float sidewaysFriction)
    {
        rccWheel.forwardFrictionCurve.stiffness = forwardFriction;
        rccWheel.sidewaysFrictionCurve.stiffness = sidewaysFriction;
    }

    public void DirtEffects()
    {
        // Effects run per particle system only while inDirt. At speed 40 or more, emission stops
        // but the mud audio is left playing.
        if (inDirt)
        {
            for (int i = 0; i < dirtParaicles.Length; i++)
            {
                if (rcc.speed < 40)
                {
                    // Mud audio starts when the car moves with more than 0.05 gas and the audio is
                    // not already playing; a null source is skipped.
                    if (rcc.speed > 0 && rcc.gasInput > 0.05f && GameManager.instance.MudAudioSource != null &&  !GameManager.instance.MudAudioSource.isPlaying)
                    {
                        GameManager.instance.MudAudioSource.Play();
                    }
                    if (!dirtParaicles[i].enableEmission && rcc.speed> 0)
                    {
                        dirtParaicles[i].enableEmission = true;
                        // Each time emission switches on there is a 50% chance of a splash:
                        // DirtImage fades in over 0.2 s, then fades out over 2 s with InCirc
                        // easing, and the splash sound plays.
                        if (Random.value > 0.5f)
                        {
                            GameManager.instance.DirtImage.DOFade(1, 0.2f).OnComplete(() =>
                            {
                                GameManager.instance.DirtImage.DOFade(0, 2).SetEase(Ease.InCirc);
                                if (GameManager.instance.SplashAudioSource != null)
                                {
                                    GameManager.instance.SplashAudioSource.Play();
                                }
                            });
                        }
                    }

                    // With gas, the particles are denser, smaller and slower (25/s, size 0.5,
                    // speed 4). When coasting, they are sparse and bigger (5/s, size 0.7, speed
                    // 5).
                    if (rcc.gasInput > 0.05f)
                    {
                        dirtParaicles[i].emissionRate = 25;
                        dirtParaicles[i].startSpeed = 4;
                        dirtParaicles[i].startSize = .5f;
                    }
                    else
                    {
                        dirtParaicles[i].emissionRate = 5;
                        dirtParaicles[i].startSpeed = 5;
                        dirtParaicles[i].startSize = .7f;
                    }

                    // Near standstill (below 0.1), emission and mud audio stop, so the next move
                    // can roll for a new splash.
                    if (dirtParaicles[i].enableEmission && rcc.speed < 0.1f)
                    {
                        dirtParaicles[i].enableEmission = false;
                        if (GameManager.instance.MudAudioSource != null)
                        {
                            GameManager.instance.MudAudioSource.Stop();
                        }
                    }
                }
                else
                {
                    if (dirtParaicles[i].enableEmission)
                    {
                        dirtParaicles[i].enableEmission = false;
                    }
                }
            }
        }
        else
        {
            // Leaving mud turns off every emitting system and stops the mud audio for each one
            // that was on.
            for (int i = 0; i < dirtParaicles.Length; i++)
            {
                if (dirtParaicles[i].enableEmission)
                {
                    dirtParaicles[i].enableEmission = false;
                    if (GameManager.instance.MudAudioSource != null)
                    {
                        GameManager.instance.MudAudioSource.Stop();
                    }
                }
            }
        }
    }
}
