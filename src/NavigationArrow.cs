/*
 * Points this object horizontally toward a Transform given through UpdateTarget; with no target it
 * stays as it is.
 */
using UnityEngine;

public class NavigationArrow : MonoBehaviour
{
    #region Private Fields
    private Transform currentTarget;
    #endregion



    #region Public Methods
    public void UpdateTarget(Transform newTarget)
    {
        currentTarget = newTarget;
    }
    #endregion

    #region Unity Methods
    private void Update()
    {
        if (currentTarget != null)
        {
            // Each frame the arrow is first levelled, which removes last frame's tilt. It is then
            // turned toward the target on the horizontal plane by at most 80 degrees per second,
            // and last tipped 10 degrees about its own x axis.
            Quaternion targetRotation = Quaternion.FromToRotation(transform.up, Vector3.up);
            transform.rotation = targetRotation * transform.rotation;

            Vector3 toCurrentTarget = Vector3.ProjectOnPlane(currentTarget.transform.position - transform.position, Vector3.up);
            toCurrentTarget.Normalize();

            Quaternion forwardRotation = Quaternion.FromToRotation(transform.forward, toCurrentTarget) * transform.rotation;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, forwardRotation,
                Time.deltaTime * 80f);
            transform.rotation *= Quaternion.AngleAxis(-10f, Vector3.right);
        }
    }
    #endregion
}
