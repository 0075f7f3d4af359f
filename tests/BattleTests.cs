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

        /// <summary>
        /// Launches a fresh save into the first battle and runs until the first wave is out; the cards given
        /// are owned first (a new card fills a free deck slot), so the battle's tray shows them.
        /// </summary>
        static void StartFirstBattle(params int[] cardIds)
        {
            // A fresh save, with the home town's maps read again from it (the manager keeps them statically).
            Game.Fresh();
            HometownManager.ReloadWorldItem();
            foreach (int id in cardIds)
            {
                CardManager.UnlockAddNewCard(id);
            }
            SceneManager.LoadScene("Loader");
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));
        }

        /// <summary>The point a tap on the block's surface aims at: inside its top (or, for a side face, the upper part of the face).</summary>
        static Vector3 TapPoint(ClickDetection block)
        {
            Vector3 point = block.transform.position + block.transform.up * 0.49f;
            return block.placementType == CardData.PlacementType.SideBlock ? point + Vector3.up * 0.3f : point;
        }

        /// <summary>Taps the block on the screen, as NGUI sends OnClick to the play field's tap catcher.</summary>
        static void Tap(ClickDetection block)
        {
            float ratio = SettingManager.getResolutionRatio;
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(TapPoint(block)) / ratio);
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
                    Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(TapPoint(b)));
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

            // The battle's gold label (the scene's, not the host's) follows two towers built in a row.
            UILabel golds = new GameObject("Golds", typeof(UILabel), typeof(UICoinLabel)).GetComponent<UILabel>();
            Build(Blocks(CardData.PlacementType.TopBlock)[1], "Ballista");
            Build(Blocks(CardData.PlacementType.TopBlock)[2], "Ballista");
            Assert.Equal(3, Tower.towerList.Count(t => !t.isHouseInstance));
            Assert.Equal("Golds: " + (int)BuildingGoldManager.goldCount, golds.text);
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

            // OK on the ending panel, once its earned chests are opened, goes back to the menu, with
            // map 2 unlocked and current.
            UIEnding ending = Object.FindObjectOfType<UIEnding>();
            Game.OpenChests(ending);
            ending.OnBackClick();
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

        /// <summary>The visible side face whose cell in front is nearest to the enemies' path.</summary>
        static ClickDetection FaceOverThePath()
        {
            int count = WaypointManager.GetWaypointCount(MapType.HOMETOWN);
            return Blocks(CardData.PlacementType.SideBlock)
                .OrderBy(f => Enumerable.Range(0, count).Min(i => Vector3.Distance(WaypointManager.GetPathWaypointPosition(0, i), f.transform.position + f.transform.up)))
                .First();
        }

        static bool AnEnemyHasHp(int hp)
        {
            return Object.FindObjectsOfType<Enemy>().Any(e => e.hp == hp);
        }

        [Fact]
        public void BeamTowersBuiltFromTheirCardsBurnEnemiesAndTheLaserHitsHarderEachTime()
        {
            // The fire tower's beam burns in pulses of its card's 12 damage: a Little Chicka (60 hp) goes to 48.
            StartFirstBattle(90);
            Build(Blocks(CardData.PlacementType.TopBlock)[0], "Fire Tower");
            Assert.True(Engine.RunUntil(() => AnEnemyHasHp(48), 1500));

            // The ice tower's frost (150) kills at once.
            StartFirstBattle(93);
            int kills = EnemyCounter.killCount;
            Build(Blocks(CardData.PlacementType.TopBlock)[0], "Ice Tower");
            Assert.True(Engine.RunUntil(() => EnemyCounter.killCount > kills, 1500));

            // The laser's first hit is its card's 80, and every hit after it 10 more: Little Chickas die
            // at -20, then -30.
            StartFirstBattle(31);
            System.Collections.Generic.List<int> hpAtDeath = new System.Collections.Generic.List<int>();
            UnityEngine.Events.UnityAction<Enemy> died = e => hpAtDeath.Add(e.hp);
            Enemy.enemyDiedEvent += died;
            try
            {
                Build(Blocks(CardData.PlacementType.TopBlock)[0], "Laser Tower");
                Assert.True(Engine.RunUntil(() => hpAtDeath.Count >= 2, 1500));
            }
            finally
            {
                Enemy.enemyDiedEvent -= died;
            }
            Assert.Equal(new[] { -20, -30 }, hpAtDeath.Take(2));
            Assert.DoesNotContain(Debug.logLines, line => line.StartsWith("[Exception]"));
        }

        [Fact]
        public void RockfallAndHammerBuiltOnAWallFaceHitTheEnemiesPassingBelow()
        {
            // A side card opens on a block's side face; the tower stands out from the face over the path.
            StartFirstBattle(13);
            ClickDetection face = FaceOverThePath();
            Build(face, "Rockfall");
            Tower rockfall = face.currentTowerGO.GetComponent<Tower>();
            Assert.Equal(13, rockfall.cardId);
            Assert.Equal(face.transform.up, rockfall.transform.up);
            // Rocks of the card's 25 damage.
            Assert.True(Engine.RunUntil(() => AnEnemyHasHp(35), 1500));

            // The hammer's smash (90) kills a Little Chicka at a blow.
            StartFirstBattle(45);
            Build(FaceOverThePath(), "Hammer");
            Assert.True(Engine.RunUntil(() => AnEnemyHasHp(-30), 1500));
            Assert.DoesNotContain(Debug.logLines, line => line.StartsWith("[Exception]"));
        }

        [Fact]
        public void TrapsSpinnersBombsAndWallsHurtOrStopTheEnemiesThatComeNear()
        {
            // Spikes on the path hurt each enemy walking over them by the card's 15.
            StartFirstBattle(25);
            Build(Blocks(CardData.PlacementType.Path)[0], "Spike Trap");
            Assert.True(Engine.RunUntil(() => AnEnemyHasHp(45), 1500));

            // The spinner's blades hit everything in its reach (35 a blow).
            StartFirstBattle(38);
            Build(Blocks(CardData.PlacementType.TopBlock)[0], "Spinner");
            Assert.True(Engine.RunUntil(() => AnEnemyHasHp(25), 1500));

            // A bomb blows up (120) when an enemy comes near, and is gone with it.
            StartFirstBattle(65);
            int kills = EnemyCounter.killCount;
            ClickDetection path = Blocks(CardData.PlacementType.Path)[0];
            Build(path, "Bomb");
            Tower bomb = path.currentTowerGO.GetComponent<Tower>();
            Assert.True(Engine.RunUntil(() => EnemyCounter.killCount > kills, 1500));
            Engine.RunSeconds(1f);
            Assert.DoesNotContain(bomb, Tower.towerList);
            Assert.Null(path.currentTowerGO);

            // A wall holds the enemies up: they stand and attack it, and the house is left alone.
            StartFirstBattle(62);
            Build(Blocks(CardData.PlacementType.Path)[0], "Wall");
            Tower wall = Tower.towerList.First(t => t.isWall);
            Assert.True(Engine.RunUntil(() => wall.hp < wall.maxHp, 1500));
            Enemy enemy = Object.FindObjectsOfType<Enemy>().OrderBy(e => PathLeft(e.transform.position)).First();
            Vector3 held = enemy.transform.position;
            Engine.RunSeconds(4f);
            Assert.Equal(held, enemy.transform.position);
            Assert.Equal(House.instanceMaxHp, House.instanceHp);
            Assert.DoesNotContain(Debug.logLines, line => line.StartsWith("[Exception]"));
        }

        [Fact]
        public void AGoldMineMakesGoldAtItsCardsRateAndItsNextLevelTwiceAsFast()
        {
            // No tower shoots here, so all gold after the build comes from the mines.
            StartFirstBattle(21, 22);
            ClickDetection[] blocks = Blocks(CardData.PlacementType.TopBlock);
            Build(blocks[0], "Gold Mine");
            int gold = (int)BuildingGoldManager.goldCount;
            Engine.RunSeconds(10f);
            // Gold Mine: range 0.5, a coin every 2 s.
            Assert.InRange((int)BuildingGoldManager.goldCount - gold, 4, 6);

            Build(blocks[1], "Gold Mine II");
            gold = (int)BuildingGoldManager.goldCount;
            Engine.RunSeconds(10f);
            // Both mines: 5 coins from the first, 10 from Gold Mine II (a coin a second).
            Assert.InRange((int)BuildingGoldManager.goldCount - gold, 14, 16);
        }
    }
}
