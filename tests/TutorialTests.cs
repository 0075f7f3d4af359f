using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        const int GroundMask = 1 << 12;

        static Transform SpeedButton
        {
            get { return Game.UI<UIInGame>().transform.Find("_panelGO/GameSpeedButton"); }
        }

        static Transform BallistaCard
        {
            get { return Game.UI<UITowerControl>().transform.Find("_grid/CardButtons0"); }
        }

        static UILabel Text
        {
            get { return UITutorialPanel.GetTutorialPanel().textTF.GetComponentInChildren<UILabel>(true); }
        }

        static bool Done(string tutorial)
        {
            return PlayerPrefs.GetInt("TutorialCompleted_" + tutorial) == 1;
        }

        /// <summary>A new app session: the game's per-session statics start over, as on a real launch.</summary>
        static void NewSession()
        {
            typeof(GameSpeedManager).GetProperty("hasSpeedChanged").SetValue(null, false);
            typeof(DailyLoginManager).GetField("_isEnabled", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>A fresh save launched as a new player's: the first battle starts at once, with the ballista tutorial.</summary>
        static void LaunchToBattle()
        {
            NewSession();
            Game.Launch();
            Assert.True(Engine.RunUntil(() => TutorialManager.isRunningATutorial, 900));
        }

        /// <summary>Runs until the step shows this text and its click listener waits on the target.</summary>
        static void RunToStep(string text, Transform target)
        {
            Assert.True(Engine.RunUntil(() => Text.text.StartsWith(text) && null != target.GetComponent<TutorialCall>(), 2400));
        }

        /// <summary>A top block of the field (other than except) that a tap at its top reaches first.</summary>
        static ClickDetection FreeTopBlock(ClickDetection except = null)
        {
            return Object.FindObjectsOfType<ClickDetection>().First(b =>
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(b.transform.position + Vector3.up * 0.49f));
                return b.placementType == CardData.PlacementType.TopBlock && b.IsLandAvailable() && b != except
                    && Physics.Raycast(ray, out hit, 1000f, GroundMask) && hit.transform == b.transform;
            });
        }

        /// <summary>The player taps the point: the mouse button comes up there and NGUI sends OnClick to the field's tap catcher.</summary>
        static void Tap(Vector3 point)
        {
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(point) / SettingManager.getResolutionRatio);
            Input.SetKey(KeyCode.Mouse0, true);
            Input.SetKey(KeyCode.Mouse0, false);
            Object.FindObjectOfType<UIClickDetection>().SendMessage("OnClick");
            Engine.RunFrames(2);
        }

        static void Tap(ClickDetection block)
        {
            Tap(block.transform.position + Vector3.up * 0.49f);
        }

        /// <summary>The last two build steps: the ballista card, the card again.</summary>
        static void BuildAsShown()
        {
            RunToStep("Tap the Ballista card", BallistaCard);
            BallistaCard.SendMessage("OnClick");
            RunToStep("Tap it again", BallistaCard);
            BallistaCard.SendMessage("OnClick");
            Engine.RunFrames(2);
        }

        /// <summary>The top block beside the road, under the ballista tutorial's land hint.</summary>
        static ClickDetection RoadSideBlock()
        {
            Vector3 hint = GameObject.Find("Managers/TutorialManager/BallistaTutorial/RoadSideBlock").transform.position;
            return Object.FindObjectsOfType<ClickDetection>().First(b => b.transform.position == hint);
        }

        /// <summary>The ballista tutorial played as shown: the block beside the road, the card twice; the ballista stands there.</summary>
        static void PlayBallistaTutorial()
        {
            Assert.True(Engine.RunUntil(() => Text.text.StartsWith("Tap a spot"), 600));
            ClickDetection block = RoadSideBlock();
            Tap(block);
            BuildAsShown();
            Assert.Equal(1, block.currentTowerGO.GetComponent<Tower>().cardId);
            Assert.True(Engine.RunUntil(() => !TutorialManager.isRunningATutorial, 600));
        }

        /// <summary>From the ending of a left map: its OK button, back to the main menu.</summary>
        static void BackToMenu()
        {
            Engine.RunSeconds(5f);
            Object.FindObjectOfType<UIEnding>().OnBackClick();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.MainMenu, 600));
        }

        [Fact]
        public void TheFirstBattleRunsTheBallistaTutorialOnceAndSavesItDone()
        {
            LaunchToBattle();
            Assert.True(Engine.RunUntil(() => TutorialManager.isRunningATutorial, 600));
            UITutorialPanel panel = UITutorialPanel.GetTutorialPanel();
            Engine.RunFrames(2);
            Assert.True(panel.isShown);
            Assert.StartsWith("The chickens are coming", Text.text);
            Assert.False(panel.handTextureTF.gameObject.activeInHierarchy);

            // The hand points at the block beside the road: a tap on the sky or on another block does not pass the step.
            Assert.True(Engine.RunUntil(() => Text.text.StartsWith("Tap a spot"), 600));
            ClickDetection block = RoadSideBlock();
            Assert.True(panel.handTextureTF.gameObject.activeInHierarchy);
            Tap(Camera.main.transform.position + Camera.main.transform.up * 50f + Camera.main.transform.forward * 60f);
            Engine.RunSeconds(1f);
            Assert.StartsWith("Tap a spot", Text.text);
            Tap(FreeTopBlock(block));
            Engine.RunSeconds(1f);
            Assert.StartsWith("Tap a spot", Text.text);
            Tap(block);
            BuildAsShown();
            Assert.Equal(1, block.currentTowerGO.GetComponent<Tower>().cardId);
            Assert.True(Engine.RunUntil(() => Text.text.StartsWith("Well done"), 120));
            Assert.True(Engine.RunUntil(() => !TutorialManager.isRunningATutorial, 600));
            Assert.False(panel.isShown);
            Assert.True(Done("BallistaTutorial"));
            Assert.Contains(Debug.logLines, l => l.Contains("first_user_agency"));
            Assert.Contains(Debug.logLines, l => l.Contains("first_user_play"));

            // Relaunch on the same save: the first battle starts again, the tutorial does not.
            NewSession();
            Engine.Reset();
            Host.Scenes.Register();
            SceneManager.LoadScene("Loader");
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 900));
            Engine.RunSeconds(3f);
            Assert.False(TutorialManager.isRunningATutorial);
            Assert.False(UITutorialPanel.GetTutorialPanel().isShown);
            Assert.DoesNotContain(Debug.logLines, l => l.StartsWith("[Exception]") || l.StartsWith("[Error]"));
        }

        [Fact]
        public void LaterWavesOfMapOneRunTheBuildTowerThenTheSpeedTutorial()
        {
            LaunchToBattle();
            PlayBallistaTutorial();

            // Wave 2 with one tower: another, built as shown.
            Assert.True(Engine.RunUntil(() => TutorialManager.isRunningATutorial, 3000));
            Assert.Equal(2, (int)WaveManager.currentWave - 1);
            ClickDetection block = FreeTopBlock();
            RunToStep("More chickens are coming", Object.FindObjectOfType<UIClickDetection>().transform);
            Tap(block);
            BuildAsShown();
            Assert.NotNull(block.currentTowerGO);
            Assert.True(Engine.RunUntil(() => !TutorialManager.isRunningATutorial, 600));
            Assert.True(Done("BuildTowerTutorial"));

            // Wave 3: the speed button; a tap before its listener is added does nothing.
            Assert.True(Engine.RunUntil(() => Text.text.StartsWith("Tap here"), 3000));
            Assert.Equal(3, (int)WaveManager.currentWave - 1);
            UITutorialPanel panel = UITutorialPanel.GetTutorialPanel();
            Assert.True(panel.handTextureTF.gameObject.activeInHierarchy && panel.spotlightGO.activeInHierarchy);
            Assert.Null(SpeedButton.GetComponent<TutorialCall>());
            SpeedButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Engine.RunFrames(2);
            Assert.StartsWith("Tap here", Text.text);

            RunToStep("Tap here", SpeedButton);
            SpeedButton.SendMessage("OnClick");
            Object.FindObjectOfType<UIInGame>().OnFastForwardClick();
            Assert.True(Engine.RunUntil(() => Text.text.StartsWith("Tap it again"), 120));
            Assert.Null(SpeedButton.GetComponent<TutorialCall>());
            Assert.True(Engine.RunUntil(() => !TutorialManager.isRunningATutorial, 600));
            Assert.True(Done("GameSpeedTutorial"));
        }

        [Fact]
        public void TwoTowersBeforeWaveTwoAndAChangedSpeedSkipTheirTutorials()
        {
            LaunchToBattle();
            PlayBallistaTutorial();
            Tap(FreeTopBlock());
            BallistaCard.SendMessage("OnClick");
            Engine.RunFrames(3);
            BallistaCard.SendMessage("OnClick");
            Engine.RunFrames(2);
            Assert.Equal(2, TowerConstructor.builtTowerCount);
            Object.FindObjectOfType<UIInGame>().OnFastForwardClick();

            Assert.True(Engine.RunUntil(() => (int)WaveManager.currentWave > 4, 6000));
            Assert.False(TutorialManager.isRunningATutorial);
            Assert.False(Done("BuildTowerTutorial"));
            Assert.False(Done("GameSpeedTutorial"));
        }

        [Fact]
        public void ExitingTheMapAbortsTheTutorialAndTheNextGameRunsItAgain()
        {
            LaunchToBattle();
            Assert.True(Engine.RunUntil(() => Text.text.StartsWith("Tap a spot"), 600));

            Object.FindObjectOfType<UIInGame>().OnExitClick();
            Object.FindObjectOfType<UIMessage>().OnConfirmClick();
            Engine.RunFrames(2);
            Assert.False(TutorialManager.isRunningATutorial);
            Assert.False(UITutorialPanel.GetTutorialPanel().isShown);
            Engine.RunFrames(1);
            Assert.Empty(Object.FindObjectsOfType<TutorialCall>());
            Assert.False(Done("BallistaTutorial"));

            BackToMenu();
            GameManager.StartGame(true);
            Assert.True(Engine.RunUntil(() => TutorialManager.isRunningATutorial, 900));
        }

        [Fact]
        public void AfterALostMapAHelperBalloonBringsCardsAndTheVideoOfferIsTakenForLater()
        {
            // The first battle left (lost): the next game on map 1 sends a balloon part way.
            LaunchToBattle();
            PlayBallistaTutorial();
            Object.FindObjectOfType<UIInGame>().OnExitClick();
            Object.FindObjectOfType<UIMessage>().OnConfirmClick();
            BackToMenu();
            GameManager.StartGame(true);
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<HelperBalloon>() != null, 9000));

            // Over the map the player taps it: the chest opens with two offers and the battle pauses.
            HelperBalloon balloon = Object.FindObjectOfType<HelperBalloon>();
            Assert.True(Engine.RunUntil(() => balloon.transform.position.magnitude < 15f, 900));
            Tap(balloon.transform.position);
            UInGameHelper helper = Game.UI<UInGameHelper>();
            Assert.True(Engine.RunUntil(() => helper.isShown, 300));
            UIInGameHelperSlot[] offers = helper.GetComponentsInChildren<UIInGameHelperSlot>();
            Assert.Equal(2, offers.Length);
            Assert.Equal(0f, Time.timeScale);

            // No rewarded video is ready, so the second offer is paid by one: watch now shows nothing and
            // gives nothing; watch later gives the five cards at once and owes the video.
            offers[1].OnClick();
            UIVideoAdsConfirm confirm = Game.UI<UIVideoAdsConfirm>();
            Assert.True(confirm.isShown);
            confirm.OnWatchNowClick();
            Assert.False(confirm.isShown);
            Assert.False(InGameHelperManager.didUseInGameHelp);
            offers[1].OnClick();
            confirm.OnWatchLaterClick();
            Assert.Equal(DealType.VideoReward, InGameHelperManager.lastUsedInGameHelperItem.dealType);
            Assert.Equal(5, InGameHelperManager.lastUsedInGameHelperItem.amount);
            Assert.Equal(1, AdsManager.watchRewardedVideoLaterCount);
            Assert.NotNull(Game.UI<UITowerControl>().transform.Find("_grid/ExtraCardButtons"));
            Assert.False(helper.isShown);
            Assert.Equal(1f, Time.timeScale);
            Game.NoExceptions();
        }

        [Fact]
        public void MapTwoGivesAMeteorAndShowsHowToDropIt()
        {
            LaunchToBattle();
            Object.FindObjectOfType<UIInGame>().OnExitClick();
            Object.FindObjectOfType<UIMessage>().OnConfirmClick();
            BackToMenu();
            HometownManager.CheckStarCount(3);
            HometownManager.CheckUnlockNextMap();
            GameManager.StartGame(true);

            Transform meteor = Game.UI<UIConsumables>().transform.Find("_grid/Meteor");
            RunToStep("Here is a meteor", meteor);
            Assert.Equal(2, HometownManager.currentMapId);
            ConsumableItem item = ConsumableManager.GetConsumableItem(ConsumableType.Meteor);
            Assert.Equal(1, item.amount);
            meteor.SendMessage("OnClick");
            RunToStep("Now tap where", Object.FindObjectOfType<UIClickDetection>().transform);
            Tap(FreeTopBlock());
            Engine.RunFrames(2);
            Assert.Equal(0, item.amount);
            Assert.True(Engine.RunUntil(() => !TutorialManager.isRunningATutorial, 600));
            Assert.True(Done("ConsumableTutorial"));
        }

        /// <summary>A fresh save with maps 1 to mapCount open (the last not cleared), launched to the main menu.</summary>
        static void LaunchToMenu(int mapCount)
        {
            NewSession();
            Game.LaunchToMenu(mapCount);
            Assert.False(TutorialManager.isRunningATutorial);
        }

        /// <summary>The player clears the current map: the next one opens and becomes current.</summary>
        static void ClearMap()
        {
            HometownManager.CheckStarCount(3);
            HometownManager.CheckUnlockNextMap();
        }

        /// <summary>Runs until the step shows this text with the hand on the UI object at path, then the player clicks it.</summary>
        static void Press(string text, string path)
        {
            Transform target = TransformUtils.GetTransformByPath(path);
            RunToStep(text, target);
            Assert.True(UITutorialPanel.GetTutorialPanel().handTextureTF.gameObject.activeInHierarchy);
            target.SendMessage("OnClick");
        }

        /// <summary>The player presses the machine's card and drags it down until it slides out.</summary>
        static void DragCard()
        {
            UICardMachine machine = Object.FindObjectOfType<UICardMachine>();
            Vector3 finger = UICardMachine.cardTF.position;
            UICamera.lastWorldPosition = finger;
            machine.OnPress();
            for (int i = 1; i <= 40; i++)
            {
                finger += Vector3.down * 0.02f;
                UICamera.lastWorldPosition = finger;
                Input.SetMousePosition(new Vector3(200f, 400f - 5f * i));
                Engine.Step();
            }
            machine.OnRelease();
            UICamera.lastWorldPosition = Vector3.zero;
        }

        [Fact]
        public void FromMapFiveWithGemsTheCardMachineTutorialGuidesADraw()
        {
            LaunchToMenu(4);
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 25));
            Engine.RunSeconds(1f);
            Assert.False(TutorialManager.isRunningATutorial);

            ClearMap();
            int cards = CardManager.totalCards;
            Press("New cards", "UI Root/UIMainMenu/_panelGO/CardShopButton");
            Press("Draw a card", "UI Root/UICardShop/_panelGO/AdvanceCardMachineButton");
            Assert.True(Engine.RunUntil(() => Text.text.StartsWith("Drag the card"), 120));
            Assert.Equal(0, CurrencyManager.gemCount);
            Assert.Equal(cards + 1, CardManager.totalCards);
            DragCard();
            Assert.True(Engine.RunUntil(() => !TutorialManager.isRunningATutorial, 120));
            Assert.True(Done("CardMachineTutorial"));

            // Gems enough again: it does not come back.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 25));
            Engine.RunSeconds(1f);
            Assert.False(TutorialManager.isRunningATutorial);
        }

        [Fact]
        public void AtMapTenTheGadgetTutorialGivesTheSpellCastersPriceAndBuysIt()
        {
            LaunchToMenu(9);
            ClearMap();
            Press("Tap here for more", "UI Root/UIMainMenu/_sidePanelHolderGO/SideButton");
            Press("Technology is open", "UI Root/UIMainMenu/_sidePanelHolderGO/TechnologyButton");
            Press("Tap the Spell Caster", "UI Root/UIGadgets/_gadgetTableGO/GadgetSlotSpell Caster");
            Press("Here is what it costs", "UI Root/UIGadgets/_upgradeButtonGO");
            Press("Tap OK", "UI Root/UIMessage/_normalPanelGO/ConfirmButton");
            Assert.True(Engine.RunUntil(() => !TutorialManager.isRunningATutorial, 120));
            Assert.True(GadgetManager.IsGadgetUnlocked(GadgetType.SpellCaster));
            Assert.Equal(0, CurrencyManager.coinCount);
            Assert.NotNull(Object.FindObjectOfType<Gadget>());
            Assert.True(Done("GadgetTutorial"));
            Assert.DoesNotContain(Debug.logLines, l => l.StartsWith("[Exception]") || l.StartsWith("[Error]"));
        }

        /// <summary>
        /// A new app session: the almanac's seen enemies are those of this (fresh) save, not of an
        /// earlier test's, as the manager's static constructor reads them on a real launch.
        /// </summary>
        static void NewAlmanacSession()
        {
            const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
            List<int> seen = PlayerPrefsX.GetIntList("SeenMonsterIds");
            typeof(EnemyAlmanacManager).GetField("_enemySeenId", Static).SetValue(null, seen);
            var entries = (Dictionary<int, AlmanacEntry>)typeof(EnemyAlmanacManager).GetField("_almanacDict", Static).GetValue(null);
            foreach (AlmanacEntry entry in entries.Values)
            {
                entry.ToggleUnlocked(seen.Contains(entry.data.id));
            }
        }

        [Fact]
        public void ANewEnemyIsRecordedAndShownOnceAndUnlockedInTheAlmanac()
        {
            Game.Launch();
            NewAlmanacSession();
            Transform newEnemy = Game.UI<UINewEnemy>().transform;
            Transform mini = newEnemy.Find("_miniPanelGO");
            mini.gameObject.SetActive(false);

            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));
            Enemy enemy = Object.FindObjectsOfType<Enemy>()[0];
            Assert.True(mini.gameObject.activeSelf);
            Assert.Equal(LocalizeUtils.Localize(TermCategory.Enemy, enemy.enemyData.name), newEnemy.Find("_enemyNameLabel").GetComponent<UILabel>().text);
            Assert.Contains(enemy.enemyData.id, PlayerPrefsX.GetIntList("SeenMonsterIds"));

            // The same enemy again is not new.
            EnemyManager.HideNewEnemy();
            Assert.False(mini.gameObject.activeSelf);
            EnemyAlmanacManager.AddSeenEnemy(enemy.enemyData.id);
            Assert.False(mini.gameObject.activeSelf);

            // The almanac: the seen enemy is unlocked, the others locked.
            Object.FindObjectOfType<UIInGame>().OnExitClick();
            Object.FindObjectOfType<UIMessage>().OnConfirmClick();
            BackToMenu();
            Game.UI<UIPrepareGame>().OnShowAlmanacClick();
            Engine.RunFrames(2);
            UIEnemyAlmanacSlot[] slots = Object.FindObjectsOfType<UIEnemyAlmanacSlot>();
            Assert.True(slots.Length > 1);
            foreach (UIEnemyAlmanacSlot slot in slots)
            {
                bool seen = slot.name.EndsWith(enemy.enemyData.id.ToString("D3"));
                Assert.Equal(!seen, slot.transform.Find("_lockMaskGO").gameObject.activeSelf);
            }
        }
    }
}
