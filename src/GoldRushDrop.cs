/*
 * Runs the chest reward drop. The most recently awakened instance is kept in a static field so
 * that OpenGoldRushChest and DestroyChest can reach it without a reference. Drop plays the opening
 * animation and grants the item at once. Timed Invoke calls then reveal the prize two seconds
 * later and remove the chest after five.
 */
using UnityEngine;
using UnityEngine.Events;

public class GoldRushDrop : EnemyDrop
{
	static GoldRushDrop _instance;

	[SerializeField] Animation _chestOpenAnim;
	[SerializeField] GameObject _prizeHolderGO;
	[SerializeField] GameObject _coinGO;

	public static event UnityAction<int> coinDroppedEvent;

	protected override void Awake () 
	{
		_instance = this;

		base.Awake();
	}

	protected override void OnEnable ()
	{
		TogglePrizeHolder(false);
	}
	
	public static void OpenGoldRushChest () 
	{
		if (_instance != null)
		{
			_instance.Drop();
		}
	}
	
	public static void DestroyChest () 
	{
		if (_instance != null)
		{
			_instance.DestroySelf();
		}
	}

	public override void Drop()
	{
		_chestOpenAnim.Play();
		_coinGO.SetActive(false);
		_dropItem.Obtain();
		
		Invoke("ShowPrizeHolder", 2);
		Invoke("DestroySelf", 5);
	}

	void ShowPrizeHolder () 
	{
		TogglePrizeHolder();

		// Only coin items show the coin and report their amount to listeners.
		if (_dropItem.itemType == ItemType.Coin)
		{
			_coinGO.SetActive(true);
			if (coinDroppedEvent != null) coinDroppedEvent(_dropItem.amount);
		}
	}

	void TogglePrizeHolder (bool doShow = true) {
		_prizeHolderGO.SetActive(doShow);
	}
}
