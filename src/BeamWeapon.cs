/*
 * A beam weapon switches the base damage dealers together with a beam holder object when it fires.
 * It shows a range indicator only while previewing.
 */
using UnityEngine;

public class BeamWeapon : Weapon
{
	[SerializeField] GameObject _beamHolderGO;
	[SerializeField] SphereCollider _aimCollider;
	[SerializeField] GameObject _rangeGO;

	public override void ShowPreview()
	{
		base.ShowPreview();
		ToggleRange(true);
	}

	public override void ShowTower()
	{
		base.ShowTower();
		ToggleRange(false);
	}

	protected override void ToggleDamageDealer(bool enable)
	{
		base.ToggleDamageDealer(enable);
		if(_beamHolderGO != null)
		{
			_beamHolderGO.SetActive(enable);
		}
	}

	public override void EnableFire()
	{
		// This skips base.EnableFire but still reaches ToggleDamageDealer, which this class
		// extends to include the beam holder.
		ToggleDamageDealer(true);
	}

	public override void DisableFire()
	{
		ToggleDamageDealer(false);
	}

	void ToggleRange(bool enable)
	{
		if(_rangeGO != null)
		{
			_rangeGO.SetActive(enable);
		}
	}

	public override void SetRange(float range)
	{
		// Range is applied only when both the aim collider and the indicator are assigned. The
		// indicator uses the diameter, range * 2.
		if(_aimCollider == null || _rangeGO == null)
		{
			return;
		}
		_aimCollider.radius = range;
		_rangeGO.transform.localScale = Vector3.one * range * 2;
	}
}
