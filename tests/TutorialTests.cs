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

        static Transform UI(string path)
        {
            return GameObject.Find("UI Root").transform.Find(path);
        }

        static Transform SpeedButton
        {
            get { return UI("UIInGame/_panelGO/GameSpeedButton"); }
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

        /// <summary>A fresh save where the given tutorials are already done, launched into the first battle.</summary>
        static void LaunchToBattle(params string[] done)
        {
            NewSession();
            Game.Fresh();
            HometownManager.ReloadWorldItem();
            foreach (string tutorial in done)
            {
                PlayerPrefs.SetInt("TutorialCompleted_" + tutorial, 1);
            }
            bool started = false;
            UnityEngine.Events.UnityAction onStarted = () => started = true;
            GameManager.gameStartedEvent += onStarted;
            SceneManager.LoadScene("Loader");
            bool ran = Engine.RunUntil(() => started, 900);
            GameManager.gameStartedEvent -= onStarted;
            Assert.True(ran);
        }

        /// <summary>Runs until the step shows this text and its click listener waits on the target.</summary>
        static void RunToStep(string text, Transform target)
        {
            Assert.True(Engine.RunUntil(() => Text.text.StartsWith(text) && null != target.GetComponent<TutorialCall>(), 2400));
        }

        /// <summary>A top block of the field that a tap at its top reaches first.</summary>
        static ClickDetection FreeTopBlock()
        {
            return Object.FindObjectsOfType<ClickDetection>().First(b =>
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(b.transform.position + Vector3.up * 0.49f));
                return b.placementType == CardData.PlacementType.TopBlock && b.IsLandAvailable()
                    && Physics.Raycast(ray, out hit, 1000f, GroundMask) && hit.transform == b.transform;
            });
        }

        /// <summary>The player taps the block, as NGUI sends OnClick to the field's tap catcher.</summary>
        static void Tap(ClickDetection block)
        {
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(block.transform.position + Vector3.up * 0.49f) / SettingManager.getResolutionRatio);
            Object.FindObjectOfType<UIClickDetection>().SendMessage("OnClick");
        }

        /// <summary>The three build steps: the field (a free top block), the ballista card, the card again.</summary>
        static ClickDetection BuildAsShown(string firstText)
        {
            ClickDetection block = FreeTopBlock();
            RunToStep(firstText, Object.FindObjectOfType<UIClickDetection>().transform);
            Tap(block);
            Transform card = UI("UITowerControl/_grid/CardButtons0");
            RunToStep("Tap the Ballista card", card);
            card.SendMessage("OnClick");
            RunToStep("Tap it again", card);
            card.SendMessage("OnClick");
            Engine.RunFrames(2);
            return block;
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

            ClickDetection block = BuildAsShown("Tap a spot");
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
            LaunchToBattle("BallistaTutorial");
            Engine.RunSeconds(3f);
            Assert.False(TutorialManager.isRunningATutorial);

            // Wave 2 with no tower yet: another tower, built as shown.
            Assert.True(Engine.RunUntil(() => TutorialManager.isRunningATutorial, 3000));
            Assert.Equal(2, (int)WaveManager.currentWave - 1);
            Assert.NotNull(BuildAsShown("More chickens are coming").currentTowerGO);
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
            LaunchToBattle("BallistaTutorial");
            Engine.RunSeconds(3f);
            foreach (int i in new[] { 0, 1 })
            {
                Tap(FreeTopBlock());
                Transform card = UI("UITowerControl/_grid/CardButtons0");
                card.SendMessage("OnClick");
                Engine.RunFrames(3);
                card.SendMessage("OnClick");
                Engine.RunFrames(2);
            }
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
            RunToStep("Tap a spot", Object.FindObjectOfType<UIClickDetection>().transform);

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
        public void MapTwoGivesAMeteorAndShowsHowToDropIt()
        {
            LaunchToBattle("BallistaTutorial");
            Object.FindObjectOfType<UIInGame>().OnExitClick();
            Object.FindObjectOfType<UIMessage>().OnConfirmClick();
            BackToMenu();
            HometownManager.CheckStarCount(3);
            HometownManager.CheckUnlockNextMap();
            GameManager.StartGame(true);

            Transform meteor = UI("UIConsumables/_grid/Meteor");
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
            Transform newEnemy = UI("UINewEnemy");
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
            UI("UIPrepareGame").GetComponent<UIPrepareGame>().OnShowAlmanacClick();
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
