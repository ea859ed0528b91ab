/*
 * Plain holder for two references that the car prefab sets: its root object and its floor point.
 */
using UnityEngine;

public class CarView : MonoBehaviour
{
    [Tooltip("Holds the RCC controller and the Rigidbody")]
    public GameObject view;
    [Tooltip("Bottom of the wheels; the car is lowered until it touches the ground")]
    public Transform FloorTransform;
}
