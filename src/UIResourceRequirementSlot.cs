/*
 * Shows one required resource: its name and icon, the owned amount against the needed amount in
 * green or red, and either a done marker or a button to buy the shortfall. While enabled, each
 * resource update refreshes the slot and rebuilds a shop item priced for the missing amount.
 * OnClick passes that item to ShopManager, and a failed purchase opens a quick-shop message with
 * its cost.
 */
using UnityEngine;
using CalriRio;

public class UIResourceRequirementSlot : UIBaseSlot
{
	#region VARIABLES
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private UITexture _iconTexture;
	[SerializeField]
	private UILabel _ownedAmountLabel;
	[SerializeField]
	private UILabel _neededAmountLabel;
	[SerializeField]
	private GameObject _buyRemainingButtonGO;
	[SerializeField]
	private UICostLabel _costLabel;
	[SerializeField]
	private GameObject _completedGO;

	private ResourceItem _resourceItem;
	private ShopItem _shopItem;
	#endregion

	private void OnEnable()
	{
		ResourceManager.resourceUpdatedEvent += SetResourceInfo;
	}

	private void OnDisable()
	{
		ResourceManager.resourceUpdatedEvent -= SetResourceInfo;
	}

	public override void InitSlot(BaseItem item)
	{
		base.InitSlot(item);

		// The slot item must be a ResourceItem; any other type makes this cast throw.
		var resourceItem = (ResourceItem)_bItem;
		_resourceItem = resourceItem;
		_nameLabel.text = _resourceItem.resourceData.localizedName;
		_iconTexture.mainTexture = _resourceItem.resourceData.texture;
		_iconTexture.MakePixelPerfect();
		_iconTexture.width = 92; //pixel perfect doesn't get the right width
		SetResourceInfo(_resourceItem);
		Toggle();
	}

	private void SetResourceInfo(ResourceItem resourceItem)
	{
		// Every slot hears every resource update, so updates before InitSlot and updates for other
		// resource types are ignored.
		if (_resourceItem == null || _resourceItem.resourceType != resourceItem.resourceType)
		{
			return;
		}

		var type = _resourceItem.resourceType;
		var ownedAmount = ResourceManager.GetResourceAmount(type);
		var neededAmount = _resourceItem.amount;
		var isCompleted = ownedAmount >= neededAmount;
		_ownedAmountLabel.color = isCompleted ? Color.green : Color.red;
		_ownedAmountLabel.text = ownedAmount.ToString();
		_neededAmountLabel.text = string.Format("/{0}", neededAmount);
		_completedGO.SetActive(isCompleted);
		_buyRemainingButtonGO.SetActive(!isCompleted);

		if (!isCompleted)
		{
			var remainingAmount = neededAmount - ownedAmount;
			var resourceCost = _resourceItem.resourceData.cost;
			// The shortfall price is rounded up in the resource's cost currency; for example, 3
			// missing at a rate of 2.5 gives CeilToInt(7.5) = 8.
			var cost = new CurrencyItem(resourceCost.itemType, Mathf.CeilToInt(_resourceItem.resourceData.conversionRate * remainingAmount));
			var shopData = new ShopData();
			shopData.FeedData(type.ToString(), ItemType.Resource, cost, (int)_resourceItem.resourceType, remainingAmount);
			_shopItem = new ShopItem(shopData);
			_costLabel.Set(cost);
		}
		else
		{
			// Once the requirement is met there is nothing to buy, so OnClick returns at once.
			_shopItem = null;
		}
	}

	public override void Toggle(bool isShown = true)
	{
		this.gameObject.SetActive(isShown);
	}

	public void OnClick()
	{
		if (_shopItem == null)
		{
			return;
		}
		ShopManager.TryPurchase(_shopItem, OnPurchaseSuccessful, OnPurchaseFailed);
	}

	private void OnPurchaseSuccessful()
	{
		// Clearing the item makes further clicks do nothing until SetResourceInfo builds a new
		// one.
		_shopItem = null;
	}

	private void OnPurchaseFailed()
	{
		if (_shopItem == null)
		{
			return;
		}

		var message = new Message()
		{
			format = MessageFormat.QuickShop,
			cost = _shopItem.shopData.cost,
		};

		message.Show();
	}
}
