/*
 * Wraps a reward item with its deal type and quantity and derives the price. Gem deals cost the
 * gem helper constant, video deals cost one rewarded video, and any other deal type costs zero
 * coins.
 */
using UnityEngine;
using CalriRio;

public class InGameHelperItem : BaseItem
{
	public BaseItem rewardItem { get; private set; }
	public DealType dealType { get; private set; }
	public CurrencyItem cost { get; private set; }

	public InGameHelperItem (BaseItem item, DealType dealType, int amount) {
		rewardItem = item;
		this.dealType = dealType;
		this.amount = amount;
		
		ItemType costItemType = ItemType.Coin;
		int costAmount = 0;
		switch (dealType) 
		{
    		case DealType.Gem:
    			costItemType = ItemType.Gem;
    			costAmount = Constants.GEM_IN_GAME_HELPER_COST;
    			break;
            case DealType.VideoReward:
                costItemType = ItemType.RewardedVideo;
                costAmount = 1;
                break;
		}

		this.cost = new CurrencyItem(costItemType, costAmount);
	}
}
