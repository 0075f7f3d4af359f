/*
 * Tracks a player's progress in one world as a dictionary from map id to star count, where a key
 * being present means that map is unlocked. A missing or empty dictionary is replaced by one that
 * unlocks map 1 with zero stars. Unlocking adds keys and locking removes them. Star updates apply
 * only to unlocked maps and only raise the count unless forced.
 */
using System;
using System.Collections.Generic;

public class WorldItem : DataItem
{
    public WorldItem(Data data, Dictionary<int, int> mapStarsDict = null) : base(data)
    {
        if(mapStarsDict == null || mapStarsDict.Count <= 0)
        {
            mapStarsDict = new Dictionary<int, int>();
            mapStarsDict.Add(1, 0);
        }
        this.mapStarsDict = mapStarsDict; // Default at lease unlock the 1st map            
    }
    
    public Dictionary<int, int> mapStarsDict { get; private set; }
    
    public WorldData worldData { get { return (WorldData)data; } }
	public CurrencyItem cost { get { return worldData.cost; } }
	public WorldType worldType { get { return worldData.worldType; } }
    /// <summary>
    /// UnlockNextMap and LockMapUpTo use this count as the highest map id, which holds only while
    /// ids run without gaps from 1.
    /// </summary>
    public int unlockedMapCount { get { return mapStarsDict.Count; } }

    public int totalStarCount
    {
        get
        {
            int count = 0;
            foreach(var star in mapStarsDict)
            {
                count += star.Value;
            }
            return count;
        }
    }

    public bool UpdateCheckMapStarCount(int mapId, int starCount = 0, bool force = false)
    {
        if(!mapStarsDict.ContainsKey(mapId))
		{
			UnityEngine.Debug.LogErrorFormat("WorldItem:UpdateCheckMapStarCount - Cannot set the starCount:{0} for mapId:{1}. The map needs to be unlocked first!", starCount, mapId);
			return false;
		}
		
		if(starCount < 0)
		{
			UnityEngine.Debug.LogErrorFormat("WorldItem:UpdateCheckMapStarCount - starCount:{0} for mapId:{1} cannot be negative!", starCount, mapId);
			return false;
		}

        int oldStarCount = mapStarsDict[mapId];
        // Stars only go up: with 2 stored, a new count of 1 is ignored and 3 is stored, while
        // force allows lowering, such as 2 to 0. The result is true only when the value was
        // written.
        if(oldStarCount < starCount || force)
        {
            mapStarsDict[mapId] = starCount;            
            return true;
        }
        
        return false;
    }

    public void UnlockNextMap()
    {
        // With maps 1 to 3 unlocked the new id is 4; Dictionary.Add throws if that id is already
        // present.
        mapStarsDict.Add(unlockedMapCount + 1, 0); // We have to add the value - unlockedMapCount because mapId is one index
	}

    public void UnlockMap(int mapId)
    {
        if(!mapStarsDict.ContainsKey(mapId))
        {
            mapStarsDict.Add(mapId, 0);
        }
    }

    public void LockMap(int mapId)
    {
        if(mapStarsDict.ContainsKey(mapId))
        {
            mapStarsDict.Remove(mapId);
        }
	}

    public int GetMapStarCount(int mapId)
    {
        if(!mapStarsDict.ContainsKey(mapId))
        {
            return 0;
        }
        return mapStarsDict[mapId];
    }

    /// <summary>
    /// True when no unlocked map has fewer stars than requiredStarCount, which includes the case of
    /// no unlocked maps.
    /// </summary>
    public bool AreAllUnlockedMapHasStar(int requiredStarCount = 1)
    {
        bool result = true;
        foreach(int starCount in mapStarsDict.Values)
        {
            if(starCount < requiredStarCount)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    public int GetEarliestUnclearedMap()
    {
        // Returns the first zero-star map in dictionary enumeration order, or 0 when every
        // unlocked map has at least one star.
        foreach(var kvp in mapStarsDict)
        {
            if(kvp.Value < 1) return kvp.Key;
        }

        return 0;
    }

    public void UnlockMapUpTo(int mapCount)
    {
        // A zero or negative count does nothing, and maps that are already unlocked keep their
        // stars.
        if(mapCount > 0)
		{
			for(int i = 1; i <= mapCount; i++) UnlockMap(i);
		}
	}

    public void LockMapUpTo(int mapCount)
    {
        if(mapCount > 0)
		{
			// Removes mapCount and every id above it up to the current count: with 5 maps
			// unlocked, LockMapUpTo(3) removes maps 3, 4 and 5 and leaves 1 and 2.
			int lastMapId = unlockedMapCount;
			for(int i = mapCount; i <= lastMapId; i++) LockMap(i);
		}
    }

    public override string ToString()
    {
        return string.Format("[WorldItem: worldData={0}, cost={1}, worldType={2}, unlockedMapCount={3}, mapStarsDict={4}]",
                             worldData, cost, worldType, unlockedMapCount, StringUtils.DictionaryToString(mapStarsDict));
    }
}
