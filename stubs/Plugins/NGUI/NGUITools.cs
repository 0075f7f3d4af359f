// Stand-in for NGUI's NGUITools (NGUI not available here): helpers to add and find UI objects.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Instantiates the prefab under the parent, at its origin with no rotation and unit scale,
    /// on the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.name = prefab.name;
        if (null != parent)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// The component on the object or its nearest ancestor that has one, else null.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (null == go)
        {
            return null;
        }
        for (Transform t = go.transform; null != t; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (null != comp)
            {
                return comp;
            }
        }
        return null;
    }
}
