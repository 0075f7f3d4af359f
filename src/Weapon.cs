/*
 * The base class for tower weapons. It tracks whether the weapon can be built and whether it is
 * built, and switches its damage dealers on and off. Previewing activates and initialises every
 * placeable checker child, and any of them may clear buildAvailable. ShowTower hides the active
 * checkers, marks the weapon built and enables firing through the virtual EnableFire. Disabling
 * the component resets both flags through Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Weapon : MonoBehaviour
{
	/// <summary>
	/// Placeable checkers clear this when an overlap or ground test fails. It is set back to true
	/// on enable, on preview and on reset.
	/// </summary>
	public bool buildAvailable;
	public bool isBuilt;

	Bullet[] _damageDealerArray;
	List<Collider> _damageDealerColliderList;

	protected virtual void OnEnable()
	{
		buildAvailable = true;
	}

	public virtual void EnableWeapon(bool isEnabled = true)
	{
		isBuilt = true;
	}

	public virtual void ShowPreview()
	{
		buildAvailable = true;

		// Inactive checkers are included, because ShowTower deactivates them.
		WeaponPlaceableChecker[] wpcs = GetComponentsInChildren<WeaponPlaceableChecker>(true);
		foreach(WeaponPlaceableChecker wpc in wpcs)
		{
			wpc.gameObject.SetActive(true);
			wpc.Init(this);
		}
	}

	public virtual void ShowTower()
	{
		// Only active checkers are searched, since inactive ones are already hidden.
		WeaponPlaceableChecker[] wpcs = GetComponentsInChildren<WeaponPlaceableChecker>();
		foreach(WeaponPlaceableChecker wpc in wpcs)
		{
			wpc.gameObject.SetActive(false);
		}

		// EnableFire is virtual, so subclasses add their own firing objects at this point.
		EnableWeapon(true);
		EnableFire();
	}
	
	protected virtual void OnDisable()
	{
		Reset();
	}

	public virtual void Reset()
	{
		isBuilt = false;
		buildAvailable = true;
	}

	public virtual void EnableFire()
	{
		ToggleDamageDealer(true);
	}

	public virtual void DisableFire()
	{
		ToggleDamageDealer(false);
	}

	protected virtual void ToggleDamageDealer(bool enable)
	{
		// Bullets and all their colliders, including inactive ones, are collected on first use and
		// reused after that. A weapon with no Bullet children rescans on every call.
		if(_damageDealerArray == null || _damageDealerArray.Length <= 0)
		{
			_damageDealerArray = GetComponentsInChildren<Bullet>();
			_damageDealerColliderList = new List<Collider>();
			foreach(Bullet b in _damageDealerArray)
			{
				_damageDealerColliderList.AddRange(b.GetComponentsInChildren<Collider>(true));
			}
		}

		foreach(Bullet b in _damageDealerArray)
		{
			b.enabled = enable;
		}
		foreach(Collider col in _damageDealerColliderList)
		{
			col.enabled = enable;
		}
	}

	/// <summary>
	/// Does nothing in the base class. Subclasses apply the range to colliders, indicators or
	/// rates.
	/// </summary>
	public virtual void SetRange(float range)
	{
		
	}
}
