using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Placement is allowed only above a top block.
/// </summary>
public class WeaponGroundPlaceableChecker : WeaponPlaceableChecker
{
	[SerializeField]
	float _rayLength = 0.3f;

	/// <summary>
	/// Same value as GROUND_MASK in UIClickDetection.
	/// </summary>
	int _groundLayerMask = 0x1000;

	protected override void CheckPlaceable()
	{
		StartCoroutine(CheckPlaceableCoroutine());
	}

	IEnumerator CheckPlaceableCoroutine()
	{
		yield return null;//for findchild to work properly on Awake

		// Visible, and placeable unless an overlap has already forbidden the build; then the ray
		// may turn it red.
		if(_weapon.buildAvailable)
		{
			_renderer.material = _enableMat;
		}
		_renderer.enabled = true;

		Ray ray = new Ray(transform.position, Vector3.down);
		// The ray length follows the map scale.
		float rLength = MapContainer.Scale(_rayLength);

		RaycastHit hit;

		if(Physics.Raycast(ray, out hit, rLength, _groundLayerMask))
		{
			ClickDetection cd = hit.transform.GetComponent<ClickDetection>();
			// Missing ground, ground without ClickDetection, or a block that is not a top block
			// all forbid building.
			if(cd == null || cd.placementType != CardData.PlacementType.TopBlock)
			{
				DisableBuild();
			}
		}
		else
		{
			DisableBuild();
		}
	}
}
