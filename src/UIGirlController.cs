/*
 * Maps game events to the girl's animations. Opening card slots plays Work, a finished tower or
 * finished consumable plays Idle, consumable activation plays Spell, and a despawned tower plays
 * Sad. The game result picks Idle on victory and Sad otherwise. Handlers are subscribed in Start
 * and removed in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(UIGirl))]
public class UIGirlController : MonoBehaviour
{
	private UIGirl girl;
	private bool _hasStart;
	//----------------    MONOBEHAVIOR FUNCTION ----------------	
	void Awake()
	{
		_hasStart = false;
	}


	void Start()
	{
		_hasStart = true;
		girl = GetComponent<UIGirl>();
		UIClickDetection.cardSlotsToggleEvent += DoWork;
		TowerConstructor.towerCompletedEvent += DoTowerBuilt;
		ConsumableManager.consumableActivatedEvent += girl.DoSpell;
		ConsumableManager.consumableCompletedEvent += girl.DoIdle;
		EndingManager.uiToggledEvent += DoEndGame;
		Tower.towerDespawnedEvent += DoTowerDespawn;
	}


	void OnDestroy()
	{
		// If Start never ran, nothing was subscribed and girl is still null. Building the
		// girl.DoSpell delegate on a null target would throw.
		if(_hasStart == false) return;
		UIClickDetection.cardSlotsToggleEvent -= DoWork;
		TowerConstructor.towerCompletedEvent -= DoTowerBuilt;
		ConsumableManager.consumableActivatedEvent -= girl.DoSpell;
		ConsumableManager.consumableCompletedEvent -= girl.DoIdle;
		EndingManager.uiToggledEvent -= DoEndGame;
		Tower.towerDespawnedEvent -= DoTowerDespawn;
	}


	void DoTowerDespawn(Tower dump)
	{
		girl.DoSad();
	}


	void DoTowerBuilt(Tower dump)
	{
		girl.DoIdle();
	}
		

	void DoWork(bool isOn, CardData.PlacementType dump)
	{
		if(isOn)
			girl.DoWork();
		else
			girl.DoIdle();
	}


	void DoEndGame(GameResult result)
	{
		if(result.isVictory)
			girl.DoIdle();
		else
			girl.DoSad();
	}
}
