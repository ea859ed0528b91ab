/*
 * Each frame, checks whether the tire scrollbar is within 0.15 of the target value. When it is,
 * this snaps the mobile tire scrollbar to the target, closes the previous step, and either shows
 * the next step or completes the mission.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorTires : MonoBehaviour
{
    [SerializeField]
    bool isNextStep;
    [SerializeField]
    int NextIndextutor;
    RCC_MobileButtons mobileButtons;
    [SerializeField]
    Scrollbar tireScrollbar;
    [SerializeField]
    float NeedVauleScrollBar = 0.14f;

    private void Awake()
    {
        mobileButtons = FindObjectOfType<RCC_MobileButtons>();
    }

    void Update()
    {
        // With a target of 0.14, any value from 0 to 0.29 passes.
        if (Mathf.Abs(tireScrollbar.value - NeedVauleScrollBar) > 0.15f)
            return;
        mobileButtons.tireReleaseScrollbar.value = NeedVauleScrollBar;
        TutorController.instance.CloseStep(NextIndextutor - 1);
        if (isNextStep)
            TutorController.instance.ShowStep(NextIndextutor);
        else
            GameManager.instance.taskController.CompleteMission();


    }
}
