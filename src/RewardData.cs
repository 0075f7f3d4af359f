/*
 * Parses one reward row: the world, map id and prize rank it belongs to, then a reward item built
 * from type, id and amount columns. Parsing goes by position, so a short or malformed row is
 * logged along with its columns and yields false.
 */
using System;

using CalriRio;

public class RewardData : Data
{
	public RewardData() { }

	public WorldType world { get; private set; }
	public int mapId { get; private set; }
	public int prizeRank { get; private set; }
	public BaseItem rewardItem { get; private set; }


	public override bool FeedData(string[] data)
	{
		try
		{
			// 0. id
			int index = 0;
			id = DataUtils.GetInt(data[index++]);

			// 1. World
			world = EnumUtils.Parse<WorldType>(data[index++]);

            // 2. Map ID
            mapId = DataUtils.GetInt(data[index++]);

			// 3. Prize Rank
            prizeRank = DataUtils.GetInt(data[index++]);

			// Reward Item
            ItemType rewardType = EnumUtils.Parse<ItemType>(data[index++]);
            int itemId = DataUtils.GetInt(data[index++]);
            int amount = DataUtils.GetInt(data[index++]);
            var rItem = new Item(itemId, rewardType, amount);

            // The generic Item is turned into its BaseItem form, so the concrete type of
            // rewardItem depends on rewardType.
            rewardItem = rItem.ToBaseItem();

			return true;
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogWarningFormat("{0}:FeedData - Error={1}, data={2}", GetType(), e, string.Join(",", data));
			return false;
		}
	}

	public override string ToString()
	{
        return string.Format("[RewardData: id={0}, world={1}, mapId={2}, requiredStars={3}, rewardItem={4}]", id, world, mapId, prizeRank, rewardItem); 
	}
}
