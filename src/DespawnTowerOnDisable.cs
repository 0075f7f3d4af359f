/*
 * On disable, schedules _tower.Despawn(true) through TimeManager.CallOnNextFrame instead of
 * calling it inside OnDisable.
 */
using UnityEngine;
using CalriRio;

public class DespawnTowerOnDisable : MonoBehaviour
{
    [SerializeField]
    Tower _tower;

    void OnDisable()
    {
        TimeManager.CallOnNextFrame(DespawnTower);
    }

    void DespawnTower()
    {
        _tower.Despawn(true);
    }
}
