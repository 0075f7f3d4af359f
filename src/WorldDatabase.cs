/*
 * Indexes the loaded WorldData by world type for GetData, which logs a warning and returns null
 * for an unknown type. The static constructor initializes DatabaseManager the first time the class
 * is used.
 */
using System.Collections.Generic;

using UnityEngine;

using CalriRio;

public class WorldDatabase : Database<WorldData>
{
	static WorldDatabase()
	{
        _dataDictByWorldType = new Dictionary<WorldType, WorldData>();
        DatabaseManager.Init(); // Make sure when use WorldDatabase first time we init the database
    }

	static readonly Dictionary<WorldType, WorldData> _dataDictByWorldType;

	protected override void PostDatabaseRead()
	{
		foreach(var data in _dataDict.Values)
		{
			// Assigning by key rather than calling Add means a later row with the same world type
			// replaces the earlier one.
			_dataDictByWorldType[data.worldType] = data;
		}
	}

	public static WorldData GetData(WorldType worldType)
	{
		if(!_dataDictByWorldType.ContainsKey(worldType))
		{
			Debug.LogWarningFormat("WorldDatabase:GetData - Invalie worldType={0}", worldType);
			return null;
		}
		return _dataDictByWorldType[worldType];
	}
}
