/*
 * Shows upgrade progress bars for the engine, brake and steering upgrade levels of the car taken
 * from MenuController's upgrade controller. ResetValue must run first: it fetches that car, fixes
 * the cap at 10, then refreshes each bar. Each Update method loads its level into the shared
 * CurrentLvl field and then calls its Stat method, which reads that field, so the two steps must
 * stay in that order.
 */
using UnityEngine;
using UnityEngine.UI;

class ButtonUpdate : MonoBehaviour
{
    [SerializeField] Button buttonUseUpdate;
    [SerializeField] Image stateEngineUpgradeImage;
    [SerializeField] Image stateBreaksUpgradeImage;
    [SerializeField] Image stateTiresUpgradeImage;

    [SerializeField] Color useUpdateColor;
    [SerializeField] Color notusedUpdateColor;

    /// <summary>
    /// Car whose upgrade levels are shown; it stays null until ResetValue finds a MenuController
    /// instance, and every Update method returns early while it is null.
    /// </summary>
    CarInfo currentUpgrade;

    int MaxLvlUpdate;
    int CurrentLvl;
    int CurrentViewStat;


    bool isMaxLvl;

    public void ResetValue()
    {
        // With no MenuController instance the previously fetched car is kept.
        if (MenuController.instance != null)
            currentUpgrade = MenuController.instance.upgradeController.plCar;

        MaxLvlUpdate = 10;
        UpdateEngine();
        UpdateBreaks();
        UpdateTires();
    }

    public void UpdateEngine(bool usebutton = false)
    {
        if (currentUpgrade == null)
            return;
        CurrentLvl = currentUpgrade.EngineUpgrade;

        UpdateEngineStat();
    }

    public void UpdateBreaks(bool usebutton = false)
    {
        if (currentUpgrade == null)
            return;
        CurrentLvl = currentUpgrade.BrakeUpgrade;
        UpdateBreaksStat();
    }

    public void UpdateTires(bool usebutton = false)
    {
        if (currentUpgrade == null)
            return;

        CurrentLvl = currentUpgrade.SteerUpgrade;

        UpdateTiresStat();
    }

    void UpdateEngineStat()
    {
        // At or above the cap the bar shows full, in the not-used color.
        if (CurrentLvl >= MaxLvlUpdate)
        {
            stateEngineUpgradeImage.fillAmount = 1;
            stateEngineUpgradeImage.color = notusedUpdateColor;
            return;
        }
        else
        {
            stateEngineUpgradeImage.color = useUpdateColor;

            CurrentViewStat = currentUpgrade.engineOriginal + currentUpgrade.EngineUpgrade * 3;
            // Fill is (level+1)/(cap+1), so with the cap of 10, level 0 shows 1/11 and level 9
            // shows 10/11; only the capped branch reaches 1.
            stateEngineUpgradeImage.fillAmount = (float)(CurrentLvl + 1) / (MaxLvlUpdate + 1);
        }
    }

    void UpdateBreaksStat()
    {
        if (CurrentLvl >= MaxLvlUpdate)
        {
            stateBreaksUpgradeImage.fillAmount = 1;
            stateBreaksUpgradeImage.color = notusedUpdateColor;
            return;
        }
        else
        {
            stateBreaksUpgradeImage.color = useUpdateColor;

            CurrentViewStat = currentUpgrade.engineOriginal + currentUpgrade.EngineUpgrade * 5;
            stateBreaksUpgradeImage.fillAmount = (float)(CurrentLvl + 1) / (MaxLvlUpdate + 1);
        }
    }

    void UpdateTiresStat()
    {
        if (CurrentLvl >= MaxLvlUpdate)
        {
            stateTiresUpgradeImage.fillAmount = 1;
            stateTiresUpgradeImage.color = notusedUpdateColor;
            return;
        }
        else
        {
            stateTiresUpgradeImage.color = useUpdateColor;

            CurrentViewStat = currentUpgrade.engineOriginal + currentUpgrade.EngineUpgrade * 5;
            stateTiresUpgradeImage.fillAmount = (float)(CurrentLvl + 1) / (MaxLvlUpdate + 1);
        }
    }

}
