/*
 * A pumpkin that alternates grow and explode animations. Each animation-end event switches to the
 * other, and every enable starts with growth. The animation is stopped when this pumpkin's own
 * tower is despawned.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Tower))]
public class GrowingPumpkin : FireToggleWeapon
{
	[SerializeField]
	Animation _myAnim;

	protected Tower _myTower;

	protected bool isGrowing = false;

	protected virtual void Awake()
	{
		_myTower = GetComponent<Tower>();
	}

	protected override void OnEnable()
	{
		// The handler is added on enable and removed on disable, so despawn events are only heard
		// while the pumpkin is active.
		Tower.towerDespawnedEvent += OnTowerDespawned;
		base.OnEnable();
		Grow();
		// Rewind after Grow restarts the grow clip from its first frame.
		_myAnim.Rewind();
	}

	protected override void OnDisable()
	{
		Tower.towerDespawnedEvent -= OnTowerDespawned;
		base.OnDisable();
	}

	void OnTowerDespawned(Tower despawningTower)
	{
		if(_myTower == despawningTower)
		{
			_myAnim.Stop ();
		}
	}

	public virtual void OnAnimEnd()
	{
		// isGrowing records which clip just ended: after growing it explodes, and after exploding
		// it grows again.
		if(isGrowing)
		{
			Explode();
		}
		else
		{
			Grow();
		}
	}

	public virtual void Explode()
	{
		isGrowing = false;
		PlayAnim("Explode");
	}

	public virtual void Grow()
	{
		isGrowing = true;
		PlayAnim("GrowFromNothing");
	}

	void PlayAnim(string animName)
	{
		if(_myAnim != null)
		{
			_myAnim.Play(animName);
		}
	}
}
