/*
 * Shows one victory chest and reveals its reward. A click on a locked chest either hands its prize
 * deals to RewardManager or claims its fixed reward at once. For deals, the chest opens later,
 * when RewardManager reports an opened deal from this chest's list, and that deal's reward
 * replaces the chest's. Opening fills the popup for the reward type, marks the item open and plays
 * the open animation. A later double-reward event multiplies an open chest's amount and redraws
 * the popup.
 */
using UnityEngine;
using CalriRio;

public class UIRewardSlot : UIBaseSlot
{
	#region VARIABLES
	[SerializeField]
	private Animation _chestAnim;
	//popup
	[SerializeField]
	private GameObject _holderGO;
	[SerializeField]
	private GameObject _openChestHintGO;
	[SerializeField]
	private GameObject _coinIconGO;
	[SerializeField]
	private GameObject _gemIconGO;
	[SerializeField]
	private GameObject _itemIconGO;
	[SerializeField]
	private GameObject _energyIconGO;
	[SerializeField]
	private UILabel _coinAmountLabel;
	[SerializeField]
	private UILabel _gemAmountLabel;
	[SerializeField]
	private UILabel _itemAmountLabel;
	[SerializeField]
	private UILabel _energyAmountLabel;
	[SerializeField]
	private UITexture _itemIconTexture;
    [SerializeField]
    private UIButtonTimeoutActivate _buttonTimeoutActivate;
    #endregion

    /// <summary>
    /// This reinterprets the base slot item; a null item gives null here, and any item that is not
    /// a VictoryRewardItem makes every access throw.
    /// </summary>
    private VictoryRewardItem _victoryRewardItem
    {
		get
        {
			return (VictoryRewardItem)_bItem;
        }
    }

	private void Awake()
    {
		RewardManager.rewardDealOpenedEvent += OpenDealChest;
		RewardManager.doubleRewardSucceedEvent += DoubleReward;
    }

	private void OnDestroy()
    {
		RewardManager.rewardDealOpenedEvent -= OpenDealChest;
		RewardManager.doubleRewardSucceedEvent -= DoubleReward;
    }

	public override void InitSlot(BaseItem item)
    {
		base.InitSlot(item);

		// The popup is hidden before the null checks, so a slot initialised with an empty item
		// shows nothing from before.
		HideAllRewardPopup();

		if (_victoryRewardItem == null)
			return;

        var rewardBItem = _victoryRewardItem.rewardItem;
		if (rewardBItem == null)
			return;

		SetRewardStatus(_victoryRewardItem.rewardStatus);
    }

	private void SetRewardStatus(RewardStatus rewardStatus)
    {
		switch (rewardStatus)
        {
			case RewardStatus.Locked:
				_chestAnim.Play("chestLocked");
				break;
			case RewardStatus.Open:
				_chestAnim.Play("chestOpen");
				break;
			// Any status other than locked or open plays idle and starts the button timeout
			// countdown.
			default:
				_chestAnim.Play("chestIdle");
                _buttonTimeoutActivate.StartCountdown();
				break;
        }
    }

	private void HideAllRewardPopup()
	{
		_holderGO.SetActive(false);
		_coinIconGO.SetActive(false);
		_gemIconGO.SetActive(false);
        _itemIconGO.SetActive(false);
        _energyIconGO.SetActive(false);
    }

    public void OnClick()
    {
		// Only locked chests react; once OpenChest marks the item open, later clicks return here.
		if (_victoryRewardItem == null || _victoryRewardItem.rewardStatus != RewardStatus.Locked)
			return;

		if (_victoryRewardItem.hasDeal)
        {
			RewardManager.SetDeal(_victoryRewardItem.prizeDealList);
        }
        else
        {
            var rewardItem = _victoryRewardItem.rewardItem;
            RewardManager.ObtainReward(rewardItem);

            OpenChest(rewardItem);
        }
    }

	private void OpenDealChest(BaseItem dealItem)
    {
		if (_victoryRewardItem == null || !_victoryRewardItem.hasDeal)
			return;

        // Every slot hears every deal-opened event, so the deal must be a RewardDealItem from this
        // chest's own list.
        if (!(dealItem is RewardDealItem))
            return;

        if (!_victoryRewardItem.prizeDealList.Contains(dealItem))
            return;

        RewardDealItem prizeDealItem = (RewardDealItem)dealItem;

        SoundManager.PlaySFX("Ding2", false, 0, float.MaxValue, float.MaxValue);

        var rewardBItem = prizeDealItem.rewardItem;
		// The chosen deal's reward becomes the chest's reward, so later double-reward events scale
		// that reward.
		_victoryRewardItem.SetReward(rewardBItem);

		OpenChest(rewardBItem);
    }

	private void OpenChest(BaseItem rewardToOpen)
    {
		SetReward(rewardToOpen);
		SoundManager.PlaySFX("Ding2", false, 0f, float.MaxValue, float.MaxValue);
		// The status is set to open before SetRewardStatus, so the open animation plays and
		// OnClick ignores the chest from then on.
		_victoryRewardItem.SetStatusToOpen();
		SetRewardStatus(_victoryRewardItem.rewardStatus);
		_holderGO.SetActive(true);
    }

	private void DoubleReward()
    {
        if (_victoryRewardItem == null || _victoryRewardItem.rewardStatus != RewardStatus.Open)
        {
			return;
        }

		var rewardItem = _victoryRewardItem.rewardItem;
		// The amount is multiplied in place on the stored reward; with a multiplier of 2, for
		// example, 50 coins become 100, and the label is rewritten from the new amount.
		rewardItem.SetAmount(rewardItem.amount * RewardManager.REWARDED_VIDEO_MULTIPLIER);
		SetReward(rewardItem);
    }

	/// <summary>
	/// This only turns on the matching icon and relies on HideAllRewardPopup in InitSlot to hide
	/// the rest. Cards, consumables and resources share one item icon, and unlisted types leave the
	/// popup empty.
	/// </summary>
	private void SetReward(BaseItem rewardItem)
    {
        switch (rewardItem.itemType)
        {
			case ItemType.Coin:
                _coinIconGO.SetActive(true);
                _coinAmountLabel.text = rewardItem.amount.ToString();
				break;
            case ItemType.Gem:
                _gemIconGO.SetActive(true);
                _gemAmountLabel.text = rewardItem.amount.ToString();
				break;
            case ItemType.Energy:
                _energyIconGO.SetActive(true);
                _energyAmountLabel.text = rewardItem.amount.ToString();
                break;
            case ItemType.Card:
                _itemIconGO.SetActive(true);
                _itemAmountLabel.text = rewardItem.amount.ToString();
				var cardData = (CardItem)rewardItem;
				_itemIconTexture.mainTexture = cardData.cardData.iconTexture;
                break;
			case ItemType.Consumable:
                _itemIconGO.SetActive(true);
                _itemAmountLabel.text = rewardItem.amount.ToString();
				var consumableData = (ConsumableItem)rewardItem;
				_itemIconTexture.mainTexture = consumableData.consumableData.texture;
                break;
			case ItemType.Resource:
                _itemIconGO.SetActive(true);
                _itemAmountLabel.text = rewardItem.amount.ToString();
				var resourceItem = (ResourceItem)rewardItem;
				_itemIconTexture.mainTexture = resourceItem.resourceData.texture;
                break;
        }
    }

	private void EndPopup()
    {
		SetRewardStatus(_victoryRewardItem.rewardStatus);
    }
}
