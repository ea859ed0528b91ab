/*
 * Waits for the winch's tree-attach event and then shows the configured step. Until then the
 * player car carries TutorialPosition, which holds it still.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorWinch : MonoBehaviour
{
    [SerializeField]
    int indexOfTutorial = 2;
    private void Start()
    {
        WinchLogic.instance.AttackTreeAction += NextStep;
        GameManager.instance.playerCar.gameObject.AddComponent<TutorialPosition>();
    }


    void NextStep()
    {
        TutorController.instance.ShowStep(indexOfTutorial);
        WinchLogic.instance.AttackTreeAction -= NextStep;
        this.gameObject.SetActive(false);
    }

}
