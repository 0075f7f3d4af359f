/*
 * A physics projectile that, while enabled, polls its rigidbody and explodes once it comes to
 * rest. Each explosion is delayed by two frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Boulder : Bullet
{
	Rigidbody _rigidBody;

	[SerializeField]
	bool _explodeOnStop = true;

	void Awake()
	{
		_rigidBody = GetComponent<Rigidbody>();
		_rigidBody.SetDensity(10f);
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		// Hit points are set equal to damage on every enable.
		_hp = damage;
		if(_explodeOnStop)
		{
			// The first check comes 0.5 s after enabling, then every 0.1 s until OnDisable cancels
			// it. A boulder that is at rest when enabled therefore lasts at least 0.5 s.
			InvokeRepeating("CheckStopped", 0.5f, 0.1f);
		}
	}

	protected virtual void OnDisable()
	{
		CancelInvoke();
	}

	protected virtual void CheckStopped()
	{
		// Speed must be exactly zero, so a boulder that is still creeping does not explode.
		if(_rigidBody.velocity.magnitude == 0)
		{
			Explode();
		}
	}

	protected override void Explode()
	{
		StartCoroutine(ExplodeCoroutine());
	}

	protected IEnumerator ExplodeCoroutine()
	{
		yield return null;
		yield return null;
		base.Explode();
	}
}
