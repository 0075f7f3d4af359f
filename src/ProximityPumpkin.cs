/*
 * After growing, this pumpkin waits for a target lock instead of exploding on its own. Each growth
 * and each reset moves the aimer back to its local origin with no rotation.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProximityPumpkin : GrowingPumpkin
{
	[SerializeField]
	EnemyAimer _aimer;

	Transform _aimerTF;
	Collider _aimerCollider;

	protected override void Awake()
	{
		base.Awake();
		if(_aimer != null)
		{
			_aimerTF = _aimer.transform;
			_aimerCollider = _aimerTF.GetComponent<Collider>();
		}
	}

	public override void OnAnimEnd()
	{
		// When growth ends, SeekTarget clears isGrowing so that the next target lock triggers the
		// explosion. When the explosion ends, the pumpkin grows again.
		if(!isGrowing)
		{
			Grow();
		}
		else
		{
			SeekTarget();
		}
	}

	public void OnTargetLock(Transform dump)
	{
		// Locks that arrive during growth are ignored.
		if(!isGrowing)
		{
			Explode();
		}
	}

	public override void Grow()
	{
		base.Grow();
		ResetAimer();
	}

	void SeekTarget()
	{
		isGrowing = false;
	}

	public override void Reset()
	{
		base.Reset();
		ResetAimer();
	}

	void ResetAimer()
	{
		if(_aimerTF != null)
		{
			_aimerTF.localPosition = Vector3.zero;
			_aimerTF.localRotation = Quaternion.identity;
		}
	}

	void ToggleAimer(bool isEnabled)
{
		if(_aimer != null)
		{
			_aimer.enabled = isEnabled;
			_aimerCollider.enabled = isEnabled;
		}
	}
}
