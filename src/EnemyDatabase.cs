/*
 * Static lookups over the EnemyData held by DatabaseManager. Each filter walks the full list from
 * GetDatas and builds a new list, so changing the returned list does not change the source list,
 * though the EnemyData objects are shared.
 */
using System.Collections.Generic;

using UnityEngine;

using CalriRio;

/// <summary>
/// Enemy database.
/// </summary>
public class EnemyDatabase : Database<EnemyData>
{
    public static EnemyData GetData(int id)
    {
        return DatabaseManager.GetData<EnemyData>(id);
    }

    public static List<EnemyData> GetDatas()
    {
        return DatabaseManager.GetDatas<EnemyData>();
    }

    public static List<EnemyData> GetDatasByLevel(int minLevel, int maxLevel)
    {
        List<EnemyData> datas = GetDatas();
        List<EnemyData> filteredDatas = new List<EnemyData>();
        foreach(EnemyData data in datas)
        {
            // Both bounds are inclusive: minLevel 2 and maxLevel 4 keep levels 2, 3 and 4, while a
            // minLevel above maxLevel gives an empty list.
            if(data.level >= minLevel && data.level <= maxLevel) filteredDatas.Add(data);
        }
        return filteredDatas;
    }

    public static List<EnemyData> GetDatasByType(EnemyType type)
    {
        List<EnemyData> datas = GetDatas();
        List<EnemyData> filteredDatas = new List<EnemyData>();
        foreach(EnemyData data in datas)
        {
            if(data.type == type) filteredDatas.Add(data);
        }
        return filteredDatas;
    }

    /// <summary>
    /// Complement of GetDatasByType: together the two results cover every entry exactly once.
    /// </summary>
    public static List<EnemyData> GetDatasByExcludeType(EnemyType type)
    {
        List<EnemyData> datas = GetDatas();
        List<EnemyData> filteredDatas = new List<EnemyData>();
        foreach(EnemyData data in datas)
        {
            if(data.type != type) filteredDatas.Add(data);
        }
        return filteredDatas;
    }
}
