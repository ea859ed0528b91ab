/*
 * One named side with its angle range, limited to -180..180 degrees.
 */
using System;
using UnityEngine;

[Serializable]
public class AngleSide 
{
    public SideEnum NameSide;
    [Range(-180f, 180f)]
    public float AngelMin;
    [Range(-180f, 180f)]
    public float AngelMax;

}
