/*
 * Adds one gold per tick, at a per-second rate set through SetRange.
 */
using UnityEngine;

public class GoldMaker : Weapon {
	float _nextUpdateTime;

	[SerializeField]
	float _coinPopRate = 1f;

	public override void SetRange(float range)
	{
		_coinPopRate = range;
	}

	void FixedUpdate()
	{
		if (Time.time > _nextUpdateTime) {
			// With rate 2, the next coin is scheduled 0.5 s later.
			_nextUpdateTime = Time.time + 1f/_coinPopRate;
			BuildingGoldManager.AddGold(1);
		}
	}
}
