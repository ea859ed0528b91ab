/*
 * When the player's collider enters this trigger, this frees the car by removing TutorialPosition,
 * shows the configured step and disables its own collider so it fires only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorWinchEnd : MonoBehaviour
{
    [SerializeField]
    int indexOfTutorial = 3;
    private void OnTriggerEnter(Collider other)
    {
        // Tests the first BoxCollider in the entering object's hierarchy for the Player tag.
        if (other.GetComponentInChildren<BoxCollider>() && other.GetComponentInChildren<BoxCollider>().CompareTag("Player"))
        {
            Destroy(GameManager.instance.playerCar.gameObject.GetComponent<TutorialPosition>());
            ShowTutor(indexOfTutorial);
            GetComponent<BoxCollider>().enabled = false;
        }

    }

    static void ShowTutor(int index)
    {
        Debug.Log("DDDDDDD" + index);
        TutorController.instance.ShowStep(index);
    }

}
