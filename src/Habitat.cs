/*
 * Lists the nine habitat themes, with Forest first and as the default value.
 */
using UnityEngine;

public enum Habitat
{
	Forest,
	Desert,
	Volcano,
	Tundra,
	Grave,
	Cake,
	Christmas,
	Chinese,
	Soccer
}
