using UnityEngine;

/// <summary>
/// Mud trigger: the player's car is in mud while it is inside.
/// </summary>
public class DirtZone : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        SetInDirt(other, true);
    }

    private void OnTriggerExit(Collider other)
    {
        SetInDirt(other, false);
    }

    private void SetInDirt(Collider other, bool inDirt)
    {
        var car = other.GetComponentInParent<OffroadCarController>();
        if (other.CompareTag("Player") && car)
        {
            car.inDirt = inDirt;
        }
    }
}
