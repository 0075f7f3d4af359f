/*
 * Decides on each wave change whether a dragon or a zeppelin boss joins the wave, and spawns it
 * through the enemy generator. Awake hooks CheckWave to the wave event, and CheckWave hands the
 * wave number to CheckToSpawn. That method walks an else-if chain over AR mode, dungeon, world
 * type and map id, so the first matching rule decides and later rules are never tried. Passing
 * doSpawn as false returns the chosen data without spawning anything.
 */
using UnityEngine;

public class BossManager : MonoBehaviour {
    /// <summary>
    /// Enemy database ids that GetBossEnemyData looks up.
    /// </summary>
    private const int DRAGON_ID = 18;
    private const int DRAGON_HOMETOWN_EVERY = 25;
    private const int DRAGON_WHALE_EVERY = 50;

    private const int ZEPPELIN_ID = 27;
    private const int ZEPPELIN_HOMETOWN_FROM = 30;
    private const int ZEPPELIN_HOMETOWN_EVERY = 8;
    private const int ZEPPELIN_WHALE_EVERY = 25;
    private const int ZEPPELIN_AR_WAVE = 20;

    #region Start
    void Awake() {
        WaveManager.waveChangedEvent += CheckWave;
    }

    void OnDestroy() {
        WaveManager.waveChangedEvent -= CheckWave;
    }

    static void CheckWave(int waveNum, int dummy = 0) {
        CheckToSpawn(waveNum);
    }
    #endregion

    #region Main
    public static bool shouldSpawnDragon {
        get {
            return WorldManager.currentWorldType == WorldType.Hometown && 
                   WorldManager.currentMapId % DRAGON_HOMETOWN_EVERY == 0;
        }
    }

    public static EnemyData CheckToSpawn(int waveNum, bool doSpawn = true) {
        EnemyData enemyData = null;
        // AR takes priority: while AR is on, wave 20 gets the zeppelin in any world.
        if (ARKitManager.isOn && waveNum == ZEPPELIN_AR_WAVE) {
            enemyData = GetZeppelinEnemyData();

        } else if (DungeonManager.isInDungeon && (waveNum % 10 == 0) && waveNum > 5) {
            // Dungeons get the dragon on waves 10, 20, 30 and so on; the wave > 5 test excludes
            // wave 0.
            enemyData = GetDragonEnemyData();

        } else if (shouldSpawnDragon) { 
            // Dragon hometown maps stop the chain here, so the hometown rules below never apply to
            // maps 25, 50 or 75; with 30 waves the dragon comes on wave 24.
            if (waveNum == Mathf.RoundToInt(WaveManager.maxWaves * 0.8f)) {
                enemyData = GetDragonEnemyData();
            }

        } else if (WorldManager.currentWorldType == WorldType.Whale) {
            // Map 50 also divides by 25, but it gets the dragon at half the waves and never the
            // zeppelin; maps 25 and 75 get the zeppelin at 60%, for example wave 12 of 20.
            if (WorldManager.currentMapId % DRAGON_WHALE_EVERY == 0) {
                if (waveNum == (int)(WaveManager.maxWaves * .5f)) {
                    enemyData = GetDragonEnemyData();
                }

            } else if (WorldManager.currentMapId % ZEPPELIN_WHALE_EVERY == 0) {
                if (waveNum == (int)(WaveManager.maxWaves * .6f)) {
                    enemyData = GetZeppelinEnemyData();
                }
            }   
        
        } else if (WorldManager.currentWorldType == WorldType.Hometown) {
            var mapId = WorldManager.currentMapId;
            if (mapId > ZEPPELIN_HOMETOWN_FROM && mapId % ZEPPELIN_HOMETOWN_EVERY == 0) {
                if (waveNum == (int)(WaveManager.maxWaves * .6f)) {
                    enemyData = GetZeppelinEnemyData();
                }

            } else if (mapId > 100 && mapId % DRAGON_WHALE_EVERY > 5) {
                // On maps over 100 whose remainder by 50 is above 5, the remainder by 7 picks the
                // boss: map 107 gives 2, so a zeppelin comes at 70%; map 109 gives 4, so a dragon
                // comes at half.
                if (mapId % 7 == 2) {
                    if (waveNum == (int)(WaveManager.maxWaves * .7f)) {
                        enemyData = GetZeppelinEnemyData();
                    }

                } else if (mapId % 7 == 4) {
                    if (waveNum == (int)(WaveManager.maxWaves * .5f)) {
                        enemyData = GetDragonEnemyData();
                    }
                }
            }
        }

        if (enemyData != null && doSpawn) CalriRio.EnemyGenerator.Spawn(enemyData, Vector3.one * 1000);

        return enemyData;
    }

    public static EnemyData GetBossEnemyData(int enemyId) {
        return EnemyDatabase.GetData(enemyId);
    }

    public static EnemyData GetZeppelinEnemyData() {
        return GetBossEnemyData(ZEPPELIN_ID);
    }

    public static EnemyData GetDragonEnemyData() {
        return GetBossEnemyData(DRAGON_ID);
    }
    #endregion
}
