/*
 * Applies a fixed local rotation to a target, then refreshes the weapon's preview so it reflects
 * the new rotation.
 */
using UnityEngine;

public class ClickToRotate : MonoBehaviour 
{
	[SerializeField]
	private Weapon _weapon;

	[SerializeField]
	private Transform _target;
	
	[SerializeField]
	private Vector3 _targetEulerAngles;

	public void Trigger()
	{
		_target.localEulerAngles = _targetEulerAngles;
		_weapon.ShowPreview();
	}
	
}
