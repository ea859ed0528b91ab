/*
 * Inspector-set asset holding the iOS app ID, Android bundle ID and contact email, exposed only
 * through getters so code cannot change them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RateUsData", menuName = "RateUsManager/RateUsData", order = 0)]
public class RateUsData : ScriptableObject
{
    [SerializeField] string iD_iOS;
    [SerializeField] string Bundle_ID_Android;
    [SerializeField] string E_Mail;

    public string Get_iD_iOS()
    {
        return iD_iOS;
    }

    public string Get_Bundle_ID_Android()
    {
        return Bundle_ID_Android;
    }

    public string Get_E_Mail()
    {
        return E_Mail;
    }
}
