/*
 * Context-menu action that creates a marker object at this position, with its y set to the lowest
 * renderer bottom among this object and its children.
 */
using System.Linq;
using UnityEngine;

public class FindMin : MonoBehaviour
{
    [ContextMenu("Find")]
    private void Find()
    {
        var renderers = GetComponentsInChildren<Renderer>();
        var min = Mathf.Min(renderers.Select(r => r.bounds.min.y).ToArray());
        var res = transform.position;
        res.y = min;
        var g = new GameObject(name + "_Ymin");
        g.transform.position = res;
    }

}
