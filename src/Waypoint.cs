/*
 * Holds an index number for a waypoint placed in the scene.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public int index;
}
