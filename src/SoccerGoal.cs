/*
 * Reveals an extra enemy spawn point each time the wave changes to one of the listed numbers, 6,
 * 11, 21 and 31 by default.
 */
using CalriRio;
using System.Collections.Generic;
using UnityEngine;

public class SoccerGoal : Singleton<SoccerGoal>
{
    [SerializeField]
    private List<int> _waveEnableNextSpawnPoint = new List<int>() { 6, 11, 21, 31 };

    private void OnEnable()
    {
        WaveManager.waveChangedEvent += CheckEnableSpawnPoint;
    }

    private void OnDisable()
    {
        WaveManager.waveChangedEvent -= CheckEnableSpawnPoint;
    }

    private void CheckEnableSpawnPoint(int currentWave, int dump)
    {
        if (_waveEnableNextSpawnPoint.Contains(currentWave))
        {
            EnemySpawnPointManager.ShowExtra();
        }
    }
}
