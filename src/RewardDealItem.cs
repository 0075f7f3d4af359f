/*
 * Pairs a reward item with a deal type and derives the cost from that type. Video deals cost one
 * rewarded video, gem deals cost the given number of gems, and any other type costs zero of
 * ItemType.None.
 */
using UnityEngine;
using CalriRio;

public class RewardDealItem : BaseItem {
	
	/////// CONTRUCTOR
	public RewardDealItem(BaseItem item, DealType dealType, int amount = 0) {
		this.rewardItem = item;
		this.dealType = dealType;
		
		var costType = ItemType.None;
		var costAmount = 0;
        
		// amount is only read for gem deals.
		if (dealType == DealType.VideoReward) {
			costType = ItemType.RewardedVideo;
			costAmount = 1;
		} else if (dealType == DealType.Gem) {
			costType = ItemType.Gem;
			// amount defaults to 0, so a gem deal built without it costs nothing.
			costAmount = amount;
		}
		
		this.cost = new CurrencyItem(costType, costAmount);
	}

	/////// PROPERTIES
	public BaseItem rewardItem { get; protected set; }
	public DealType dealType { get; protected set; }
	public CurrencyItem cost { get; private set; }

	public override string ToString() {
		return string.Format("[RewardDealItem: rewardItem={0}, dealType={1}, cost={2}]", rewardItem, dealType, cost);
	}
}
