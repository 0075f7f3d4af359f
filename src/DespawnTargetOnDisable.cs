/*
 * On disable, schedules the despawn of _targetTF into the _poolName pool through
 * TimeManager.CallOnNextFrame instead of despawning inside OnDisable.
 */
using UnityEngine;
using CalriRio;

public class DespawnTargetOnDisable : MonoBehaviour
{
    [SerializeField]
    Transform _targetTF;

    [SerializeField]
    string _poolName = "Towers";

    void OnDisable()
    {
        TimeManager.CallOnNextFrame(DespawnTarget);
    }

    void DespawnTarget()
    {
        ObjectsGenerator.Despawn(_targetTF, _poolName);
    }
}
