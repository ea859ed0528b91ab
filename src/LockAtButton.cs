using UnityEngine;

public class LockAtButton : MonoBehaviour
{
    public RectTransform target;

    // Start is called before the first frame update
    void Start()
    {
        // Turns once at start and never follows the target afterwards.
        transform.GetComponent<RectTransform>().LookAt(target);
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
