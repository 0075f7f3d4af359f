/*
 * Sets a static reference to the transform of the last instance to wake.
 */
using UnityEngine;

public class WorldCenter : MonoBehaviour
{
    public static Transform tf;

    protected void Awake()
    {
        tf = transform;
    }
}
