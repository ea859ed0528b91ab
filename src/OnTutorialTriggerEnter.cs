using UnityEngine;

/// <summary>
/// Start zone of a tutorial section.
/// </summary>
public class OnTutorialTriggerEnter : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            TutorController.instance.StartSection(this);
            // Disabled so re-entering the zone does not start the section again.
            GetComponent<BoxCollider>().enabled = false;
        }
    }
}
