/*
 * Zeroes its Rigidbody's velocity every frame to pin the object in place, and removes itself if
 * there is no Rigidbody.
 */
using UnityEngine;


public class TutorialPosition : MonoBehaviour
{
    Rigidbody rb;
    public void Start()
    {
        rb = this.gameObject.GetComponent<Rigidbody>();
        if (rb == null)
            Destroy(this);
    }

    void Update()
    {
        if (rb)
        {
            rb.velocity = Vector3.zero;
        }
    }


}
