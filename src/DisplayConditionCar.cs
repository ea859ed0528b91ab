/*
 * Shows the player car's part conditions as colored images, plus a temporary damage message. Start
 * finds the CarDamageSystem on GameManager's player car, maps each part to its image and
 * subscribes to DamagePartAction. Each notification recolors that part's image by condition band
 * and, for hits, shows the message for three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisplayConditionCar : MonoBehaviour
{

    [SerializeField]
    private CarDamageSystem carDamageSystem;
    [SerializeField]
    private Text InfoMachineDamaged;
    [SerializeField]
    private Image Engine;
    [SerializeField]
    private Image WheelFrontLeft;
    [SerializeField]
    private Image WheelFrontRight;
    [SerializeField]
    private Image WheelBackLeft;
    [SerializeField]
    private Image WheelBackRight;
    [SerializeField]
    private Color NoDamageColor;
    [SerializeField]
    private Color LowDamageColor;
    [SerializeField]
    private Color MidleDamageColor;
    [SerializeField]
    private Color HardDamageColor;
    [SerializeField]
    private Color BreakageDamageColor;

    /// <summary>
    /// Built only when a CarDamageSystem is found in Start.
    /// </summary>
    Dictionary<PartCarDamageEnum, Image> displayConditionPartCar;

   
    void Start()
    {
        
        carDamageSystem = GameManager.instance.playerCar.GetComponent<CarDamageSystem>();
        // Without a damage system, Start returns before the map is built and before subscribing,
        // so no notifications arrive.
        if (!carDamageSystem) return;
        displayConditionPartCar = new Dictionary<PartCarDamageEnum, Image>();
        displayConditionPartCar.Add(PartCarDamageEnum.Engine, Engine);
        displayConditionPartCar.Add(PartCarDamageEnum.WheelFrontLeft, WheelFrontLeft);
        displayConditionPartCar.Add(PartCarDamageEnum.WheelFrontRight, WheelFrontRight);
        displayConditionPartCar.Add(PartCarDamageEnum.WheelBackLeft, WheelBackLeft);
        displayConditionPartCar.Add(PartCarDamageEnum.WheelBackRight, WheelBackRight);
        carDamageSystem.DamagePartAction += UpdateDisplayPartCar;
        // The text is set once; the coroutine only toggles whether its object is active.
        InfoMachineDamaged.text = "Your truck is damaged, its capability lowered."; 
    }

    public void UpdateDisplayPartCar(PartCarDamageEnum partCar, float conditionPartCar, bool DisplayMessage)
    {

        // Skips parts whose image isn't assigned; Unity's null check also treats a destroyed image
        // as missing.
        if (displayConditionPartCar[partCar] == null)
        {
            return;
        }

        Image partConditionImage = displayConditionPartCar[partCar];

        // Only damaging hits show the message; loaded values don't. Each hit restarts the
        // 3-second coroutine, so the message stays 3 seconds after the latest hit.
        if (DisplayMessage && InfoMachineDamaged != null)
        {
            StopAllCoroutines();
            StartCoroutine(cr_ActiveInfoMachineDamaged());
        }

        // The first matching band wins: above 95 no damage, above 75 low, above 35 middle, above
        // 25 hard, otherwise breakage. For example, 80 gets the low color and exactly 75 gets the
        // middle color.
        if (conditionPartCar > 95)
        {
            partConditionImage.color = NoDamageColor;
            return;
        }
        if (conditionPartCar > 75)
        {
            partConditionImage.color = LowDamageColor;
            return;
        }
        if (conditionPartCar > 35)
        {
            partConditionImage.color = MidleDamageColor;
            return;
        }
        if (conditionPartCar > 25)
        {
            partConditionImage.color = HardDamageColor;
            return;
        }
        partConditionImage.color = BreakageDamageColor;
    }

    /// <summary>
    /// Shows the message, waits three seconds and hides it; UpdateDisplayPartCar's
    /// StopAllCoroutines ends an earlier run before it can hide the message.
    /// </summary>
    IEnumerator cr_ActiveInfoMachineDamaged()
    {
        InfoMachineDamaged.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);
        InfoMachineDamaged.gameObject.SetActive(false);
    }
}
