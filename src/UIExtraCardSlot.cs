/*
 * An in-game card slot for a helper reward. It places the reward card's tower at no gold cost and
 * counts down from the granted amount, and it is removed through UITowerControl once every copy
 * has been used.
 */
using UnityEngine;

public class UIExtraCardSlot : UICardInGameSlot {
	InGameHelperItem inGameItem;

	/// <summary>
	/// Items that are not helper items are ignored, and the slot stays uninitialised. The slot
	/// shows the reward card with base and increment cost set to zero.
	/// </summary>
	public override void InitSlot(BaseItem item) {
		if (!(item is InGameHelperItem)) {
			return;
		}

		this.inGameItem = (InGameHelperItem)item;
		_bItem = this.inGameItem.rewardItem;

		CardData cardData = this.cardItem.cardData;
		_requiredGoldsBase = 0;
		_requiredGoldsIncrement = 0;
		_towerPrefab = cardData.towerPrefab;
		_icon.mainTexture = cardData.iconTexture;

		this.SetStars(cardData.rank, cardData.GetMaxRank());

		_priceLabel.text = string.Format("x{0}", this.inGameItem.amount);
		BuildingGoldManager.goldChangedEvent += SetAvailable;
		_tweenRotation = _tickIconGO.GetComponent<TweenRotation>();
		SetUsage();
	}

	/// <summary>
	/// The label shows the remaining copies, for example amount 3 with usage 1 gives "x2", and
	/// availability is checked again.
	/// </summary>
	protected override void SetUsage(int amount = 0) {
		_usage = amount;
		_priceLabel.text = string.Format("x{0}", this.inGameItem.amount - _usage);
		this.SetAvailable();
	}

	/// <summary>
	/// Available while the used count is below the granted amount; at the limit the slot is
	/// destroyed.
	/// </summary>
	public override void SetAvailable() {
		_isAvailable = this.inGameItem.amount> _usage;
		if (!_isAvailable) {
			UITowerControl.DestroySlot(this);
		}
	}
}
