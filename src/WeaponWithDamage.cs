/*
 * Firing is just the active state of a single holder object, bypassing the base damage-dealer
 * toggle. weaponHolder must be assigned.
 */
using UnityEngine;

public class WeaponWithDamage : Weapon
{
	public GameObject weaponHolder;

	public override void EnableFire()
	{
		weaponHolder.SetActive(true);
	}

	public override void DisableFire()
	{
		weaponHolder.SetActive(false);
	}
}
