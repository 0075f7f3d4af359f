/*
 * Drives the game end to end through its static managers. Each test starts it with a Game helper
 * (Fresh, Launch or LaunchToMenu), acts through the same calls its screens and managers make, then
 * asserts on the statics and on named children of the UI screens. Relaunch copies the current
 * run's saved files into a new folder, resets the engine, points the persistent data path at the
 * copy and reloads the save, so values read afterwards come from disk and not from memory. All
 * state is static, so the assembly turns off parallel test runs, and the one handler added to a
 * static event is removed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CalriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's core: the save game, the databases, the states, the message box, a tweened
    /// screen, and the settings.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Launches the game again on what the last run wrote to disk: a new engine, the save files
        /// copied to a new folder, and the game's own reload of the save (what a new process does).
        /// </summary>
        static void Relaunch()
        {
            // A new folder named by a Guid in "N" format (32 hex digits, no hyphens), so File.Copy
            // never meets an existing target and throws.
            string path = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            foreach (string file in Directory.GetFiles(Application.persistentDataPath))
            {
                File.Copy(file, Path.Combine(path, Path.GetFileName(file)));
            }
            Engine.Reset();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
            // The reload has to come after the variable is switched; otherwise it would read the
            // old folder and the relaunch would prove nothing about the copy.
            GameSaveManager.LoadPlayGameCenterGameSave();
            // The reset also cleared the scene registrations, so Loader can only be loaded after
            // they are registered again.
            Host.Scenes.Register();
            SceneManager.LoadScene("Loader");
            // This is the same end condition as Game.Launch: Main is the active scene and Loader
            // is unloaded, within the limit of 300.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Main" && !SceneManager.GetSceneByName("Loader").isLoaded, 300));
            Engine.RunFrames(2);
        }

        [Fact]
        public void CoinsAndUnlockedMapsAreKeptAcrossARelaunch()
        {
            // A fresh save starts the first battle at once, so the state reaches Game and not the
            // main menu.
            Game.Launch();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));

            // The first map is won with three stars and its coins are paid, as the ending does.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Coin, 250));
            HometownManager.CheckStarCount(3);
            HometownManager.CheckUnlockNextMap();
            Engine.RunFrames(2);

            Relaunch();
            // Each of these values holds only if the save written before Relaunch reached the
            // copied files.
            Assert.Equal(250, CurrencyManager.coinCount);
            Assert.Equal(2, HometownManager.unlockedMapCount);
            Assert.Equal(3, HometownManager.GetStarCount(1));
            Assert.Equal(2, HometownManager.currentMapId);
            // With a second map unlocked the game waits at the main menu.
            Engine.RunSeconds(3f);
            Assert.Equal(State.MainMenu, StateManager.currentState);
            Game.NoExceptions();
        }

        [Fact]
        public void AMapBehindTheUnlockTimerIsOpenedWithGemsAndItsPanelGoes()
        {
            // LaunchToMenu(10) gives maps 1 to 9 three stars and map 10 none, so the current map
            // starts at 10. Clearing it moves the current map to 11, whose unlock panel then
            // appears.
            Game.LaunchToMenu(10);
            HometownManager.CheckStarCount(3);
            HometownManager.CheckUnlockNextMap();
            Engine.RunFrames(2);
            Assert.Equal(11, HometownManager.currentMapId);
            UIUnlockMap panel = Game.UI<UIUnlockMap>();
            Assert.True(panel.isShown);

            // Exactly the unlock price is added. A gem count of 0 afterwards therefore shows that
            // the whole price was taken, no more and no less.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, Constants.MAP_UNLOCK_GEMS));
            panel.OnCurrencyUnlockMapClick();
            Engine.RunSeconds(2f);
            Assert.True(HometownManager.IsMapUnlocked(11));
            Assert.Equal(0, CurrencyManager.gemCount);
            Assert.False(panel.isShown);
            Game.NoExceptions();
        }

        [Fact]
        public void TheDatabasesAreReadFromTheDataFilesWithTheirRanksEvolveChainsAndWorlds()
        {
            // Fresh loads no scene, so everything here comes from the databases reading their data
            // files.
            Game.Fresh();

            List<CardData> rankOne = CardDatabase.GetDatasByRank(1);
            Assert.Equal(new[] { 1, 5, 13, 17, 25, 90 }, rankOne.ConvertAll(c => c.id).ToArray());
            Assert.Equal(4, CardDatabase.GetData(1).GetMaxRank());
            Assert.Equal(7, CardDatabase.GetData(31).GetMaxRank());
            Assert.Equal(Rarity.Common, CardDatabase.GetData(1).rarity);
            Assert.Null(CardDatabase.GetDatasByRank(99));

            WorldData whale = WorldDatabase.GetData(WorldType.Whale);
            Assert.Equal(20, whale.maxLevel);
            Assert.Equal(ItemType.Gem, whale.cost.itemType);
            Assert.Equal(100, whale.cost.amount);
            Assert.Equal(3, whale.resourceRequiredList.Count);
            // Hometown reports a maxLevel of -1, whereas Whale has a finite cap of 20.
            Assert.Equal(-1, WorldDatabase.GetData(WorldType.Hometown).maxLevel);

            // A row as the database feeds it: kept only when enabled, and refused when short or unparsable.
            string row = "1,Ballista,Shoots bolts.,Ballista1,Ballista1,Ballista,1,2,TopBlock,10,2,1,10,5,100,1,";
            CardData card = new CardData();
            Assert.True(card.FeedData((row + "1").Split(',')));
            Assert.Equal(CardData.Group.Ballista, card.group);
            Assert.Equal(3f, card.buildCostDelta);
            // With a last field of "0", FeedData returns false even though every other field
            // parses.
            Assert.False(new CardData().FeedData((row + "0").Split(',')));
            Assert.False(new CardData().FeedData("1,Ballista,Shoots bolts.".Split(',')));
            // ",10,2,1," occurs once in the row, so only the tenth field becomes "ten". That
            // single unparsable number is enough for FeedData to refuse the row.
            Assert.False(new CardData().FeedData((row.Replace(",10,2,1,", ",ten,2,1,") + "1").Split(',')));
        }

        [Fact]
        public void GoingBackToTheMenuRaisesTheStateEventOnceAndTheMasksMatch()
        {
            Game.Launch();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));
            UIInGame inGame = Game.UI<UIInGame>();
            Assert.True(inGame.isShown);

            List<State> raised = new List<State>();
            UnityEngine.Events.UnityAction<State> record = raised.Add;
            // stateChangedEvent is static and lives on into later tests. The finally block removes
            // the handler even when a call or assert throws.
            StateManager.stateChangedEvent += record;
            try
            {
                GameManager.BackToMainMenu();
                StateManager.Set(State.MainMenu);
            }
            finally
            {
                StateManager.stateChangedEvent -= record;
            }

            Assert.Equal(new[] { State.MainMenu }, raised.ToArray());
            Assert.False(inGame.isShown);
            Assert.True(StateManager.Compare(State.MainMenu));
            // The int overload takes a bit mask with one bit per state at 1 << (int)state. It
            // matches when the current state's bit is set, so Game|MainMenu matches and Game alone
            // does not.
            Assert.True(StateManager.Compare((1 << (int)State.Game) | (1 << (int)State.MainMenu)));
            Assert.False(StateManager.Compare(1 << (int)State.Game));
        }

        static string Label(Component screen, string field)
        {
            // Transform.Find looks up the child by the given name or path. If it is missing, Find
            // returns null and GetComponent throws.
            return screen.transform.Find(field).GetComponent<UILabel>().text;
        }

        [Fact]
        public void AMessageShowsItsTitleAndContentAndItsConfirmButtonRunsTheCallbackAndCloses()
        {
            Game.Launch();
            UIMessage box = Game.UI<UIMessage>();
            int confirmed = 0;
            // Show does not draw at once; the two frames let the message box fill its labels and
            // appear.
            new Message { title = "Permission", content = "We need storage.", confirmCallback = () => confirmed++ }.Show();
            Engine.RunFrames(2);

            Assert.True(UIMessage.isInstanceShown);
            Assert.Equal("Permission", Label(box, "_normalTitleLabel"));
            Assert.Equal("We need storage.", Label(box, "_normalContentLabel"));
            // No button text was given, so the confirm label keeps "OK".
            Assert.Equal("OK", Label(box, "_normalConfirmButtonLabel"));
            Assert.True(box.transform.Find("_normalPanelGO").gameObject.activeSelf);

            // OnConfirmClick runs the callback and closes the box without any frames passing, and
            // the mask goes with it.
            box.OnConfirmClick();
            Assert.Equal(1, confirmed);
            Assert.False(UIMessage.isInstanceShown);
            Assert.False(box.transform.Find("_maskGO").gameObject.activeSelf);
        }

        [Fact]
        public void AStackedMessageRunsItsOwnCallbackAndTheOneBelowComesBack()
        {
            // Shown before the UI exists, the message waits and appears once the UI is there.
            Game.Fresh();
            List<string> calls = new List<string>();
            new Message { title = "First", confirmCallback = () => calls.Add("first confirmed"), cancelCallback = () => calls.Add("first cancelled") }.Show();
            SceneManager.LoadScene("Loader");
            Assert.True(Engine.RunUntil(() => UIMessage.isInstanceShown, 600));
            UIMessage box = Game.UI<UIMessage>();
            Assert.Equal("First", Label(box, "_normalTitleLabel"));

            // The second message takes over the box, and the first waits beneath it.
            new Message { title = "Second", confirmCallback = () => calls.Add("second confirmed") }.Show();
            Engine.RunFrames(2);
            Assert.Equal("Second", Label(box, "_normalTitleLabel"));

            // Confirm pops only the top message and runs its own callback. The first comes back
            // after two frames with its callbacks still unrun.
            box.OnConfirmClick();
            Engine.RunFrames(2);
            Assert.Equal(new[] { "second confirmed" }, calls.ToArray());
            Assert.True(UIMessage.isInstanceShown);
            Assert.Equal("First", Label(box, "_normalTitleLabel"));

            // Back on the first message runs its cancelCallback, not its confirm. With nothing
            // left beneath it, the box closes.
            box.OnBackClick();
            Assert.Equal(new[] { "second confirmed", "first cancelled" }, calls.ToArray());
            Assert.False(UIMessage.isInstanceShown);
        }

        [Fact]
        public void ADrawnCardTurnsOverAndShowsItsStatsOnlyWhenTheTweensEnd()
        {
            Game.Launch();
            // The card machine shows the drawn card this way.
            CardUIManager.ShowCardInfo(new CardItem(CardDatabase.GetData(1), 1), true, false);
            UICardDetails card = Game.UI<UICardDetails>();
            Transform back = card.transform.Find("_cardBackGO");
            Transform stat = card.transform.Find("Stat0");
            // The rest position is the start raised 190 units. The comparison at 2 decimal places
            // allows small tween rounding.
            Vector3 rest = card.transform.localPosition + Vector3.up * 190f;
            Assert.True(UICardInfo.isShowing);
            Assert.True(back.gameObject.activeSelf);
            Assert.False(stat.gameObject.activeSelf);

            // Risen and waiting, still face down.
            Engine.RunSeconds(0.5f);
            Assert.Equal(rest.y, card.transform.localPosition.y, 2);
            Assert.True(back.gameObject.activeSelf);
            Assert.False(stat.gameObject.activeSelf);

            // Turned to its face, then the stats one by one.
            Engine.RunSeconds(1.5f);
            Assert.False(back.gameObject.activeSelf);
            Assert.Equal(0f, card.transform.localEulerAngles.y, 2);
            // Stat0 appears first, so by the time Stat2 is active within 60, Stat0 is too.
            Assert.True(Engine.RunUntil(() => card.transform.Find("Stat2").gameObject.activeSelf, 60));
            Assert.True(stat.gameObject.activeSelf);
            // Ballista evolves up to rank 4: four of the five stars.
            Assert.True(card.transform.Find("Star3").gameObject.activeSelf);
            Assert.False(card.transform.Find("Star4").gameObject.activeSelf);

            // The reveal ends a quarter second after the last stat; then back closes the panel.
            Engine.RunSeconds(0.5f);
            // The reveal is over, so this first back closes the panel instead of skipping ahead as
            // in the next test.
            Game.UI<UICardInfo>().OnBackClick();
            Assert.False(UICardInfo.isShowing);
        }

        [Fact]
        public void BackDuringTheRevealSkipsToTheFaceAndTheNextBackCloses()
        {
            Game.Launch();
            CardUIManager.ShowCardInfo(new CardItem(CardDatabase.GetData(5), 1), true, false);
            // At 0.1 seconds the card is still rising, in the middle of the reveal.
            Engine.RunSeconds(0.1f);
            UICardDetails card = Game.UI<UICardDetails>();
            UICardInfo info = Game.UI<UICardInfo>();

            // Back during the reveal jumps to its end state: face up with every stat shown, and
            // the panel stays open.
            info.OnBackClick();
            Assert.True(UICardInfo.isShowing);
            Assert.False(card.transform.Find("_cardBackGO").gameObject.activeSelf);
            Assert.True(card.transform.Find("Stat2").gameObject.activeSelf);
            // The cancelled tweens no longer move it.
            Vector3 rest = card.transform.localPosition;
            Engine.RunSeconds(2f);
            Assert.Equal(rest, card.transform.localPosition);
            Assert.Equal(0f, card.transform.localEulerAngles.y, 2);

            info.OnBackClick();
            Assert.False(UICardInfo.isShowing);
        }

        [Fact]
        public void SoundMusicAndGraphicsSetFromTheSettingsAreKeptAfterARelaunch()
        {
            Game.Launch();
            UIMenuSettings menu = Game.UI<UIMenuSettings>();
            // Turning off sound and music from the menu shows their crosses and mutes the
            // SoundManager's source. PlaySFX then returns null instead of playing.
            menu.OnSfxClick();
            menu.OnMusicClick();
            Assert.True(menu.transform.Find("_sfxCrossGO").gameObject.activeSelf);
            Assert.True(menu.transform.Find("_musicCrossGO").gameObject.activeSelf);
            Assert.True(GameObject.Find("SoundManager").GetComponent<AudioSource>().mute);
            Assert.Null(SoundManager.PlaySFX(new AudioClip { name = "Click" }));

            menu.OnSettingsClick();
            UISettings settings = Game.UI<UISettings>();
            Assert.True(settings.isShown);
            Assert.Equal("Off", Label(settings, "_soundToggleLabel"));
            Assert.Equal("Off", Label(settings, "_musicToggleLabel"));
            // One click from High wraps to Low, and Low renders at half the screen width: a
            // 1024-pixel screen gives a 512-pixel target texture.
            settings.OnGraphicsQualityClick();
            Assert.Equal("Low", Label(settings, "_graphicsToggleLabel"));
            Assert.Equal(Mathf.RoundToInt(Screen.width * 0.5f), Camera.main.targetTexture.width);

            // Every setting checked after this line must come back from the saved files alone.
            Relaunch();
            menu = Game.UI<UIMenuSettings>();
            Assert.True(menu.transform.Find("_sfxCrossGO").gameObject.activeSelf);
            Assert.True(menu.transform.Find("_musicCrossGO").gameObject.activeSelf);
            Assert.True(GameObject.Find("SoundManager").GetComponent<AudioSource>().mute);
            Assert.Equal("Low", Label(Game.UI<UISettings>(), "_graphicsToggleLabel"));
            Assert.Equal("Off", Label(Game.UI<UISettings>(), "_musicToggleLabel"));
            Assert.Equal(Mathf.RoundToInt(Screen.width * 0.5f), Camera.main.targetTexture.width);

            // Turned back on, sound plays again.
            Game.UI<UIMenuSettings>().OnSfxClick();
            // With sound on again, PlaySFX returns a value and the settings label reads "On".
            Assert.NotNull(SoundManager.PlaySFX(new AudioClip { name = "Click" }));
            Assert.Equal("On", Label(Game.UI<UISettings>(), "_soundToggleLabel"));
        }

        [Fact]
        public void RestorePurchasesGivesWhatTheStoreStillHoldsOnce()
        {
            // The store answers only this launch's billing, as in a new process.
            typeof(Prime31.GoogleIABManager).GetField("queryInventorySucceededEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // The launch happens after the store's static event is emptied, so only handlers added
            // by this launch answer the restore.
            Game.Launch();
            const string bagOfGems = "com.dorsalio.3dtd.gems3";
            UISettings settings = Game.UI<UISettings>();
            // Nothing is held by the store yet, so the restore grants nothing.
            settings.OnRestorePurchaseClick();
            Engine.RunFrames(3);
            Assert.Equal(0, CurrencyManager.gemCount);

            // Bought before: restored as its purchase is, gems and no ads, and only once.
            Prime31.GoogleIAB.TestHoldPurchase(bagOfGems);
            // The held purchase is granted as a new purchase would be: the shop entry's gem
            // amount, ads removed, and the success message.
            settings.OnRestorePurchaseClick();
            Engine.RunFrames(3);
            Assert.Equal(ShopDatabase.GetDataByProductId(bagOfGems).amount, CurrencyManager.gemCount);
            Assert.True(AdsManager.removedAd);
            Assert.Equal("Purchase Succeed", UIMessage.currentMessage.title);
            // A second restore of the same purchase must leave the gem count at one bag's amount.
            settings.OnRestorePurchaseClick();
            Engine.RunFrames(3);
            Assert.Equal(ShopDatabase.GetDataByProductId(bagOfGems).amount, CurrencyManager.gemCount);
            Game.NoExceptions();
        }

        [Fact]
        public void TheWaveTextShowsOnALabelForItsTime()
        {
            Game.Launch();
            // A fresh save starts the first battle at once; its wave text stays ten seconds.
            Transform camera = GameObject.Find("UI Root").GetComponentInChildren<UICamera>().transform;
            // The wave label is searched for by its text among the labels under the UI camera,
            // with a limit of 600.
            Assert.True(Engine.RunUntil(() => Array.Exists(camera.GetComponentsInChildren<UILabel>(), l => l.text == "Wave: 1"), 600));
            UILabel wave = Array.Find(camera.GetComponentsInChildren<UILabel>(), l => l.text == "Wave: 1");
            Assert.True(wave.transform.localPosition.y > 0f);
            // At 9.5 seconds the label still exists, and by 10.5 it is gone. Unity's == reports a
            // destroyed object as equal to null, so these lines check destruction and not the C#
            // reference.
            Engine.RunSeconds(9.5f);
            Assert.False(null == wave);
            Engine.RunSeconds(1f);
            Assert.True(null == wave);
            Game.NoExceptions();
        }

        [Fact]
        public void TheRewardRollToolPrintsEachDealsReward()
        {
            Game.Fresh();
            GameObject tool = new GameObject("RewardManagerTest", typeof(RewardManagerTest));
            // _numSessions is set to 1 before the roll, which fixes how many lines are printed.
            Host.Scenes.Set(tool.GetComponent<RewardManagerTest>(), "_numSessions", 1);
            // SendMessage calls RunTest by name on the tool's component.
            tool.SendMessage("RunTest");
            // Only log lines holding a card reward deal are counted, and one session must print
            // three of them.
            Assert.Equal(3, Debug.logLines.FindAll(line => line.Contains("[RewardDealItem: rewardItem=[CardItem")).Count);
        }

        [Fact]
        public void GraphicsQualityStepsStopAtTheEndsAndTheToggleWrapsAround()
        {
            Game.Launch();
            UISettings settings = Game.UI<UISettings>();
            Assert.Equal("High", Label(settings, "_graphicsToggleLabel"));

            // Higher at High has no effect, so the step stops at the top end.
            settings.OnHigherGraphicsQualityClick();
            Assert.Equal(SettingManager.GraphicsSetting.High, SettingManager.currentGraphicsSetting);
            // Medium renders at three quarters of the screen width: a 1024-pixel screen gives 768.
            settings.OnLowerGraphicsQualityClick();
            Assert.Equal("Medium", Label(settings, "_graphicsToggleLabel"));
            Assert.Equal(Mathf.RoundToInt(Screen.width * 0.75f), Camera.main.targetTexture.width);
            // Two steps down from Medium reach Low on the first; the second leaves it at Low.
            settings.OnLowerGraphicsQualityClick();
            settings.OnLowerGraphicsQualityClick();
            Assert.Equal("Low", Label(settings, "_graphicsToggleLabel"));

            // The toggle steps up from Low to Medium to High, and the third click wraps from High
            // to Low.
            settings.OnGraphicsQualityClick();
            settings.OnGraphicsQualityClick();
            Assert.Equal("High", Label(settings, "_graphicsToggleLabel"));
            settings.OnGraphicsQualityClick();
            Assert.Equal("Low", Label(settings, "_graphicsToggleLabel"));
            Assert.Equal(Mathf.RoundToInt(Screen.width * 0.5f), Camera.main.targetTexture.width);
        }

        [Fact]
        public void TheLanguageListOpensFromTheSettingsAndBackClosesItBeforeTheSettings()
        {
            Game.Launch();
            SettingManager.ToggleUI(true);
            UISettings settings = Game.UI<UISettings>();
            GameObject languages = settings.transform.Find("_languageGO").gameObject;
            GameObject main = settings.transform.Find("_settingsGO").gameObject;

            settings.OnLanguageClick();
            Assert.True(languages.activeSelf);
            Assert.False(main.activeSelf);

            // The first back only swaps the language list for the main settings; the panel itself
            // closes on the second back.
            settings.OnBackClick();
            Assert.False(languages.activeSelf);
            Assert.True(main.activeSelf);
            Assert.True(settings.isShown);

            settings.OnBackClick();
            Assert.False(settings.isShown);
        }
    }
}
