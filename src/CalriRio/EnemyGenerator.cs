/*
 * Spawns enemies from pooled prefabs loaded from Resources on first use and cached by prefab name,
 * keeping EnemyCounter in step with spawns and despawns. Spawn raises the counter before it asks
 * ObjectsGenerator for an instance, then initialises the Enemy component with its data and path
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalriRio
{
    public static class EnemyGenerator
    {
        private const string POOL_NAME = "Enemies";
        private const string PATH_RESOURCES_PREFABS = "Enemy/";

        private static Dictionary<string, Transform> _enemyDict = new Dictionary<string, Transform>();

        public static Enemy Spawn(EnemyData ed, Vector3 pos, int pathIndex = 0, int waypointIndex = 0)
        {
            if (ed == null)
            {
                Debug.LogWarning("EnemyGenerator:SpawnEnemy - EnemyData is null");
                return null;
            }

            // A name that fails to load is cached as null, so later spawns of that name skip the
            // load and reach the null check below.
            if (!_enemyDict.ContainsKey(ed.prefabName))
            {
                var prefab = Resources.Load<Transform>(PATH_RESOURCES_PREFABS + ed.prefabName);
                _enemyDict[ed.prefabName] = prefab;
            }

            EnemyCounter.AddEnemy(1);
            var tf = ObjectsGenerator.Spawn(_enemyDict[ed.prefabName], pos, POOL_NAME);
            if (tf == null)
            {
                Debug.LogErrorFormat("EnemyGenerator:Spawn - Prefab={0} not found!", ed.prefabName);
                return null;
            }

            var enemy = tf.GetComponent<Enemy>();
            if (enemy == null)
            {
                Debug.LogErrorFormat("EnemyGenerator:Spawn - {0} has no Enemy component!", ed.prefabName);
            }
            else
            {
                enemy.Init(ed, pathIndex, waypointIndex);
            }
            // The 1.3 scale is applied even when the instance has no Enemy component.
            tf.localScale = Vector3.one * 1.3f;

            return enemy;
        }

        public static void Despawn(Transform enemy)
        {
            ObjectsGenerator.Despawn(enemy, POOL_NAME);
            EnemyCounter.RemoveEnemy(1);
        }

        /// <summary>
        /// Unlike Despawn, the counter is set to zero here instead of being lowered per enemy.
        /// </summary>
        public static void DespawnAll()
        {
            ObjectsGenerator.DespawnAll(POOL_NAME);
            EnemyCounter.ResetCounter();
        }

        /// <summary>
        /// The enemy counter is not touched here.
        /// </summary>
        public static void DestroyAll()
        {
            ObjectsGenerator.DestroyAll(POOL_NAME);
        }
    }
}
