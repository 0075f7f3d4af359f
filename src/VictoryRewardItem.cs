/*
 * Holds one victory reward with its status, its star count and optional deal items offered
 * alongside it. hasDeal is set once in the constructor: it is true only for a non-null, non-empty
 * deal list, and later changes to that list do not update it.
 */
using System.Collections.Generic;

using CalriRio;

public class VictoryRewardItem : BaseItem
{
    public VictoryRewardItem(BaseItem item, RewardStatus rewardStatus, int starCount, 
							 List<BaseItem> prizeDealList = null)
	{
        SetReward(item);

		this.rewardStatus = rewardStatus;

		this.starCount = starCount;

        hasDeal = prizeDealList != null && prizeDealList.Count > 0;

        this.prizeDealList = prizeDealList;
    }

	public BaseItem rewardItem { get; protected set; }

	public RewardStatus rewardStatus { get; protected set; }

	public int starCount { get; protected set; }

	public bool hasDeal { get; private set; }
	public List<BaseItem> prizeDealList { get; private set; }

	public void SetStatusToOpen()
	{
		// Subclasses can also change the status through the protected setter.
		rewardStatus = RewardStatus.Open;
	}

	public void SetReward(BaseItem rewardItem)
	{
		this.rewardItem = rewardItem;
	}




	public override string ToString()
	{
		return string.Format("[VictoryRewardItem: rewardItem={0}, rewardStatus={1}, starCount={2}, hasDeal={3}, prizeDealList={4}]",
		                     rewardItem, rewardStatus, starCount, hasDeal, prizeDealList);
	}
}
