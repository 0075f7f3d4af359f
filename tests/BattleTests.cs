using System.Linq;
using CalriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The battle on the home-town maps: waves on the path, towers built from cards, firing, the
    /// house, the ending, speed and pause.
    /// </summary>
    public class BattleTests
    {
        const int GroundMask = 1 << 12;

        /// <summary>Launches a fresh save into the first battle and runs until the first wave is out.</summary>
        static void StartFirstBattle()
        {
            // A fresh save, with the home town's maps read again from it (the manager keeps them statically).
            Game.Fresh();
            HometownManager.ReloadWorldItem();
            SceneManager.LoadScene("Loader");
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));
        }

        /// <summary>Taps the block on the screen, as NGUI sends OnClick to the play field's tap catcher.</summary>
        static void Tap(ClickDetection block)
        {
            float ratio = SettingManager.getResolutionRatio;
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(block.transform.position + Vector3.up * 0.49f) / ratio);
            Object.FindObjectOfType<UIClickDetection>().SendMessage("OnClick");
            Engine.RunFrames(2);
        }

        /// <summary>Blocks of the placement that a tap at their top reaches first, nearest to the path's middle first.</summary>
        static ClickDetection[] Blocks(CardData.PlacementType placement)
        {
            Vector3 middle = WaypointManager.GetPathWaypointPosition(0, WaypointManager.GetWaypointCount(MapType.HOMETOWN) / 2);
            return Object.FindObjectsOfType<ClickDetection>()
                .Where(b => b.placementType == placement && b.GetComponent<Tower>() == null && b.IsLandAvailable())
                .Where(b =>
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(b.transform.position + Vector3.up * 0.49f));
                    return Physics.Raycast(ray, out hit, 1000f, GroundMask) && hit.transform == b.transform;
                })
                .OrderBy(b => Vector3.Distance(b.transform.position, middle)).ToArray();
        }

        /// <summary>The length of the path from the waypoint nearest to position on to the house.</summary>
        static float PathLeft(Vector3 position)
        {
            int count = WaypointManager.GetWaypointCount(MapType.HOMETOWN);
            int nearest = Enumerable.Range(0, count).OrderBy(i => Vector3.Distance(WaypointManager.GetPathWaypointPosition(0, i), position)).First();
            return Enumerable.Range(nearest, count - 1 - nearest).Sum(i => Vector3.Distance(WaypointManager.GetPathWaypointPosition(0, i), WaypointManager.GetPathWaypointPosition(0, i + 1)));
        }

        static UICardInGameSlot Card(string name)
        {
            return Object.FindObjectOfType<UITowerControl>().GetComponentsInChildren<UICardInGameSlot>(true).First(s => s.cardItem.cardData.name == name);
        }

        /// <summary>Taps the block, then the card twice (preview, then confirm), as the player does.</summary>
        static void Build(ClickDetection block, string card)
        {
            Tap(block);
            Card(card).SendMessage("OnClick");
            Engine.RunFrames(3);
            Card(card).SendMessage("OnClick");
            Engine.RunFrames(2);
        }

        [Fact]
        public void AWaveOfTheMapSpawnsAtThePathStartAndWalksTowardsTheHouse()
        {
            StartFirstBattle();

            // Map 1's first authored wave is three Little Chickas, on the generated path from the spawn point.
            Vector3 start = WaypointManager.GetPathWaypointPosition(0, 0);
            Assert.Equal(start, EnemySpawnPointManager.GetSpawnPointPosition(0));
            Enemy enemy = Object.FindObjectsOfType<Enemy>()[0];
            Assert.Equal("Little Chicka", enemy.enemyData.name);
            Assert.True(Vector3.Distance(start, enemy.transform.position) < 0.5f);
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length == 3, 600));

            float before = PathLeft(enemy.transform.position);
            Engine.RunSeconds(8f);
            Assert.True(PathLeft(enemy.transform.position) < before - 4f);
            Assert.Equal(2, (int)WaveManager.currentWave);
        }

        [Fact]
        public void ABallistaBuiltFromItsCardCostsGoldAndShootsEnemiesForGoldAndKills()
        {
            StartFirstBattle();
            Engine.RunSeconds(2f);
            Assert.Equal(200, (int)BuildingGoldManager.goldCount);

            ClickDetection block = Blocks(CardData.PlacementType.TopBlock)[0];
            Build(block, "Ballista");

            Tower tower = block.currentTowerGO.GetComponent<Tower>();
            Assert.Equal(1, tower.cardId);
            Assert.Contains(tower, Tower.towerList);
            Assert.Equal(190, (int)BuildingGoldManager.goldCount);

            // Bolts kill Little Chickas (60 hp, 10 a bolt), each dropping 1 gold.
            Assert.True(Engine.RunUntil(() => EnemyCounter.killCount >= 2, 1500));
            Assert.Equal(190 + EnemyCounter.killCount, (int)BuildingGoldManager.goldCount);
            Assert.DoesNotContain(Debug.logLines, line => line.StartsWith("[Exception]") || line.Contains("bulletTF=null"));
        }

        [Fact]
        public void ACardIsRefusedWhereItMayNotStandOrWhenGoldIsShort()
        {
            StartFirstBattle();

            // A ballista stands only on a top block: on a path block its card may not build.
            Tap(Blocks(CardData.PlacementType.Path)[0]);
            Card("Ballista").SendMessage("OnClick");
            Card("Ballista").SendMessage("OnClick");
            Engine.RunFrames(3);
            Assert.DoesNotContain(Tower.towerList, t => !t.isHouseInstance);
            Assert.Contains(Debug.logLines, line => line.Contains("Select a top surface to build"));

            // Short of gold, nothing is built.
            BuildingGoldManager.EmptyGold();
            ClickDetection other = Blocks(CardData.PlacementType.TopBlock)[0];
            Build(other, "Ballista");
            Assert.Null(other.currentTowerGO);
            Assert.Equal(0, (int)BuildingGoldManager.goldCount);
            Assert.Contains(Debug.logLines, line => line.Contains("No enough golds"));
        }

        [Fact]
        public void EnemiesAtTheHouseDamageItAndALostHouseEndsInDefeat()
        {
            StartFirstBattle();

            Assert.True(Engine.RunUntil(() => House.instanceHp < House.instanceMaxHp, 3000));

            // The player leaves the map: the house falls without a revive and the battle is lost.
            Object.FindObjectOfType<UIInGame>().OnExitClick();
            Object.FindObjectOfType<UIMessage>().SendMessage("OnConfirmClick");
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.EndGame, 300));
            Assert.False(EndingManager.lastGameResult.isVictory);
            Assert.False(GameManager.isInGame);
            Assert.False(HometownManager.IsMapUnlocked(2));
            Assert.Empty(Object.FindObjectsOfType<Enemy>());
        }

        [Fact]
        public void ClearingAllWavesIsAVictoryThatUnlocksTheNextMapAndReturnsToTheMenu()
        {
            StartFirstBattle();

            foreach (ClickDetection block in Blocks(CardData.PlacementType.TopBlock).Take(8))
            {
                Build(block, "Ballista");
            }
            Object.FindObjectOfType<UIInGame>().OnFastForwardClick();

            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.EndGame, 20000));
            Assert.True(EndingManager.lastGameResult.isVictory);
            Assert.Equal(1, EndingManager.lastGameResult.mapId);
            Assert.True(EndingManager.lastGameResult.starCount >= 1);

            // OK on the ending panel goes back to the menu, with map 2 unlocked and current.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UIEnding>() != null, 300));
            Object.FindObjectOfType<UIEnding>().OnBackClick();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.MainMenu, 300));
            Assert.True(HometownManager.IsMapUnlocked(2));
            Assert.Equal(2, HometownManager.currentMapId);
            Assert.Equal(1f, Time.timeScale);

            // Leaves no unlocked map behind in the home town's static state for the next test.
            Game.Fresh();
            HometownManager.ReloadWorldItem();
        }

        [Fact]
        public void FastForwardDoublesTheSpeedAndPauseStopsTheBattleUntilResumed()
        {
            StartFirstBattle();
            UIInGame ui = Object.FindObjectOfType<UIInGame>();

            ui.OnFastForwardClick();
            Assert.Equal(2f, Time.timeScale);
            Enemy enemy = Object.FindObjectsOfType<Enemy>()[0];

            ui.OnPauseClick();
            Assert.Equal(0f, Time.timeScale);
            Vector3 paused = enemy.transform.position;
            float time = Time.time;
            Engine.RunSeconds(3f);
            Assert.Equal(paused, enemy.transform.position);
            Assert.Equal(time, Time.time);

            // Resuming keeps the chosen speed; a second press goes back to x1.
            ui.OnResumeClick();
            Assert.Equal(2f, Time.timeScale);
            Engine.RunSeconds(1f);
            Assert.NotEqual(paused, enemy.transform.position);
            ui.OnFastForwardClick();
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
