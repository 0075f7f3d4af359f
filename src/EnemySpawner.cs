/*
 * Spawns the monster prefab at its own position in FixedUpdate at waveRate per second, adding one
 * to EnemyCounter each time; AddDelay holds back the next spawn until duration seconds from now.
 */
using CalriRio;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public Transform monster;

    public float waveRate = 1.0f;

    private float _nextSpawnTime;
    private Transform _myTF;

    void OnEnable()
    {
        if (monster == null)
        {
            Debug.LogError("No monster in enemy spawner, destroying self");
            Destroy(this);
        }
        _myTF = transform;
    }

    public void AddDelay(float duration)
    {
        _nextSpawnTime = Time.time + duration;
    }

    void FixedUpdate()
    {
        if (Time.time > _nextSpawnTime)
        {
            ObjectsGenerator.SpawnLots(monster, _myTF.position);
            EnemyCounter.AddEnemy();
            // waveRate 0.5 gives one spawn every two seconds.
            _nextSpawnTime = Time.time + (1f / waveRate);
        }
    }
}
