/*
 * Pulses a Bullet's collider while the object is enabled: a coroutine turns it on for _interval
 * seconds, then off for the same time, which is 0.5 s each with the default. Contacts can only
 * happen during the on half of each cycle. The loop starts in OnEnable and stops in OnDisable.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Collider))]
public class DamageOverTime : Bullet {

	private Collider _myCollider;
	[SerializeField] private float _interval = .5f;

	private IEnumerator _toggleEnumerator;

	void Awake()
	{
		_myCollider = GetComponent<Collider>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (_myCollider == null)
		{
			return;
		}
		if (_toggleEnumerator != null)
		{
			StopCoroutine(_toggleEnumerator);
		}
		_toggleEnumerator = ToggleColliderCoroutine(_interval);
		StartCoroutine(_toggleEnumerator);

	}

	IEnumerator ToggleColliderCoroutine(float interval)
	{
		while (true)
		{
			_myCollider.enabled = true;
			yield return new WaitForSeconds(interval);

			_myCollider.enabled = false;
			yield return new WaitForSeconds(interval);
		}
	}

	protected new void OnDisable()
	{
		
		if (_toggleEnumerator != null)
		{
			StopCoroutine(_toggleEnumerator);
			_toggleEnumerator = null;
		}
	}
}
