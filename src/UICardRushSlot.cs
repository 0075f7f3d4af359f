/*
 * Provides a tower slot for the gold-rush mode where building costs no gold. The label shows the
 * copies left, which is the item amount minus the usage GoldRushManager reports. When none remain,
 * the slot removes itself through UITowerControl.
 */
using UnityEngine;

using CalriRio;

public class UICardRushSlot : UICardInGameSlot
{
	public override void InitSlot(BaseItem item)
	{
		_bItem = item;
		CardData cardData = cardItem.cardData;

		_requiredGoldsBase = 0;
		_requiredGoldsIncrement = 0;

		_towerPrefab = cardData.towerPrefab;

		_icon.mainTexture = cardData.iconTexture;
		SetStars(cardData.rank, cardData.GetMaxRank());

		_priceLabel.text = string.Format("x{0}", item.amount);
		// Any gold change rechecks availability, which in this mode depends only on the copies
		// left.
		BuildingGoldManager.goldChangedEvent += SetAvailable;

		_tweenRotation = _tickIconGO.GetComponent<TweenRotation>();

		SetUsage(GoldRushManager.GetTowerUsage(cardItem.data.id));
	}

	protected override void SetUsage(int amount = 0)
	{
		_usage = amount;
		_priceLabel.text = string.Format("x{0}", _bItem.amount - _usage);

		SetAvailable();
	}

    public override void SetAvailable()
    {
        // With an amount of 3, a usage of 2 leaves the slot available; a usage of 3 makes it
        // unavailable and the slot is destroyed.
        _isAvailable = _bItem.amount > _usage;
        if (_isAvailable == false)
        {
            UITowerControl.DestroySlot(this);
        }
    }
}
