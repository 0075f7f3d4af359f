/*
 * Looks up parsed consumable definitions held by DatabaseManager, either by numeric id or by
 * ConsumableType.
 */
using System.Collections.Generic;
using CalriRio;

public class ConsumableDatabase : Database<ConsumableData> {
	public static ConsumableData GetData(int id) {
		return DatabaseManager.GetData<ConsumableData>(id);
	}

	/// <summary>
	/// Linear scan that returns the first definition with a matching type. It logs an error and
	/// returns null when no row matches, which callers such as AddConsumable check for.
	/// </summary>
	public static ConsumableData GetData(ConsumableType type) {
		var dataList = GetDatas();

		foreach (var data in dataList) {
			if (data.consumableType == type) {
				return data;
			}
		}

		UnityEngine.Debug.LogErrorFormat("ConsumableDatabase:GetData - Invalid ConsumableType={0}", type);
		return null;
	}

	public static List<ConsumableData> GetDatas() {
		return DatabaseManager.GetDatas<ConsumableData>();
	}
}
