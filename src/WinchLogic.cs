using System;
using UnityEngine;

public class WinchLogic : MonoBehaviour
{
    public static WinchLogic instance;

    public event Action AttackTreeAction;

    [HideInInspector]
    public Transform attachedTree;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Hooks the winch to a tree.
    /// </summary>
    public void AttackTree(Transform tree)
    {
        attachedTree = tree;
        if (AttackTreeAction != null)
        {
            AttackTreeAction();
        }
    }
}
