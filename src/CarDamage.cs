/*
 * Maps a hit angle in degrees to a car side using a list of angle ranges.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "CarDamage", menuName = "Data/CarDamage")]
public class CarDamage : ScriptableObject
{
    public List<AngleSide> AngleSides;

    public SideEnum GetSide(float angel)
    {
        SideEnum currentSide = SideEnum.Front;

        // Bounds are exclusive and the last matching range wins; no match returns Front.
        foreach (var item in AngleSides)
        {           
            if (angel > item.AngelMin && angel < item.AngelMax)
            {
                currentSide = item.NameSide;
            }
        }

        return currentSide;
    }
}

public class CarDamgeInfo
{

}
