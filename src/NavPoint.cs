/*
 * Turns a trigger collider into a navigation node that reports when the player arrives. A caller
 * installs a callback and a tag. Entering the trigger fires the callback with this point, and
 * currentPlayer blocks repeat calls until that same object leaves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Точка навигации
/// </summary>
public class NavPoint : MonoBehaviour
{
    /// <summary>
    /// Точки, с которыми можно соедениться
    /// </summary>
	public List<NavPoint> navLinks;

	private Action<NavPoint> onPlayerReached;
	private string playerTag;

    private GameObject currentPlayer;
    
	public void SetPlayerReachedFunction(Action<NavPoint> playerReachedFunc, string playerTag)
    {
        this.onPlayerReached = playerReachedFunc;
        this.playerTag = playerTag;
    }

	public void ClearReachedFunction()
    {
        // currentPlayer is kept here, so a player already recorded must still exit before the
        // callback can fire again.
        this.onPlayerReached = null;
    }
    
	private void OnTriggerEnter(Collider collider)
    {
        GameObject playerGameObject = collider.gameObject;
        // The tag is compared only once SetPlayerReachedFunction has set it with the callback.
        if (onPlayerReached != null && playerGameObject.CompareTag(playerTag))
        {
            // Only the first entry fires. Another tagged object that enters while currentPlayer is
            // set is ignored.
            if (currentPlayer == null)
            {
                onPlayerReached(this);
                currentPlayer = collider.gameObject;
            }
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        GameObject playerGameObject = collider.gameObject;
        if (currentPlayer == playerGameObject)
        {
            currentPlayer = null;
        }
    }
}
