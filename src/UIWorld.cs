/*
 * World-selection panel driven by WorldManager events. uiToggleEvent shows or hides it and toggles
 * the main menu the opposite way. worldChangedEvent refreshes the page for the world shown. A
 * refresh sets the name, description, navigation and go/buy buttons, price, required resources and
 * card rewards. For Hometown, the refresh stops before the buy, resource and reward parts. Reward
 * and requirement slots are created under their grids when needed, reused, and hidden when
 * surplus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CalriRio;

public class UIWorld : UIBase
{
	const int LOCKED_HEIGHT = 948;
	const int UNLOCKED_HEIGHT = 609;
	[SerializeField]
	private UILabel _worldNameLabel;

	[SerializeField]
	private UILabel _worldDescriptionLabel;

	[SerializeField]
	private GameObject _worldInfoGO;

	[SerializeField]
	private GameObject _prevButtonGO;

	[SerializeField]
	private GameObject _nextButtonGO;

	[SerializeField]
	private UIGrid _rewardGrid;

	[SerializeField]
	private GameObject _cardPrefabGO;

	[SerializeField]
	private GameObject _resourceRequiredGO;

	[SerializeField]
	private UIGrid _resourceRequiredGrid;

	[SerializeField]
	private GameObject _resourcePrefabGO;

	[SerializeField]
	private GameObject _buyButtonGO;

	[SerializeField]
	private GameObject _goButtonGO;

	[SerializeField]
	private UILabel _priceLabel;

	[SerializeField]
	private UILabel _goLabel;

	/// <summary>
	/// Captured when the panel opens; it decides whether the go button reads Stay or Go!.
	/// </summary>
	private WorldType _prevWorldType;
	private List<UICardSlot> _cardSlotList = new List<UICardSlot>();
	
	private List<UISmallResourceRequirementSlot> _requirementSlotList =
		new List<UISmallResourceRequirementSlot>();
	
	private static UIWorld _instance;
    /// <summary>
    /// Falls back to a scene search when no instance is cached.
    /// </summary>
    public static UIWorld instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIWorld>();    
            }
            return _instance;
        }
    }

	void Awake()
	{
		WorldManager.uiToggleEvent += Toggle;
		WorldManager.worldChangedEvent += UpdatePage;
		
	}

	void OnDestroy()
	{
		WorldManager.uiToggleEvent -= Toggle;
		WorldManager.worldChangedEvent -= UpdatePage;
	}

	protected override void Toggle(bool doShow)
	{
		base.Toggle(doShow);
		
		UIMainMenu.DoToggle(!doShow);
		if (doShow)
		{
			_prevWorldType = WorldManager.currentWorldType;
			_goLabel.text = LocalizeUtils.Localize(TermCategory.Button, "Stay");
		}
	}

	void UpdatePage(WorldItem worldItem)
	{
		// Worlds that are null, have no data or are not in the shop leave the page unchanged.
		if (worldItem == null || worldItem.worldData == null || !worldItem.worldData.isInShop) return;

		_worldNameLabel.text = LocalizeUtils.Localize(TermCategory.World, worldItem.worldData.name);
		_worldDescriptionLabel.text = LocalizeUtils.Localize(TermCategory.World, worldItem.worldData.description);

		_prevButtonGO.SetActive(WorldManager.worldIndex > 0);
		_nextButtonGO.SetActive(!WorldManager.isLastWorld);

		bool isHometown = worldItem.worldType == WorldType.Hometown;
		ToggleWorldInfo(!isHometown);
		
		bool isUnlocked = WorldManager.isWorldUnlocked;
		// The go button is shown only for unlocked worlds.
		ToggleGoButton(isUnlocked);

		if (isUnlocked)
		{
			_goLabel.text = LocalizeUtils.Localize(TermCategory.Button,
				_prevWorldType == worldItem.worldType ? "Stay" : "Go!");
		}

		// For Hometown, the buy button, requirements and rewards keep whatever state the previous
		// page left.
		if (isHometown) return;

		_buyButtonGO.SetActive(!isUnlocked);
		_resourceRequiredGO.SetActive(!isUnlocked);
		if (!isUnlocked)
		{
			// The cost's float amount is shown with default number formatting.
			_priceLabel.text = worldItem.worldData.cost.floatAmount.ToString();
			SetResourceRequirements(worldItem.worldData);
		}		
		
		SetReward(worldItem.worldData);
	}

	public void ShowGoButton()
	{
		// Ignored unless the game is in the world-selection state.
		if (!StateManager.Compare(State.WorldSelection)) return;
			
		ToggleGoButton(true);
	}

	private void ToggleGoButton(bool isShown)
	{
		_goButtonGO.SetActive(isShown);
	}

	private void ToggleWorldInfo(bool isShown = true)
	{
		_worldInfoGO.SetActive(isShown);
	}

	private void SetReward(WorldData data)
	{
		var rewards = data.rewardList;
		// An empty reward list returns early, so previously shown reward slots stay as they were.
		if (rewards == null || rewards.Count <= 0) return;

		int count = rewards.Count;
		// With 3 rewards and 1 existing slot, 2 slots are created. With 1 reward and 3 slots, none
		// are created and the extra two are hidden below.
		int rewardSlotCount = count - _cardSlotList.Count;
		for (int i=0; i < rewardSlotCount; i++)
		{
			GenerateRewardSlot();
		}

		for (int i=0; i < _cardSlotList.Count; i++)
		{
			var slot = _cardSlotList[i];
			if (i < count)
			{
				var reward = rewards[i];
				// Only card rewards initialise a slot; slots for other reward items are hidden.
				if (reward.rewardItem is CardItem)
				{
					var cardItem = (CardItem)reward.rewardItem;
					var cardData = cardItem.cardData;
					slot.InitSlot(cardItem);	
				}
			}
			// A slot is visible only if its reward exists and is a card.
			slot.Toggle(i < count && rewards[i].rewardItem is CardItem);
		}
		// The grid lays out again because slots were added or toggled.
		_rewardGrid.repositionNow = true;
	}

	private void GenerateRewardSlot()
	{
		var go = NGUITools.AddChild(_rewardGrid.gameObject, _cardPrefabGO);
		var script = go.GetComponent<UICardSlot>();
		_cardSlotList.Add(script);
	}

	private void SetResourceRequirements(WorldData data)
	{
		var resourceRequirements = data.resourceRequiredList;
		if (resourceRequirements == null || resourceRequirements.Count <= 0) return;
		
		int count = resourceRequirements.Count;
		// Works like SetReward: slots are created only when there are more requirements than
		// slots.
		int resourceSlotCount = count - _requirementSlotList.Count;
		for (int i=0; i < resourceSlotCount; i++)
		{
			GenerateResourceSlot();
		}

		for (int i=0; i < _requirementSlotList.Count; i++)
		{
			var slot = _requirementSlotList[i];
			if (i < count)
			{
				var resourceRequirement = resourceRequirements[i];
				var resourceItem = ResourceManager.GetResourceItem(resourceRequirement.resourceType);
				if (resourceItem != null)
				{
					slot.InitRequiringSlot(
						resourceItem, resourceRequirement.amount);
				}
			}
			
			// Slots beyond the requirement count are hidden.
			slot.Toggle(i < count);
		}
		_resourceRequiredGrid.repositionNow = true;
	}

	private void GenerateResourceSlot()
	{
		var go = NGUITools.AddChild(_resourceRequiredGrid.gameObject, _resourcePrefabGO);
		var script = go.GetComponent<UISmallResourceRequirementSlot>();
		_requirementSlotList.Add(script);
	}

	public void OnPrevWorldClick()
	{
		WorldManager.GoPrevWorld();
	}

	public void OnNextWorldClick()
	{
		WorldManager.GoNextWorld();
	}

	public void OnBuyWorldClick()
	{
		WorldManager.PurchaseSelectedWorld();
	}

	public void OnSelectWorldClick()
	{
		// Selecting a world closes the panel through WorldManager instead of toggling it directly.
		WorldManager.ToggleUI(false);
	}
}
