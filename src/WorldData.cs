/*
 * Parses one world row and attaches that world's rewards for display. Columns are read with a
 * running index. The optional groups (world type, cost and three resource pairs) are checked with
 * IsDefined first, and when one is absent the index still skips its fixed width so that later
 * columns stay aligned. Any exception is logged and yields false.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CalriRio;

public class WorldData : Data
{
	public WorldData() { }

	public WorldType worldType { get; private set; }
	public string name { get; private set; }
	public WeatherType weatherType { get; private set; }
	public WaterType water { get; private set; }
	public int requiredStars { get; private set; } 
	public int maxLevel { get; private set; } // Max level for hometown is -1
	public bool isInShop { get; private set; }
	public CurrencyItem cost { get; private set; }
	public List<ResourceItem> resourceRequiredList { get; private set; }
	public string description { get; private set; }
	public List<RewardData> rewardList { get; private set; }

	public string localizedName => LocalizeUtils.Localize(TermCategory.World, name);



	public override bool FeedData(string[] data)
	{
		try
		{
			// 0. id
			int index = 0;
			id = DataUtils.GetInt(data[index++]);

			// 1. World Type
			worldType = WorldType.Hometown; // default
            // An unrecognized world type falls back to Hometown, and the index advances either
            // way.
            if (EnumUtils.IsDefined<WorldType>(data[index]))
            {
                worldType = EnumUtils.Parse<WorldType>(data[index]);
            }
            index++;

			// 2. Name
			name = data[index++];

			// 3. Weathe rType
			weatherType = EnumUtils.Parse<WeatherType>(data[index++]);

			// 4. Water
			water = EnumUtils.Parse<WaterType>(data[index++]);

			// 5. Required Stars
			requiredStars = DataUtils.GetInt(data[index++]);

			// 6. Max Level
			maxLevel = DataUtils.GetInt(data[index++]);

			// 7. Is In Shop
			isInShop = DataUtils.GetBool(data[index++]);

			// 8 & 9. Cost
			if(EnumUtils.IsDefined<ItemType>(data[index]))
			{
				ItemType costType = EnumUtils.Parse<ItemType>(data[index++]);
				int costAmount = DataUtils.GetInt(data[index++]);

				cost = new CurrencyItem(costType, costAmount);
			}
			else
            {
                // Skips both cost columns and leaves cost null.
                index += 2;
            }
                
            // 10(1), 11(1), 12(2), 13(2), 14(3), 15(3) - Resource Type & Resource
			resourceRequiredList = new List<ResourceItem>();
			// Each pass consumes two columns: a valid pair, a blank pair and another valid pair
			// add two items and use all six columns.
			for(int i = 0; i < 3; i++)
			{
				if(EnumUtils.IsDefined<ResourceType>(data[index]))
				{
					ResourceType resourceType = EnumUtils.Parse<ResourceType>(data[index++], true);
					int resourceAmount = DataUtils.GetInt(data[index++]);

					ResourceData resourceData = ResourceDatabase.GetData(resourceType);

					resourceRequiredList.Add(new ResourceItem(resourceData, resourceAmount));
				}
				else
                {
                    index += 2;
                }
            }

			// 16. Description
			description = data[index++];

			// Get reward list to display in unlock world panel
			rewardList = RewardDatabase.GetDatas(worldType);

			return true;
		}
		catch(Exception e)
		{
			Debug.LogWarningFormat("{0}:FeedData - Error={1}", GetType(), e);
			return false;
		}
	}

	public override string ToString()
	{
        return string.Format("[WorldData: worldType={0}, name={1}, weatherType={2}, water={3}, requiredStars={4}, maxLevel={5}, isInShop={6}, cost={7}, resourceRequiredList={8}, description={9}, rewardList={10}]", 
		                     worldType, name, weatherType, water, requiredStars, maxLevel, isInShop, cost, StringUtils.ListToString(resourceRequiredList), description, rewardList); 
	}
}
