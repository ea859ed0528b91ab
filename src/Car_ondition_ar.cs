using UnityEngine;

/// <summary>
/// Asset type made from the Data menu. It has no fields.
/// </summary>
[CreateAssetMenu(fileName = "CarСonditionСar", menuName = "Data/CarСonditionСar")]
public class CarСonditionСar : ScriptableObject
{


    void Start()
    {

    }

    void Update()
    {

    }
}
