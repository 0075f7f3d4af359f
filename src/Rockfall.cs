/*
 * Adds toggling of a required rocket maker to the base fire toggling. The context menu entries
 * allow toggling from the editor.
 */
using UnityEngine;

[RequireComponent(typeof(RocketMaker))]
public class Rockfall : Weapon
{
	RocketMaker _rocketMaker;

	void Awake()
	{
		_rocketMaker = GetComponent<RocketMaker>();
	}

	[ContextMenu("Enable Fire")]
	public override void EnableFire()
	{
		base.EnableFire();
		ToggleRocketMaker(true);
	}

	[ContextMenu("Disable Fire")]
	public override void DisableFire()
	{
		base.DisableFire();
		ToggleRocketMaker(false);
	}

	void ToggleRocketMaker(bool isEnabled)
	{
		// There is no null check here; this relies on RequireComponent having added the rocket
		// maker.
		_rocketMaker.enabled = isEnabled;
	}
}
