using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads wave settings from Resources/WaveSettings/: a map's file is "Map" and its id. Each
/// non-empty line is one wave, a comma-separated list of "enemyId:count" entries.
/// </summary>
public static class EnemyWaveDataReader
{
    const string PATH_WAVE_SETTINGS = "WaveSettings/";
    const string MAP_FILE_PREFIX = "Map";

    // Files that are missing are cached as null too, so each is looked up once.
    static readonly Dictionary<string, EnemyWaveSetting> _settingDict = new Dictionary<string, EnemyWaveSetting>();

    /// <summary>
    /// Null when the map has no authored waves.
    /// </summary>
    public static EnemyWaveSetting GetWaveSetting(int mapId)
    {
        return GetWaveSetting(MAP_FILE_PREFIX + mapId);
    }

    public static EnemyWaveSetting GetWaveSetting(string fileName)
    {
        EnemyWaveSetting setting;
        if (!_settingDict.TryGetValue(fileName, out setting))
        {
            TextAsset textAsset = Resources.Load<TextAsset>(PATH_WAVE_SETTINGS + fileName);
            setting = textAsset != null ? Parse(textAsset.text) : null;
            _settingDict[fileName] = setting;
        }
        return setting;
    }

    static EnemyWaveSetting Parse(string text)
    {
        EnemyWaveSetting setting = new EnemyWaveSetting();
        foreach (string line in text.Split('\n'))
        {
            if (line.Trim().Length == 0)
                continue;

            EnemyWaveSetting.WaveGroup group = new EnemyWaveSetting.WaveGroup();
            foreach (string entry in line.Split(','))
            {
                string[] pair = entry.Split(':');
                int id, count;
                if (pair.Length == 2 && int.TryParse(pair[0].Trim(), out id) && int.TryParse(pair[1].Trim(), out count))
                {
                    group.rawDataList.Add(new EnemyWaveSetting.RawData() { id = id, count = count });
                }
                else
                {
                    Debug.LogWarningFormat("EnemyWaveDataReader:Parse - Invalid entry={0}", entry);
                }
            }
            setting.groupList.Add(group);
        }
        return setting;
    }
}
