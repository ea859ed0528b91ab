using UnityEngine;

public class UpgradeController : MonoBehaviour
{
    /// <summary>
    /// The car whose upgrades the menu shows.
    /// </summary>
    public CarInfo plCar
    {
        get { return PlayerData.carInformation.currentCar; }
    }
}
