/*
 * A build spot whose Awake replaces the inspector value with top-block placement.
 */
using UnityEngine;

public class TopTowerConstructor : ClickDetection 
{
	void Awake()
	{
		placementType = CardData.PlacementType.TopBlock;
	}
}
