/*
 * Fire trap on a Bullet object that repeats a cycle. It waits, lights the fire, damages every
 * enemy inside its trigger at fixed steps, then goes dark and restarts. Trigger callbacks keep the
 * enemy list, and each particle toggle empties it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Bullet))]
public class FireTrap : MonoBehaviour {
	[SerializeField] private float _triggerTrapInterval = 4f;
	[SerializeField] private float _triggerTrapLength = 2f;
	[SerializeField] private float _triggerTrapDamageRate = 2f;

	[SerializeField] private ParticleSystem _fireParticleSys;

	private Bullet _bullet;

	private IEnumerator _dealDamageCoroutine;
	private List<Enemy> _enemies = new List<Enemy>();

	private void Awake() {
		_enemies.Clear();
		_bullet = GetComponent<Bullet>();
	}

	private void OnEnable () {
		Init();
	}

	private void Init() {
		ToggleTrapParticleSystem(false);
		_dealDamageCoroutine = DealDamageCoroutine();
		StartCoroutine(_dealDamageCoroutine);
	}

	private IEnumerator DealDamageCoroutine() {
		yield return new WaitForSeconds(_triggerTrapInterval);

		ToggleTrapParticleSystem();
		// Let OnTriggerStay refill the list before the first hit.
		yield return new WaitForFixedUpdate();

		// With length 2 and rate 2 the interval is 1. Ticks fall at 0, 1 and 2 because the check
		// uses <=, so there are three hits.
		float damageInterval = _triggerTrapLength / _triggerTrapDamageRate;
		float nextDamageTime = 0;
		while (nextDamageTime <= _triggerTrapLength){
			foreach (Enemy enemy in _enemies) { 
				enemy.DealtDamage(_bullet.damage, _bullet.attackType);
			}
			yield return new WaitForSeconds(damageInterval);

			nextDamageTime += damageInterval;
		}
		ToggleTrapParticleSystem(false);
		
		// Starts a fresh cycle, which clears the list and waits the full interval again.
		Init();
	}

	private void ToggleTrapParticleSystem(bool enable=true) {
		if (enable) {
			_fireParticleSys.Play();
		} else {
			_fireParticleSys.Stop();
		}
		_enemies.Clear();
	}

	void OnTriggerStay(Collider otherCollider) {
		Enemy enemy = otherCollider.GetComponent<Enemy>();
		if (enemy == null) return;
		// OnTriggerStay fires every physics step, so duplicates are skipped.
		if (_enemies.Contains(enemy)) return;
		_enemies.Add(enemy);
	}

	void OnTriggerExit(Collider otherCollider) {
		Enemy enemy = otherCollider.GetComponent<Enemy>();
		if (enemy == null) return;
		if (_enemies.Contains(enemy) == false) return;
		_enemies.Remove(enemy);
	}
}
