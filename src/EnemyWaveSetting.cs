using System.Collections.Generic;

/// <summary>
/// The authored waves of a map: one group a wave, each a list of enemy ids with their counts.
/// </summary>
public class EnemyWaveSetting
{
    public class RawData
    {
        public int id;
        public int count;
    }

    public class WaveGroup
    {
        public List<RawData> rawDataList = new List<RawData>();
    }

    public List<WaveGroup> groupList = new List<WaveGroup>();

    /// <summary>
    /// Waves past the last group replay the last group; null only when there is no group.
    /// </summary>
    public WaveGroup GetWaveGroupByIndex(int index)
    {
        if (groupList.Count == 0 || index < 0)
            return null;
        return groupList[System.Math.Min(index, groupList.Count - 1)];
    }
}
