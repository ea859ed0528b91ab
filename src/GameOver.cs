/*
 * Ends the round as drowning when an object tagged Player enters this trigger.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            GameManager.instance.GameOver(CauseOfDeath.drowning);
        }
    }
}
