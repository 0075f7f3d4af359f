/*
 * Refuses the build when the ground under the checker is a Path tile. One frame after Init, it
 * casts a ray downward with a length scaled by the map container and disables the build on a Path
 * hit. A miss or another tile type leaves the decision to other checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CalriRio;

public class WeaponNonPathPlaceableChecker : WeaponPlaceableChecker
{
	const int GROUND_LAYER_MASK = 0x1000;

	[SerializeField]
	float _rayLength = 2f;

	protected override void CheckPlaceable()
	{
		// StartCoroutine needs an active object, so an inactive checker skips the test.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(CheckPlaceableCoroutine());
		}
	}

	IEnumerator CheckPlaceableCoroutine()
	{
		yield return null;//for findchild to work properly on Awake

		// A build that has already been refused is left as it is.
		if(!_weapon.buildAvailable)
		{
			yield break;
		}

		Ray ray = new Ray(transform.position, Vector3.down);
		float rLength = MapContainer.Scale(_rayLength);
		RaycastHit hit;

		if(Physics.Raycast(ray, out hit, rLength, GROUND_LAYER_MASK))
		{
			ClickDetection cd = hit.transform.GetComponent<ClickDetection>();
			if(cd != null && cd.placementType == CardData.PlacementType.Path)
			{
				DisableBuild();
			}
		}
	}
}
