/*
 * Menu-creatable data asset type whose Start and Update methods are empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CarСonditionСar", menuName = "Data/CarСonditionСar")]
public class CarConditionCar : ScriptableObject
{


    void Start()
    {

    }

    void Update()
    {

    }
}
