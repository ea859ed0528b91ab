/*
 * Switches fire and smoke effect objects on and off by condition thresholds; PartCar calls it when
 * applying an engine condition.
 */
using UnityEngine;

public class ExplosionsController : MonoBehaviour
{

    [SerializeField]
    private GameObject Fire;
    [SerializeField]
    private GameObject BlackSmoke;
    [SerializeField]
    private GameObject WhiteSmoke;



    /// <summary>
    /// Later checks override earlier ones: 70 shows white smoke only, 50 adds black smoke and 30
    /// adds fire. Exactly 85 matches no branch, so the current effects stay as they were.
    /// </summary>
    public void SetDisplayExplosions(float conditon)
    {
        if (conditon > 85)
        {
            Fire.SetActive(false);
            BlackSmoke.SetActive(false);
            WhiteSmoke.SetActive(false);
            return;
        }
        if (conditon < 85)
        {
            Fire.SetActive(false);
            BlackSmoke.SetActive(false);
            WhiteSmoke.SetActive(true);
        }
        if (conditon < 65)
        {
            Fire.SetActive(false);
            BlackSmoke.SetActive(true);
            WhiteSmoke.SetActive(true);
        }
        if (conditon < 40)
        {
            Fire.SetActive(true);
            BlackSmoke.SetActive(true);
            WhiteSmoke.SetActive(true);
        }
    }
}
