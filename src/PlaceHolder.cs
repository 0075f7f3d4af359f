/*
 * Empty MonoBehaviour that adds no fields or behavior to its GameObject.
 */
using UnityEngine;

public class PlaceHolder : MonoBehaviour {
}
