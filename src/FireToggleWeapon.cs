/*
 * Firing state is shown only by swapping two sets of objects. Enabling fire hides the disabled set
 * and shows the enabled set, and disabling does the reverse.
 */
using UnityEngine;

public class FireToggleWeapon : Weapon
{
	public GameObject[] _fireEnabledObjects;
	public GameObject[] _fireDisabledObjects;

	public override void EnableFire()
	{
		// The base damage dealers are not touched. Both arrays must be non-null and contain no
		// null entries.
		for(int i = 0; i < _fireDisabledObjects.Length; i++)
		{
			_fireDisabledObjects[i].SetActive(false);
		}

		for(int i = 0; i < _fireEnabledObjects.Length; i++)
		{
			_fireEnabledObjects[i].SetActive(true);
		}
	}

	public override void DisableFire()
	{
		for(int i = 0; i < _fireDisabledObjects.Length; i++)
		{
			_fireDisabledObjects[i].SetActive(true);
		}

		for(int i = 0; i < _fireEnabledObjects.Length; i++)
		{
			_fireEnabledObjects[i].SetActive(false);
		}
	}
}
