/*
 * A build spot whose Awake replaces the inspector value with side-block placement.
 */
using UnityEngine;

public class SideTowerConstructor : ClickDetection 
{
	void Awake()
	{
		placementType = CardData.PlacementType.SideBlock;
	}
}
