/*
 * Singleton message dialog that receives messages from MessageManager.shownEvent and renders one
 * of four panels chosen by message format. Show stores the message's callbacks, pushes any message
 * already shown onto a history list, fills the matching panel, and Toggle then raises the mask and
 * enables that panel one frame later. Hiding clears the current message and calls Show on the
 * newest message in history, so dialogs stack. The mask only drops when the history is empty.
 * Button handlers hide first, then run the callback they captured.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CalriRio;

public class UIMessage : UIBase
{
	private static UIMessage _instance;

	private UnityEngine.Events.UnityAction _confirmAction;
	private UnityEngine.Events.UnityAction _cancelledAction;
	private UnityEngine.Events.UnityAction _extraAction;

	[SerializeField]
	private GameObject _maskGO;

	/// <summary>
	/// History of messages displaced by newer ones; the last entry is the one brought back on hide.
	/// </summary>
	private List<Message> _previousMessages = new List<Message>();

	private Message _currentMessage;

	/// <summary>
	/// MessageManager checks this to decide whether to defer a message until an instance exists.
	/// </summary>
	public static bool instanceExists
	{
		get { return _instance != null; }
	}

	public static bool isInstanceShown
	{
		get { return instanceExists && _instance.isShown; }
	}

	/* NORMAL */
	[SerializeField]
	private GameObject _normalPanelGO;
	[SerializeField]
	private UILabel _normalTitleLabel;
	[SerializeField]
	private UILabel _normalContentLabel;
	[SerializeField]
	private UILabel _normalConfirmButtonLabel;

	const int MAX_QUICKSHOP_SLOT = 3;

	/* QUICK SHOP */
	[SerializeField]
	private GameObject _quickShopPanelGO;
	[SerializeField]
	private UILabel _quickShopTitleLabel;
	[SerializeField]
	private GameObject _quickShopSlotPrefab;
	[SerializeField]
	private UIGrid _quickShopGrid;
	private List<UIQuickShopSlot> _quickShopSlots = new List<UIQuickShopSlot>();

	/* CONFIRM PURCHASE */
	[SerializeField]
	private GameObject _confirmPurchasePanelGO;
	[SerializeField]
	private GameObject _confirmPurchaseButtonGO;
	[SerializeField]
	private GameObject _confirmPurchaseOptionButtonGO;
	[SerializeField]
	private UILabel _confirmPurchaseTitleLabel;
	[SerializeField]
	private UILabel _confirmPurchaseDescriptionLabel;
	[SerializeField]
	private UILabel _confirmPurchaseOptionTextLabel;
	[SerializeField]
	private UICostLabel _confirmPurchaseCostLabel;

	/* REWARD */
	[SerializeField]
	private GameObject _rewardPanelGO;
	[SerializeField]
	private UILabel _rewardTitleLabel;
	[SerializeField]
	private UILabel _rewardContentLabel;
	[SerializeField]
	private UIGrid _rewardGrid;
	[SerializeField]
	private UICardSlot _rewardCardSlot;
	[SerializeField]
	private UILabel _rewardCoinLabel;
	[SerializeField]
	private UILabel _rewardGemLabel;

	/// <summary>
	/// Null whenever nothing is shown, since hiding clears it.
	/// </summary>
	public static CalriRio.Message currentMessage
	{
		get { return _instance._currentMessage; }
	}

	private void Awake()
	{
		_instance = this;

		// assign listeners
		MessageManager.shownEvent += Show;
		MessageManager.cancelLastMessageEvent += RemoveLastMessage;
	}

	private void OnDestroy()
	{
		// remove listeners
		MessageManager.shownEvent -= Show;
		MessageManager.cancelLastMessageEvent -= RemoveLastMessage;
	}

	private void Show (Message message)
	{
		// stack actions
		_confirmAction = message.confirmCallback;
		_cancelledAction = message.cancelCallback;
		_extraAction = message.extraCallback;

		if (_currentMessage != null)
		{
			// The contains check keeps a message that returns from history from being listed
			// twice.
			if (!_previousMessages.Contains(_currentMessage))
			{
				_previousMessages.Add(_currentMessage);
			}
		}

		// change right away
		_currentMessage = message;
		// Formats not listed fill no panel here; Toggle falls back to the normal panel for them.
		switch (message.format)
		{
			case MessageFormat.Confirm:
				ShowConfirm();
				break;
			case MessageFormat.QuickShop:
				ShowQuickShop();
				break;
			case MessageFormat.ConfirmPurchase:
				ShowConfirmPurchase();
				break;
			case MessageFormat.Reward:
				ShowReward();
				break;
		}
		Toggle(true);
	}

	private void ShowConfirm()
	{
		_normalTitleLabel.text = _currentMessage.title;
		_normalContentLabel.text = _currentMessage.content;
		// no confirmButtonText provided, always defaults to "OK"
		if (string.IsNullOrEmpty(_currentMessage.confirmButtonText))
		{
			_normalConfirmButtonLabel.text = LocalizeUtils.Localize(TermCategory.Button, "OK");
		}
		else
		{
			_normalConfirmButtonLabel.text = LocalizeUtils.Localize(TermCategory.Button, _currentMessage.confirmButtonText);
		}
	}

	/// <summary>
	/// With a cost, it builds the offer list from the shop database; it then fills up to
	/// MAX_QUICKSHOP_SLOT slots.
	/// </summary>
	private void ShowQuickShop()
	{
		// if specific cost, we need a reference to prepare other shops
		if (_currentMessage.cost != null)
		{
			// now we must prepare for shop datas to sort individually
			_currentMessage.buyingShopDatas = new List<ShopData>();

			CurrencyItem cost = _currentMessage.cost;

			// special case for featured coin
			// need need to create a pseudo ShopData
			if (cost.itemType == ItemType.Coin)
			{
				ShopData featuredShopData = new ShopData();

				// Example: cost 1000 coins with 300 owned gives coinNeeded 700 and gemCost
				// ceil(700/125) = ceil(5.6) = 6 gems.
				int coinNeeded = Mathf.CeilToInt(cost.amount - CurrencyManager.coinCount);
				int gemCost = Mathf.CeilToInt(coinNeeded / 125f);
				CurrencyItem costItem = new CurrencyItem(ItemType.Gem, gemCost);
				CurrencyItem itemToBuy = new CurrencyItem(ItemType.Coin, coinNeeded);
				// The pseudo entry is built from the gem cost and the missing coin amount, and is
				// placed first in the list.
				featuredShopData.FeedData("Coin", cost.itemType, costItem, (int)itemToBuy.itemType, itemToBuy.amount);

				// form this so we can sneak in FEATURED at top (in case it's the only available option)
				List<ShopData> shops = new List<ShopData>();
				shops.Add(featuredShopData);
				shops.AddRange(ShopDatabase.GetDatasByItemType(ItemType.Coin));

				// Rewarded-video offers are skipped while no ad is available; an offer is kept
				// only if its amount plus the current balance covers the cost.
				foreach (ShopData shopData in shops)
				{
					// don't show if not enough coins and not available to offer(stock 0)
					if (shopData.cost.itemType == ItemType.RewardedVideo && !AdsManager.isRewardedVideoAvailable)
					{
						continue;
					}

					if (shopData.amount + CurrencyManager.coinCount >= cost.amount)
					{
						_currentMessage.buyingShopDatas.Add(shopData);
					}
				}

				// only have insufficient options, create a safe buffer for now
				if (_currentMessage.buyingShopDatas == null || _currentMessage.buyingShopDatas.Count <= 0)
				{
					// When no offer passes, every coin offer, including the featured one, is
					// listed anyway.
					_currentMessage.buyingShopDatas = new List<ShopData>();
					_currentMessage.buyingShopDatas.AddRange(shops);
				}
			}

			// very simple case for gem
			else if (cost.itemType == ItemType.Gem)
			{
				// Gems get the same filter against gemCount, but no pseudo entry.
				List<ShopData> shops = ShopDatabase.GetDatasByItemType(ItemType.Gem);
				
				foreach (ShopData shopData in shops)
				{
					// don't show if not enough coins and not available to offer(stock 0)
					if (shopData.cost.itemType == ItemType.RewardedVideo && !AdsManager.isRewardedVideoAvailable)
					{
						continue;
					}

					if (shopData.amount + CurrencyManager.gemCount >= cost.amount)
					{
						_currentMessage.buyingShopDatas.Add(shopData);
					}
				}

				// only have insufficient options, create a safe buffer for now
				if (_currentMessage.buyingShopDatas == null || _currentMessage.buyingShopDatas.Count <= 0)
				{
					_currentMessage.buyingShopDatas = new List<ShopData>();
					_currentMessage.buyingShopDatas.AddRange(shops);
				}
			}

			// Without a cost, buyingItemType and buyingShopDatas come from the message as given.
			_currentMessage.buyingItemType = cost.itemType;
		}

		// not specifying shop, null somehow
		if (_currentMessage.buyingItemType == ItemType.None)
		{
			return;
		}

		// normal lookup for shops
		if (string.IsNullOrEmpty(_currentMessage.title))
		{
			// The default title names the cost's localized type, or the localized buying item type
			// when there is no cost.
			_quickShopTitleLabel.text = LocalizeUtils.LocalizeFormat(
				TermCategory.Shop, "Not Enough {0}!", _currentMessage.cost != null ? _currentMessage.cost.typeLocalizedString :
				LocalizeUtils.Localize(TermCategory.Shop, _currentMessage.buyingItemType));
		}
		else
		{
			_quickShopTitleLabel.text = _currentMessage.title;
		}

		List<ShopItem> shopItems = new List<ShopItem>();
		// buyingShopDatas must be non-null here when the message carries no cost.
		foreach (ShopData shopData in _currentMessage.buyingShopDatas)
		{
			shopItems.Add(new ShopItem(shopData));
		}

		if (shopItems == null || shopItems.Count <= 0)
		{
			return;
		}

		// adjust the number of quickshop slots needed
		int shopCount = shopItems.Count;
		// Slots are reused by index and created only when missing: five items with one slot reuse
		// slot 0, create slots 1 and 2, and leave items 3 and 4 unshown.
		for (int i = 0; i < MAX_QUICKSHOP_SLOT; i++)
		{
			if (i >= shopCount)
			{
				continue;
			}

			UIQuickShopSlot slot = null;
			// use an existing one without the extra burden to instantiate a new slot
			if (i < _quickShopSlots.Count)
			{
				slot = _quickShopSlots[i];
			}
			// add if not enough
			else
			{
				slot = GenerateNewQuickShopSlot();
			}

			if (slot == null)
			{
				continue;
			}

			slot.name = "QuickShopSlot" + i;
			slot.InitSlot(shopItems[i]);
			slot.Toggle(true);
		}

		// ensure taken down the remaining slots
		for (int i = shopCount; i < _quickShopSlots.Count; i++)
		{
			_quickShopSlots[i].Toggle(false);
		}

		// reposition the shop grid
		ResetQuickShopGrid();
	}

	private UIQuickShopSlot GenerateNewQuickShopSlot()
	{
		// Instantiates the prefab under the grid; only clones that carry UIQuickShopSlot are
		// tracked.
		GameObject clone = NGUITools.AddChild(_quickShopGrid.gameObject, _quickShopSlotPrefab);
		UIQuickShopSlot slot = clone.GetComponent<UIQuickShopSlot>();
		if (slot != null)
		{
			_quickShopSlots.Add(slot);
		}
		return slot;
	}

	private void ResetQuickShopGrid()
	{
		if (_quickShopGrid != null)
		{
			_quickShopGrid.Reposition();
		}
	}

	private void ShowConfirmPurchase()
	{
		_confirmPurchaseTitleLabel.text = _currentMessage.title;
		_confirmPurchaseDescriptionLabel.text = _currentMessage.content;

		bool isOptionAvailable = string.IsNullOrEmpty(_currentMessage.extraButtonText) == false;
		Vector3 position = _confirmPurchaseButtonGO.transform.localPosition;
		// The confirm button moves right by 110 when the extra option button appears beside it;
		// otherwise it is centred.
		position.x = isOptionAvailable ? 110 : 0;
		_confirmPurchaseButtonGO.transform.localPosition = position;

		// This format needs shopData; a null cost counts as free and hides the cost label.
		CurrencyItem cost = _currentMessage.shopData.cost;
		if (cost != null)
		{
			_confirmPurchaseCostLabel.gameObject.SetActive(true);
			_confirmPurchaseCostLabel.Set(cost);
		}
		else
		{
			// if free, show nothing
			_confirmPurchaseCostLabel.gameObject.SetActive(false);
		}

		_confirmPurchaseOptionButtonGO.SetActive(isOptionAvailable);
		_confirmPurchaseOptionTextLabel.text = _currentMessage.extraButtonText;
	}

	private void ShowReward()
	{
		if (string.IsNullOrEmpty(_currentMessage.title))
		{
			_rewardTitleLabel.text = LocalizeUtils.Localize(TermCategory.Ending, "Awesome!");
		}
		else
		{
			_rewardTitleLabel.text = _currentMessage.title;
		}

		if (string.IsNullOrEmpty(_currentMessage.content))
		{
			_rewardContentLabel.text = LocalizeUtils.Localize(TermCategory.Shop, "Received:");
		}
		else
		{
			_rewardContentLabel.text = _currentMessage.content;
		}

		// All three reward groups start hidden, and only those matching an item are enabled again;
		// a later item of the same type overwrites an earlier one.
		_rewardCardSlot.transform.parent.gameObject.SetActive(false);
		_rewardCoinLabel.transform.parent.gameObject.SetActive(false);
		_rewardGemLabel.transform.parent.gameObject.SetActive(false);

		// show rewarded items
		if (_currentMessage.rewardBaseItems != null && _currentMessage.rewardBaseItems.Count > 0)
		{
			// heighten content layout
			_rewardContentLabel.transform.localPosition = Vector3.up * 78f;

			foreach (BaseItem item in _currentMessage.rewardBaseItems)
			{
				switch (item.itemType)
				{
					case ItemType.Card:
						_rewardCardSlot.transform.parent.gameObject.SetActive(true);
						_rewardCardSlot.InitSlot(item);
						_rewardCardSlot.ShowAvailable();
						break;

					case ItemType.Coin:
						_rewardCoinLabel.transform.parent.gameObject.SetActive(true);
						_rewardCoinLabel.text = item.amount.ToString();
						break;

					case ItemType.Gem:
						_rewardGemLabel.transform.parent.gameObject.SetActive(true);
						_rewardGemLabel.text = item.amount.ToString();
						break;
				}
			}
			// Asks the grid to lay out its visible groups on its next update.
			_rewardGrid.repositionNow = true;
		}
		// show nothing
		else
		{
			// lower content layout
			_rewardContentLabel.transform.localPosition = Vector3.up * 12f;
		}

		// Plays the cheer sound for every reward message, whether or not it lists items.
		SoundManager.PlaySFX("AUDIENCE_CHEERS");
	}

	protected override void Toggle(bool doShow)
	{
		base.Toggle(doShow);
		
		// Every panel is switched off on each toggle, so only the one picked for the current
		// format comes back.
		_quickShopPanelGO.SetActive(false);
		_confirmPurchasePanelGO.SetActive(false);
		_normalPanelGO.SetActive(false);
		_rewardPanelGO.SetActive(false);

		// show
		if (doShow)
		{
			ToggleMask(true);
			switch (_currentMessage.format)
			{
				case MessageFormat.QuickShop:
					// The panel appears one frame after the mask.
					StartCoroutine(WaitAndTogglePanelCoroutine(_quickShopPanelGO));
					break;
					
				case MessageFormat.ConfirmPurchase:
					StartCoroutine(WaitAndTogglePanelCoroutine(_confirmPurchasePanelGO));
					break;
				
				case MessageFormat.Reward:
					StartCoroutine(WaitAndTogglePanelCoroutine(_rewardPanelGO));
					break;

				default:
					StartCoroutine(WaitAndTogglePanelCoroutine(_normalPanelGO));
					break;
			}
		}

		// hid
		else
		{
			// Clearing this first keeps the closing message out of history if the restored message
			// passes through Show again.
			_currentMessage = null;

			int previousCount = _previousMessages.Count;
			if (previousCount > 0)
			{
				// The newest history entry is removed before it is shown again, so it is not
				// restored twice.
				Message previousMessage = _previousMessages[previousCount - 1];
				_previousMessages.RemoveAt(previousCount - 1);
				previousMessage.Show();
			}
			else
			{
				// The mask drops only when no earlier message remains.
				ToggleMask(false);
			}
		}
	}

	private void RemoveLastMessage()
	{
		if (_previousMessages.Count > 0)
		{
			// Drops the newest history entry and clears the current message without hiding any
			// panel; an empty history does nothing.
			_previousMessages.Remove(_previousMessages[_previousMessages.Count - 1]);
			_currentMessage = null;
		}
	}

	private IEnumerator WaitAndTogglePanelCoroutine(GameObject targetPanelGO, bool doShow = true)
	{
		// let UI1, UI2, UI3 setup?
		if (doShow)
		{
			// Showing waits one frame before activating; hiding would apply at once.
			yield return null;
		}
		targetPanelGO.SetActive(doShow);
	}

	private void ToggleMask(bool doShow = true)
	{
		if (_maskGO == null)
		{
			// Without an assigned mask, the dialog's own GameObject serves as one.
			_maskGO = gameObject;
		}

		if (StateManager.Compare(State.Game))
		{
			// In the Game state, the currency UI shows only while a non-Confirm message is up, and
			// goes away when the mask hides.
			CurrencyManager.ToggleUI(doShow && _currentMessage != null && _currentMessage.format != MessageFormat.Confirm);
		}

		_maskGO.SetActive(doShow);
	}

	/// <summary>
	/// The back action follows the cancel path.
	/// </summary>
	public override void OnBackClick()
	{
		OnCancelClick();
	}

	public void OnConfirmClick()
	{
		// Captured before Hide, so the closing message's callback runs even if hiding brings back
		// an earlier message.
		UnityEngine.Events.UnityAction action = _confirmAction;
		Hide();
		if (action != null)
		{
			action();
		}
	}

	public void OnCancelClick()
	{
		UnityEngine.Events.UnityAction action = _cancelledAction;
		Hide();
		if (action != null)
		{
			action();
		}
	}

	public void OnExtraClick()
	{
		UnityEngine.Events.UnityAction action = _extraAction;
		Hide();
		if (action != null)
		{
			action();
		}
	}
}
