/*
 * Groups the loaded RewardData by world once the base database has read its rows, then answers
 * lookups by world, map and prize rank from that grouping. GetData narrows the list to the world's
 * rewards for one map and returns the first entry whose prize rank matches. An unknown world, map
 * or rank returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CalriRio;

public class RewardDatabase : Database<RewardData>
{
    /// <summary>
    /// Static and filled only by PostDatabaseRead, so lookups find nothing until the database has
    /// been read; each world's list follows the order of _dataDict.Values.
    /// </summary>
    private static Dictionary<WorldType, List<RewardData>> _rewardDict = new Dictionary<WorldType, List<RewardData>>();
    
	protected override void PostDatabaseRead()
	{
		foreach(RewardData rewardData in _dataDict.Values)
		{
			WorldType worldType = rewardData.world;
			
			if(!_rewardDict.ContainsKey(worldType))
			{					
				_rewardDict.Add(worldType, new List<RewardData>());
			}
			
			_rewardDict[worldType].Add(rewardData);
		}
	}
    
	// Get the reward data by wordType, mapId and required stars
	public static RewardData GetData(WorldType worldType, int mapId, int requiredStars)
	{
		if(!_rewardDict.ContainsKey(worldType))
		{
			return null;
		}

        List<RewardData> _datas = GetDatas(worldType, mapId);
        if(_datas == null || _datas.Count <= 0)
        {
            return null;
        }
        
		for(int i = 0; i < _datas.Count; i++)
		{
			RewardData data = _datas[i];
			if(data.prizeRank == requiredStars)
			{
				return data;
			}
		}

		return null;
	}

    public static List<RewardData> GetDatas(WorldType world, int mapId)
    {
        // An unknown world gives null here but an empty list from GetDatas(world), so callers have
        // to handle both results.
        if(!_rewardDict.ContainsKey(world))
        {
            return null;
        }

        var datas = new List<RewardData>();
        var rewardDatas = GetDatas(world);
        for(int i = 0; i < rewardDatas.Count; i++)
        {
            RewardData data = rewardDatas[i];
            if(data != null && data.mapId == mapId)
            {
                datas.Add(data);
            }
        }
        return datas;
    }
    
    public static List<RewardData> GetDatas(WorldType world)
	{
		if(_rewardDict.ContainsKey(world))
		{
			// Returns the stored list itself, so a caller that changes it changes the grouping
			// used by every later lookup.
			return _rewardDict[world];
		}
		return new List<RewardData>();
	}
    
    /// <summary>
    /// Checks only whether some reward exists for the map, whatever its prize rank.
    /// </summary>
    public static bool HasReward(WorldType world, int mapId)
    {
        if(!_rewardDict.ContainsKey(world))
        {
            return false;
        }

        for(int i = 0; i < _rewardDict[world].Count; i++)
        {
            RewardData data = _rewardDict[world][i];
            if(data == null)
            {
                continue;
            }
            
            if(data.world == world && data.mapId == mapId)
            {
                return true;
            }
        }
        
        return false;
    }
}
