using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// Load progress from 0 to 1.
    /// </summary>
    public float value;
}
