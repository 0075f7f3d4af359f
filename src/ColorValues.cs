/*
 * Selects one color channel: the RGBA channels are 0 to 3, and hue, saturation and value are 4 to
 * 6.
 */
using UnityEngine;

public enum ColorValues
{
	R = 0,
	G = 1,
	B = 2,
	A = 3,
	Hue = 4,
	Saturation = 5,
	Value = 6
}
