/*
 * Drives the game through its own UI handlers, as a player's taps would, and checks how each world
 * is entered, paged, bought, refused or won. Each test first calls Game.LaunchToMenu with a number
 * and then reads the static managers (StateManager, WorldManager, WaveManager, CurrencyManager and
 * others). Engine.RunFrames, RunSeconds and RunUntil let the game advance between steps. Four
 * helpers are shared: Part reads a screen's private field, BuildTower places a card's tower
 * through the map's click path, StartBattle goes from map to walking enemies, and Layout
 * fingerprints the built map.
 */
using System.Linq;
using CalriRio;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        /// <summary>A screen's serialized part (label, button...).</summary>
        static T Part<T>(object screen, string field)
        {
            // Reflection finds only non-public instance fields, so a wrong name makes GetField
            // return null and GetValue then throws; a field whose type is not T fails at the cast.
            return (T)screen.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen);
        }

        [Fact]
        public void EndlessEventButtonEntersEndlessAndItsBattleSpawnsEnemies()
        {
            // The port comes from the URI in the ServerSettings resource, or is the scheme's
            // default port when the URI names none; the finally block stops the server even when
            // an assertion throws.
            GameServer.Start(new System.Uri(Resources.Load<ServerSettings>("ServerSettings").domain).Port);
            try
            {
                Game.LaunchToMenu(6);
                Game.UI<UIMainMenu>().OnEventEndlessClick();
                Assert.True(Engine.RunUntil(() => WorldManager.currentWorldType == WorldType.Endless, 300));
                // Some frames pass before the start button is tapped, so the Endless world has
                // time to settle after the world type switches.
                Engine.RunFrames(30);

                Game.UI<UIStartButtons>().OnStartGameClick();
                Assert.Equal(State.PreGame, StateManager.currentState);
                Game.UI<UIPrepareGame>().OnStartGameClick();
                Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));
                Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));
                // Endless is the mode whose wave limit is int.MaxValue, in contrast to the 30 and
                // 25 checked in the dungeon and whale tests.
                Assert.Equal(int.MaxValue, WaveManager.maxWaves);
                Game.NoExceptions();
            }
            finally
            {
                GameServer.Stop();
            }
        }

        /// <summary>Builds the card's tower on a free top block of the map, as the player taps the block, then the card (in the tray that opens) twice.</summary>
        static void BuildTower(string cardName)
        {
            // Only TopBlock placement spots are tried, and the loop stops at the first one that
            // qualifies.
            foreach (ClickDetection block in Object.FindObjectsOfType<ClickDetection>().Where(b => b.placementType == CardData.PlacementType.TopBlock))
            {
                // The target is half a unit above the block's centre, which projects onto its top
                // face.
                Vector3 point = Camera.main.WorldToScreenPoint(block.transform.position + Vector3.up * 0.5f);
                RaycastHit hit;
                // The block qualifies only if a ray through that screen point, with range 1000 and
                // layer mask 4096, hits the block itself rather than something in front of it, and
                // no tower stands within 1.5 units of it, so a second call picks a different
                // block.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(point), out hit, 1000, 4096) && hit.transform == block.transform && !Tower.towerList.Any(t => Vector3.Distance(t.transform.position, block.transform.position) < 1.5f))
                {
                    // The screen point is divided by the resolution ratio before it becomes the
                    // mouse position.
                    Input.SetMousePosition(point / SettingManager.getResolutionRatio);
                    break;
                }
            }
            // The OnClick message reaches the first UIClickDetection found, which reads the mouse
            // position set above.
            Object.FindObjectOfType<UIClickDetection>().SendMessage("OnClick");
            Engine.RunFrames(2);
            // Slots inside a UIRushDeck are skipped, and First throws if the open tray has no card
            // with this name.
            UICardInGameSlot slot = Object.FindObjectsOfType<UICardInGameSlot>().First(s => s.GetComponentInParent<UIRushDeck>() == null && s.cardItem.cardData.name == cardName);
            slot.OnClick();
            Engine.RunFrames(2);
            // The same slot is tapped a second time after two frames, and two more frames pass so
            // the tower exists before the caller counts it.
            slot.OnClick();
            Engine.RunFrames(2);
        }

        [Fact]
        public void GoldRushButtonEntersGoldRushAndTwoBuiltTowersStartTheWaveWhoseChestPaysCoins()
        {
            Game.LaunchToMenu(41);
            Game.UI<UIMainMenu>().OnGoldRushClick();
            Assert.Equal(WorldType.GoldRush, WorldManager.currentWorldType);
            Engine.RunFrames(30);
            Assert.Equal(State.Game, StateManager.currentState);

            BuildTower("Ballista");
            BuildTower("Wood Block");
            Assert.Equal(2, Tower.count);
            // After the two towers are built, requiredTowerCount has dropped to 0, which lets
            // OnGoldRushStartClick start the run.
            Assert.Equal(0, GoldRushManager.requiredTowerCount);

            Game.UI<UIStartButtons>().OnGoldRushStartClick();
            Assert.True(GoldRushManager.isRunning);
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));

            // The wave's last enemy carries the chest, which opens when the wave is cleared: wave 1 pays 1 coin.
            int coins = CurrencyManager.coinCount;
            // Coins are sampled before the drop appears, so the check at the end counts only the
            // chest's payout.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<GoldRushDrop>() != null, 30 * 60));
            Assert.True(Engine.RunUntil(() => !GoldRushManager.isRunning, 30 * 120));
            Assert.Equal(coins + 1, CurrencyManager.coinCount);
            Game.NoExceptions();
        }

        /// <summary>From the shown map, the start button then the prepare screen's start, as the player taps them; runs until enemies walk.</summary>
        static void StartBattle()
        {
            Game.UI<UIStartButtons>().OnStartGameClick();
            // Tapping the first start button only moves the game to PreGame; the prepare screen's
            // start then has to reach State.Game.
            Assert.Equal(State.PreGame, StateManager.currentState);
            Game.UI<UIPrepareGame>().OnStartGameClick();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));
        }

        /// <summary>The blocks of the map built, as one string.</summary>
        static string Layout()
        {
            // The localPosition of each child of landHolderTF is joined with ";", in child order,
            // so two maps compare equal only if they have the same block positions in the same
            // order.
            return string.Join(";", MapGeneratorController.landHolderTF.Cast<Transform>().Select(t => t.localPosition.ToString()));
        }

        [Fact]
        public void DungeonScreenListsFloorsRefusesALockedOneAndFloorOneWonOpensFloorTwoOnAnotherMap()
        {
            Game.LaunchToMenu(16);
            Game.UI<UIMainMenu>().OnDungeonClick();
            UIDungeon screen = Game.UI<UIDungeon>();
            Assert.Equal(State.Dungeon, StateManager.currentState);
            Assert.True(screen.isShown);
            // This floors array is kept and used again after the screen is hidden and reopened, so
            // the same slot objects are checked for floor 2's lock.
            UIDungeonSlot[] floors = screen.GetComponentsInChildren<UIDungeonSlot>();
            Assert.Equal(5, floors.Length);
            Assert.Equal("Floor 1", Part<UILabel>(floors[0], "_nameLabel").text);
            Assert.False(Part<GameObject>(floors[0], "_lockGO").activeSelf);
            Assert.True(Part<GameObject>(floors[1], "_lockGO").activeSelf);

            // A locked floor is refused; Back returns to the menu.
            floors[1].OnClick();
            Assert.True(UIMessage.isInstanceShown);
            // The message is the only effect of the tap: no dungeon is entered, and it must be
            // confirmed before Back is tapped.
            Assert.Equal("Complete 1 dungeons to unlock.", UIMessage.currentMessage.content);
            Assert.False(DungeonManager.isInDungeon);
            Game.UI<UIMessage>().OnConfirmClick();
            screen.OnBackClick();
            Assert.Equal(State.MainMenu, StateManager.currentState);
            Assert.False(screen.isShown);

            // Floor 1: its detail shows over its map until the battle is prepared.
            Game.UI<UIMainMenu>().OnDungeonClick();
            floors[0].OnClick();
            Assert.Equal(WorldType.Dungeon, WorldManager.currentWorldType);
            // Choosing a floor switches the world to Dungeon while the state stays MainMenu and
            // the dungeon detail screen shows.
            Assert.Equal(State.MainMenu, StateManager.currentState);
            Assert.False(screen.isShown);
            Assert.True(Game.UI<UIDungeonDetail>().isShown);
            Assert.Equal("Floor 1", Part<UILabel>(Game.UI<UIDungeonDetail>(), "_nameLabel").text);
            Engine.RunFrames(30);
            // The map id is read after 30 frames, and the first layout is recorded so it can be
            // compared with floor 2's.
            Assert.Equal(874, WorldManager.currentMapId);
            string firstLayout = Layout();
            StartBattle();
            Assert.False(Game.UI<UIDungeonDetail>().isShown);
            Assert.Equal(30, WaveManager.maxWaves);

            // Won (its 30 waves cleared: 3 stars), then left from the ending: home, and floor 2 open.
            WorldManager.SetCurrentMapStarCount(3);
            GameManager.EndGame();
            Game.OpenChests(Game.UI<UIEnding>());
            Game.UI<UIEnding>().OnBackClick();
            // Three seconds pass for the return home to finish before the world type and dungeon
            // flags are read.
            Engine.RunSeconds(3);
            Assert.False(DungeonManager.isInDungeon);
            Assert.Equal(WorldType.Hometown, WorldManager.currentWorldType);
            // One completed dungeon is the count that the locked floor's message asked for, so
            // floor 2's lock clears.
            Assert.Equal(1, DungeonManager.completedDungeonCount);

            // Floor 2 builds another map.
            Game.UI<UIMainMenu>().OnDungeonClick();
            Assert.False(Part<GameObject>(floors[1], "_lockGO").activeSelf);
            floors[1].OnClick();
            Engine.RunFrames(30);
            Assert.Equal(WorldType.Dungeon, WorldManager.currentWorldType);
            Assert.Equal(312, WorldManager.currentMapId);
            Assert.NotEqual(firstLayout, Layout());
            Game.NoExceptions();
        }

        [Fact]
        public void WhaleIsBoughtInTheWorldScreenThenEnteredAndItsCampaignBattleWonOnTowersBuiltOnIt()
        {
            Game.LaunchToMenu(6);
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 100));
            ResourceManager.Add(ResourceType.Wood, 50);
            ResourceManager.Add(ResourceType.Stone, 30);
            ResourceManager.Add(ResourceType.Metal, 10);
            int gems = CurrencyManager.gemCount;
            UIWorld page = Game.UI<UIWorld>();
            Game.UI<UIMainMenu>().OnWorldsClick();
            Assert.Equal(State.WorldSelection, StateManager.currentState);
            // One Next from Hometown already shows the Whale, and it is still locked.
            page.OnNextWorldClick();
            Assert.Equal(WorldType.Whale, WorldManager.currentWorldType);
            Assert.False(WorldManager.isWorldUnlocked);

            // The buy button asks first; the confirmation lists what the world takes.
            page.OnBuyWorldClick();
            Assert.True(UIMessage.isInstanceShown);
            Assert.Equal("New World", UIMessage.currentMessage.title);
            Assert.Equal("50 Wood\n30 Stone\n10 Metal\n100 Gems", UIMessage.currentMessage.content);
            // Opening the confirmation charges nothing; gems and resources are taken only on
            // confirm.
            Assert.Equal(gems, CurrencyManager.gemCount);
            Game.UI<UIMessage>().OnConfirmClick();
            Assert.True(WorldManager.isWorldUnlocked);
            Assert.Equal(gems - 100, CurrencyManager.gemCount);
            // Wood drops to zero after the purchase, so all of it was spent on the world.
            Assert.Equal(0, ResourceManager.GetResourceAmount(ResourceType.Wood));

            Game.UI<UIWorld>().OnSelectWorldClick();
            Assert.Equal(State.MainMenu, StateManager.currentState);
            Engine.RunFrames(30);
            Assert.Equal(WorldType.Whale, WorldManager.currentWorldType);
            // The whale world brings its own WhaleWaveManager once its map has loaded.
            Assert.NotNull(Object.FindObjectOfType<WhaleWaveManager>());

            StartBattle();
            Assert.Equal(25, WaveManager.maxWaves);

            // Towers on the whale's build spots, on the campaign's first map. The flying attackers fly to
            // the house; an attacker stops to shoot each tower it passes (nothing else hurts a tower here)
            // till it falls, then flies on to shoot the house. The waves count on; the battle passed is
            // won: the campaign moves on and is saved.
            int map = WorldManager.currentMapId;
            Assert.Equal(1, map);
            BuildTower("Ballista");
            BuildTower("Ballista");
            Assert.Equal(2, Tower.count);
            // The wait ends as soon as any tower has lost health, that is, once its hp is below
            // 100.
            Assert.True(Engine.RunUntil(() => Tower.towerList.Any(t => t.hp < 100), 30 * 600));
            // At least one flying attacker that is not an EnemyDragon is in play.
            Assert.Contains(Object.FindObjectsOfType<EnemyFlyingAttack>(), e => !(e is EnemyDragon));
            Assert.True(Engine.RunUntil(() => Tower.count == 0, 30 * 120));
            Assert.True(Engine.RunUntil(() => House.instanceHp < House.instanceMaxHp, 30 * 60));
            // The battle must have reached at least wave 12 before it is passed.
            Assert.True(WaveManager.currentWave >= 12);
            Game.UI<UIInGame>().OnPassGameClick();
            Assert.True(Engine.RunUntil(() => !GameManager.isInGame, 300));
            Engine.RunFrames(30);
            Assert.True(EndingManager.lastGameResult.isVictory);
            // Winning advances the current map by exactly one, and the same id is saved under the
            // whale world's key.
            Assert.Equal(map + 1, WorldManager.currentMapId);
            Assert.Equal(map + 1, GameSaveManager.GetInt("whaleWorldCurrentMapId"));
            Game.NoExceptions();
        }

        [Fact]
        public void LockedWorldsAreRefused()
        {
            Game.LaunchToMenu(11);
            UIMainMenu menu = Game.UI<UIMainMenu>();
            // With this launch the Gold Rush tap shows a message and the world stays Hometown.
            menu.OnGoldRushClick();
            Assert.True(UIMessage.isInstanceShown);
            Assert.Equal(WorldType.Hometown, WorldManager.currentWorldType);
            // The dungeon tap leaves the state at MainMenu instead of opening the dungeon screen.
            menu.OnDungeonClick();
            Assert.Equal(State.MainMenu, StateManager.currentState);

            // The Whale with its resources but without the gems: nothing is taken, the world stays locked.
            ResourceManager.Add(ResourceType.Wood, 50);
            ResourceManager.Add(ResourceType.Stone, 30);
            ResourceManager.Add(ResourceType.Metal, 10);
            int gems = CurrencyManager.gemCount;
            // The test depends on the launch leaving fewer than 100 gems, so the whale cannot be
            // paid for.
            Assert.True(gems < 100);
            menu.OnWorldsClick();
            UIWorld page = Game.UI<UIWorld>();
            page.OnNextWorldClick();
            // For a locked world the go button is hidden and the buy button shown.
            Assert.False(Part<GameObject>(page, "_goButtonGO").activeSelf);
            Assert.True(Part<GameObject>(page, "_buyButtonGO").activeSelf);
            page.OnBuyWorldClick();
            Game.UI<UIMessage>().OnConfirmClick();
            // Confirming without enough gems shows a message in the QuickShop format, and no
            // resource or gem is spent.
            Assert.Equal(MessageFormat.QuickShop, UIMessage.currentMessage.format);
            Assert.False(WorldManager.isWorldUnlocked);
            Assert.Equal(gems, CurrencyManager.gemCount);
            Assert.Equal(50, ResourceManager.GetResourceAmount(ResourceType.Wood));
        }

        [Fact]
        public void WorldScreenPagesFromHometownToWhaleAndNoFurtherThenBack()
        {
            Game.LaunchToMenu(6);
            Game.UI<UIMainMenu>().OnWorldsClick();
            UIWorld page = Game.UI<UIWorld>();
            page.OnNextWorldClick();
            // A second Next from the Whale changes nothing, and its next button is hidden.
            page.OnNextWorldClick();
            Assert.Equal(WorldType.Whale, WorldManager.currentWorldType);
            Assert.Equal("Whale", Part<UILabel>(page, "_worldNameLabel").text);
            Assert.False(Part<GameObject>(page, "_nextButtonGO").activeSelf);

            page.OnPrevWorldClick();
            Assert.Equal(WorldType.Hometown, WorldManager.currentWorldType);
            Assert.Equal("Hometown", Part<UILabel>(page, "_worldNameLabel").text);
            Assert.True(Part<GameObject>(page, "_goButtonGO").activeSelf);
            // Back on Hometown the go button reads "Stay", and selecting it returns to the main
            // menu.
            Assert.Equal("Stay", Part<UILabel>(page, "_goLabel").text);
            page.OnSelectWorldClick();
            Assert.Equal(State.MainMenu, StateManager.currentState);
        }

        [Fact]
        public void WithoutArSupportTheArMenuIsRemovedAndTheArWorldNeverEntered()
        {
            Game.LaunchToMenu(11);
            // After this launch no UIARMenu and no ARKitManager object exist in the scene, and
            // ARKitManager.isOn is false.
            Assert.Null(Object.FindObjectOfType<UIARMenu>());
            Assert.Null(Object.FindObjectOfType<ARKitManager>());
            Assert.False(ARKitManager.isOn);
            Assert.Equal(WorldType.Hometown, WorldManager.currentWorldType);
            // The AR world still has a map model, so it is not being reached only because of the
            // missing AR objects above.
            Assert.NotNull(WorldManager.GetMapModelByType(WorldType.AR));
        }
    }
}
