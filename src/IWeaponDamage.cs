/*
 * Accepts a damage value whose type T each weapon chooses.
 */
using UnityEngine;

public interface IWeaponDamage<T>
{
	void SetDamage(T damage);
}
