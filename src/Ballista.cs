/*
 * A ballista shows a range indicator while previewing. When firing, it enables a rocket maker and
 * an aim collider on top of the base damage dealers.
 */
using UnityEngine;

public class Ballista : Weapon
{
	[SerializeField] Collider _aimCollider;
	[SerializeField] GameObject _rangeGO;
	[SerializeField] RocketMaker _rocketMaker;

	public override void ShowPreview()
	{
		base.ShowPreview();
		ToggleRange(true);
	}

	public override void ShowTower()
	{
		base.ShowTower();
		// base.ShowTower calls the virtual EnableFire, so building also turns on the rocket maker
		// and the aim collider before the indicator is hidden.
		ToggleRange(false);
	}

	public override void EnableFire()
	{
		base.EnableFire();
		ToggleRocketMaker(true);
		ToggleAimCollider(true);
	}

	public override void DisableFire()
	{
		base.DisableFire();
		ToggleRocketMaker(false);
		ToggleAimCollider(false);
	}

	void ToggleRocketMaker(bool isEnabled)
	{
		// When no rocket maker is assigned, it falls back to one on this object. If there is none,
		// toggling does nothing.
		if(_rocketMaker == null)
		{
			_rocketMaker = GetComponent<RocketMaker>();
		}
		if(_rocketMaker != null)
		{
			_rocketMaker.enabled = isEnabled;
		}
	}

	void ToggleAimCollider(bool isEnabled)
	{
		if(_aimCollider != null)
		{
			_aimCollider.enabled = isEnabled;
		}
	}

	void ToggleRange(bool isEnabled)
	{
		if(_rangeGO != null)
		{
			_rangeGO.SetActive(isEnabled);
		}
	}

	public override void SetRange(float range)
	{
		// Only a sphere aim collider takes the range as its radius. Any other collider type is
		// left unchanged.
		if(_aimCollider != null)
		{
			if(_aimCollider is SphereCollider)
			{
				((SphereCollider)_aimCollider).radius = range;
			}
		}
		if(_rangeGO != null)
		{
			// The indicator is scaled by the diameter, so range 3 gives a local scale of (6, 6,
			// 6).
			_rangeGO.transform.localScale = Vector3.one * range * 2;
		}
	}
}
