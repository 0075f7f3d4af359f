// Stand-in for NGUI's UICamera (NGUI not available here): the UI camera and touch state; nothing is hit-tested, so isOverUI and lastWorldPosition keep what a caller (a test) sets.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> list = new List<UICamera>();

    /// <summary>Whether the current touch is over a UI element.</summary>
    public static bool isOverUI = false;

    /// <summary>World position of the last UI hit.</summary>
    public static Vector3 lastWorldPosition = Vector3.zero;

    /// <summary>
    /// The camera of the first enabled UICamera, or null when there is none.
    /// </summary>
    public static Camera mainCamera
    {
        get
        {
            list.RemoveAll(c => null == c);
            return list.Count > 0 ? list[0].GetComponent<Camera>() : null;
        }
    }

    protected virtual void OnEnable()
    {
        list.Add(this);
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }
}
