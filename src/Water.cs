/*
 * Tags a GameObject as water of a given type, Normal by default.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
	public WaterType type = WaterType.Normal;
}
