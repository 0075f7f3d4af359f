/*
 * Shows a resource icon with an amount in one of two modes. A plain slot shows "x" and the item's
 * amount, while a requiring slot shows the item's amount coloured against a required amount. While
 * enabled, every resource update refreshes slots of the matching type. The amounts always come
 * from the stored item, not from ResourceManager.
 */
using UnityEngine;
using CalriRio;

[RequireComponent(typeof(UISprite))]
public class UISmallResourceRequirementSlot : UIBaseSlot
{
	private const string RED_COLOR = "FF2D00";
	private const string GREEN_COLOR = "41f4a6";
	#region VARIABLES
	[SerializeField]
	private UITexture _iconTexture;
	[SerializeField]
	private UILabel _resourceAmountLabel;
	
	private bool _isRequiringSlot;
	private int _requiredAmount;
	#endregion

	private void OnEnable()
	{
		ResourceManager.resourceUpdatedEvent += CheckSetAmount;
	}

	private void OnDisable()
	{
		ResourceManager.resourceUpdatedEvent -= CheckSetAmount;
	}

	public override void InitSlot(BaseItem item)
	{
		base.InitSlot(item);

		// A non-resource item is still stored by the base call, but the slot is neither shown nor
		// filled.
		if (!(item is ResourceItem))
		{
			return;
		}

		Toggle();

		var resourceItem = (ResourceItem)_bItem;
		_iconTexture.mainTexture = resourceItem.resourceData.texture;
		SetAmount();
	}

	public void InitRequiringSlot(BaseItem item, int requiredAmount)
	{
		base.InitSlot(item);

		if (!(item is ResourceItem))
		{
			return;
		}

		Toggle();

		var resourceItem = (ResourceItem)_bItem;
		_iconTexture.mainTexture = resourceItem.resourceData.texture;

		// The mode flag is set only here and never cleared, so a later InitSlot on this slot keeps
		// the requiring format.
		this._isRequiringSlot = true;
		this._requiredAmount = requiredAmount;

		SetAmount();
	}

	private void SetAmount()
	{
		var resourceItem = (ResourceItem)_bItem;
		if (_isRequiringSlot)
		{
			// The label's inline colour markup wraps only the owned amount; for example, 3 against
			// 5 shows 3 in red and /5 uncoloured, while 5 against 5 turns the 5 green.
			var colorStr = resourceItem.amount >= this._requiredAmount ? GREEN_COLOR : RED_COLOR;
			_resourceAmountLabel.text = string.Format("[{0}]{1}[-]/{2}", colorStr, resourceItem.amount, this._requiredAmount);
		}
		else
		{
			_iconTexture.mainTexture = resourceItem.resourceData.texture;
			_resourceAmountLabel.text = string.Format("x{0}", _bItem.amount);
		}
	}

	/// <summary>
	/// To check if the updated resource item match with this slot
	/// </summary>
	private void CheckSetAmount(ResourceItem resourceItem)
	{
		// Updates can arrive before any item is set, so a null item skips the refresh.
		if(_bItem != null)
		{
			var _resourceItem = _bItem as ResourceItem;
			if (_resourceItem != null && resourceItem.resourceType == _resourceItem.resourceType)
			{
				SetAmount();
			}
		}
	}
}
