/*
 * Describes a timed unlock of a list of maps, which finishes at unlockEndDateTime. Progress is the
 * share of Constants.MAP_UNLOCK_TIME_SECONDS that has already elapsed, and the constructor that
 * takes an end time fixes the gem cost from Constants.MAP_UNLOCK_GEMS.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CalriRio;

/// <summary>
/// Map item.
/// </summary>
public class MapItem : BaseItem
{
	public MapItem() { }
	public MapItem(DateTime unlockEndDateTime, List<int> mapIdList)
	{
		this.unlockEndDateTime = unlockEndDateTime;
		this.mapIdUnlockingList = mapIdList;
		UpdateUnlockCost();
	}

	public DateTime unlockEndDateTime { get; private set; }
    public List<int> mapIdUnlockingList { get; private set; }

	public CurrencyItem unlockCost { get; private set; }
	public bool isUnlocked { get { return unlockEndDateTime < DateTimeUtils.Now(); } }
	public TimeSpan unlockRemainingTimeSpan { get { return DateTimeUtils.GetTimeSpanFromNow(unlockEndDateTime); } }
	/// <summary>
	/// With an unlock time of 3600 seconds and a remaining span of 900 seconds, progress is 1 - 900
	/// / 3600 = 0.75.
	/// </summary>
	public double unlockProgress { get { return 1f - unlockRemainingTimeSpan.TotalSeconds / Constants.MAP_UNLOCK_TIME_SECONDS; } }

    public bool IsFirstUnlockingMap(int mapId)
    {
        if(mapIdUnlockingList == null || !mapIdUnlockingList.Contains(mapId)) return false;
        // The list order matters: only the first id counts as the first unlocking map, and an id
        // missing from the list gives false.
        return mapIdUnlockingList[0] == mapId;
    }

    /// <summary>
    /// Unlike IsFirstUnlockingMap, this method and IsLastMapUnlocking expect mapIdUnlockingList to
    /// be set and, for the last-map check, not empty.
    /// </summary>
    public bool IsMapUnlocking(int mapId)
	{
        return mapIdUnlockingList.Contains(mapId);
	}

    public bool IsLastMapUnlocking(int mapId)
	{
        return mapIdUnlockingList[mapIdUnlockingList.Count - 1] == mapId;
	}

	private void UpdateUnlockCost()
	{
		unlockCost = new CurrencyItem(ItemType.Gem, Constants.MAP_UNLOCK_GEMS);
	}

    public override bool Obtain()
	{
		// Passes the inherited amount to HometownManager, not the map id list.
		return HometownManager.UnlockMapTo(amount);
	}



	public override string ToString()
	{
		return string.Format("[MapItem: unlockEndDateTime={0}, mapIdUnlockingList={1}, unlockCost={2}]",
		                     unlockEndDateTime, StringUtils.ListToString(mapIdUnlockingList), unlockCost);
	}
}
