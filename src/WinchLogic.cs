using System;
using UnityEngine;

public class WinchLogic : MonoBehaviour
{
    public static WinchLogic instance;

    public event Action AttackTreeAction;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Hooks the winch to a tree.
    /// </summary>
    public void AttackTree()
    {
        if (AttackTreeAction != null)
        {
            AttackTreeAction();
        }
    }
}
