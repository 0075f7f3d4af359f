using System.Collections.Generic;
using System.Linq;
using CalriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        /// <summary>A fresh save whose first maps are cleared (3 stars each), loaded as a restored save, then the game started to the main menu.</summary>
        static void LaunchWithMaps(int maps)
        {
            Game.Fresh();
            // What a new process starts with: no dungeon chosen, no battle running.
            DungeonManager.ClearDungeon();
            GameManager.isInGame = false;
            Dictionary<int, int> stars = new Dictionary<int, int>();
            for (int i = 1; i <= maps; i++)
            {
                stars.Add(i, 3);
            }
            GameSaveManager.SetIntDictionary("mapStarsDict", stars);
            GameSaveManager.LoadPlayGameCenterGameSave();
            SceneManager.LoadScene("Loader");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Main" && !SceneManager.GetSceneByName("Loader").isLoaded, 300));
            Engine.RunFrames(30);
            Assert.Equal(State.MainMenu, StateManager.currentState);
        }

        static T Screen<T>() where T : Component
        {
            return GameObject.Find("UI Root").GetComponentInChildren<T>(true);
        }

        /// <summary>A screen's serialized part (label, button...).</summary>
        static T Part<T>(object screen, string field)
        {
            return (T)screen.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen);
        }

        static void AssertNoException()
        {
            Assert.DoesNotContain(Debug.logLines, line => line.StartsWith("[Exception]"));
        }

        [Fact]
        public void EndlessEventButtonEntersEndlessAndItsBattleSpawnsEnemies()
        {
            GameServer.Start(new System.Uri(Resources.Load<ServerSettings>("ServerSettings").domain).Port);
            try
            {
                LaunchWithMaps(5);
                Screen<UIMainMenu>().OnEventEndlessClick();
                Assert.True(Engine.RunUntil(() => WorldManager.currentWorldType == WorldType.Endless, 300));
                Engine.RunFrames(30);

                Screen<UIStartButtons>().OnStartGameClick();
                Assert.Equal(State.PreGame, StateManager.currentState);
                Screen<UIPrepareGame>().OnStartGameClick();
                Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));
                Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));
                Assert.Equal(int.MaxValue, WaveManager.maxWaves);
                AssertNoException();
            }
            finally
            {
                GameServer.Stop();
            }
        }
            /// <summary>Builds the card's tower on a free top block of the map, as the player taps the block, then the card (in the tray that opens) twice.</summary>
        static void BuildTower(string cardName)
        {
            foreach (ClickDetection block in Object.FindObjectsOfType<ClickDetection>().Where(b => b.placementType == CardData.PlacementType.TopBlock))
            {
                Vector3 point = Camera.main.WorldToScreenPoint(block.transform.position + Vector3.up * 0.5f);
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(point), out hit, 1000, 4096) && hit.transform == block.transform && !Tower.towerList.Any(t => Vector3.Distance(t.transform.position, block.transform.position) < 1.5f))
                {
                    Input.SetMousePosition(point / SettingManager.getResolutionRatio);
                    break;
                }
            }
            Object.FindObjectOfType<UIClickDetection>().SendMessage("OnClick");
            Engine.RunFrames(2);
            UICardInGameSlot slot = Object.FindObjectsOfType<UICardRushSlot>().First(s => s.GetComponentInParent<UIRushDeck>() == null && s.cardItem.cardData.name == cardName);
            slot.OnClick();
            Engine.RunFrames(2);
            slot.OnClick();
            Engine.RunFrames(2);
        }

        [Fact]
        public void GoldRushButtonEntersGoldRushAndTwoBuiltTowersStartTheWave()
        {
            LaunchWithMaps(40);
            Screen<UIMainMenu>().OnGoldRushClick();
            Assert.Equal(WorldType.GoldRush, WorldManager.currentWorldType);
            Engine.RunFrames(30);
            Assert.Equal(State.Game, StateManager.currentState);

            BuildTower("Ballista");
            BuildTower("Wood Block");
            Assert.Equal(2, Tower.count);
            Assert.Equal(0, GoldRushManager.requiredTowerCount);

            Screen<UIStartButtons>().OnGoldRushStartClick();
            Assert.True(GoldRushManager.isRunning);
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));
            AssertNoException();
        }
            /// <summary>From the shown map, the start button then the prepare screen's start, as the player taps them; runs until enemies walk.</summary>
        static void StartBattle()
        {
            Screen<UIStartButtons>().OnStartGameClick();
            Assert.Equal(State.PreGame, StateManager.currentState);
            Screen<UIPrepareGame>().OnStartGameClick();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));
        }

        [Fact]
        public void DungeonButtonThenADungeonBuildsItsMapAndItsBattleRuns()
        {
            LaunchWithMaps(15);
            Screen<UIMainMenu>().OnDungeonClick();
            Assert.Equal(State.Dungeon, StateManager.currentState);

            // The dungeon screen's choice.
            DungeonManager.EnterDungeon(new DungeonData(3));
            Assert.Equal(WorldType.Dungeon, WorldManager.currentWorldType);
            Assert.Equal(State.MainMenu, StateManager.currentState);
            Engine.RunFrames(30);

            StartBattle();
            Assert.Equal(30, WaveManager.maxWaves);
            AssertNoException();
        }

        [Fact]
        public void WhaleIsBoughtInTheWorldScreenThenEnteredAndItsCampaignBattleRuns()
        {
            LaunchWithMaps(5);
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 100));
            ResourceManager.Add(ResourceType.Wood, 50);
            ResourceManager.Add(ResourceType.Stone, 30);
            ResourceManager.Add(ResourceType.Metal, 10);
            int gems = CurrencyManager.gemCount;
            UIWorld page = Screen<UIWorld>();
            Screen<UIMainMenu>().OnWorldsClick();
            Assert.Equal(State.WorldSelection, StateManager.currentState);
            page.OnNextWorldClick();
            Assert.Equal(WorldType.Whale, WorldManager.currentWorldType);
            Assert.False(WorldManager.isWorldUnlocked);

            // The buy button asks first; the confirmation lists what the world takes.
            page.OnBuyWorldClick();
            Assert.True(UIMessage.isInstanceShown);
            Assert.Equal("New World", UIMessage.currentMessage.title);
            Assert.Equal("50 Wood\n30 Stone\n10 Metal\n100 Gems", UIMessage.currentMessage.content);
            Assert.Equal(gems, CurrencyManager.gemCount);
            Screen<UIMessage>().OnConfirmClick();
            Assert.True(WorldManager.isWorldUnlocked);
            Assert.Equal(gems - 100, CurrencyManager.gemCount);
            Assert.Equal(0, ResourceManager.GetResourceAmount(ResourceType.Wood));

            Screen<UIWorld>().OnSelectWorldClick();
            Assert.Equal(State.MainMenu, StateManager.currentState);
            Engine.RunFrames(30);
            Assert.Equal(WorldType.Whale, WorldManager.currentWorldType);
            Assert.NotNull(Object.FindObjectOfType<WhaleWaveManager>());

            StartBattle();
            Assert.Equal(25, WaveManager.maxWaves);

            // A won battle (the bonus wave's star) moves the campaign on and saves it.
            int map = WorldManager.currentMapId;
            WorldManager.SetCurrentMapStarCount(1);
            GameManager.EndGame();
            Engine.RunFrames(30);
            Assert.Equal(map + 1, WorldManager.currentMapId);
            Assert.Equal(map + 1, GameSaveManager.GetInt("whaleWorldCurrentMapId"));
            AssertNoException();
        }
            [Fact]
        public void LockedWorldsAreRefused()
        {
            LaunchWithMaps(10);
            UIMainMenu menu = Screen<UIMainMenu>();
            menu.OnGoldRushClick();
            Assert.True(UIMessage.isInstanceShown);
            Assert.Equal(WorldType.Hometown, WorldManager.currentWorldType);
            menu.OnDungeonClick();
            Assert.Equal(State.MainMenu, StateManager.currentState);

            // The Whale with its resources but without the gems: nothing is taken, the world stays locked.
            ResourceManager.Add(ResourceType.Wood, 50);
            ResourceManager.Add(ResourceType.Stone, 30);
            ResourceManager.Add(ResourceType.Metal, 10);
            int gems = CurrencyManager.gemCount;
            Assert.True(gems < 100);
            menu.OnWorldsClick();
            UIWorld page = Screen<UIWorld>();
            page.OnNextWorldClick();
            Assert.False(Part<GameObject>(page, "_goButtonGO").activeSelf);
            Assert.True(Part<GameObject>(page, "_buyButtonGO").activeSelf);
            page.OnBuyWorldClick();
            Screen<UIMessage>().OnConfirmClick();
            Assert.Equal(MessageFormat.QuickShop, UIMessage.currentMessage.format);
            Assert.False(WorldManager.isWorldUnlocked);
            Assert.Equal(gems, CurrencyManager.gemCount);
            Assert.Equal(50, ResourceManager.GetResourceAmount(ResourceType.Wood));
        }

        [Fact]
        public void WorldScreenPagesFromHometownToWhaleAndNoFurtherThenBack()
        {
            LaunchWithMaps(5);
            Screen<UIMainMenu>().OnWorldsClick();
            UIWorld page = Screen<UIWorld>();
            page.OnNextWorldClick();
            page.OnNextWorldClick();
            Assert.Equal(WorldType.Whale, WorldManager.currentWorldType);
            Assert.Equal("Whale", Part<UILabel>(page, "_worldNameLabel").text);
            Assert.False(Part<GameObject>(page, "_nextButtonGO").activeSelf);

            page.OnPrevWorldClick();
            Assert.Equal(WorldType.Hometown, WorldManager.currentWorldType);
            Assert.Equal("Hometown", Part<UILabel>(page, "_worldNameLabel").text);
            Assert.True(Part<GameObject>(page, "_goButtonGO").activeSelf);
            Assert.Equal("Stay", Part<UILabel>(page, "_goLabel").text);
            page.OnSelectWorldClick();
            Assert.Equal(State.MainMenu, StateManager.currentState);
        }

        [Fact]
        public void WithoutArSupportTheArMenuIsRemovedAndTheArWorldNeverEntered()
        {
            LaunchWithMaps(10);
            Assert.Null(Object.FindObjectOfType<UIARMenu>());
            Assert.Null(Object.FindObjectOfType<ARKitManager>());
            Assert.False(ARKitManager.isOn);
            Assert.Equal(WorldType.Hometown, WorldManager.currentWorldType);
            Assert.NotNull(WorldManager.GetMapModelByType(WorldType.AR));
        }
    }
}
