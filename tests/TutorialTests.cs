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
        const string CompletedKey = "TutorialCompleted_GameSpeedTutorial";

        static Transform UI(string path)
        {
            return GameObject.Find("UI Root").transform.Find(path);
        }

        static Transform SpeedButton
        {
            get { return UI("UIInGame/_panelGO/GameSpeedButton"); }
        }

        /// <summary>A new app session: the game's per-session statics start over, as on a real launch.</summary>
        static void NewSession()
        {
            typeof(GameSpeedManager).GetProperty("hasSpeedChanged").SetValue(null, false);
        }

        /// <summary>Runs until the tutorial's click step waits for the tap on the speed button.</summary>
        static void RunToClickStep()
        {
            Assert.True(Engine.RunUntil(() => null != SpeedButton.GetComponent<TutorialCall>(), 900));
        }

        /// <summary>From the ending of a left map: its OK button, back to the main menu.</summary>
        static void BackToMenu()
        {
            Engine.RunSeconds(5f);
            Object.FindObjectOfType<UIEnding>().OnBackClick();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.MainMenu, 600));
        }

        [Fact]
        public void FirstBattleRunsTheSpeedTutorialOnceAndSavesItDone()
        {
            NewSession();
            Game.Launch();
            Assert.True(Engine.RunUntil(() => TutorialManager.isRunningATutorial, 600));
            UITutorialPanel panel = UITutorialPanel.GetTutorialPanel();
            UILabel text = panel.textTF.GetComponentInChildren<UILabel>(true);
            Engine.RunFrames(2);
            Assert.True(panel.isShown && panel.textTF.gameObject.activeInHierarchy);
            Assert.StartsWith("The chickens are coming", text.text);
            Assert.False(panel.handTextureTF.gameObject.activeInHierarchy);

            // The click step: hand and spotlight on the button; a tap before its listener is added does nothing.
            Assert.True(Engine.RunUntil(() => text.text.StartsWith("Tap here"), 600));
            Assert.True(panel.handTextureTF.gameObject.activeInHierarchy && panel.spotlightGO.activeInHierarchy);
            Assert.Null(SpeedButton.GetComponent<TutorialCall>());
            SpeedButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Engine.RunFrames(2);
            Assert.StartsWith("Tap here", text.text);

            RunToClickStep();
            SpeedButton.SendMessage("OnClick");
            Object.FindObjectOfType<UIInGame>().OnFastForwardClick();
            Engine.RunFrames(2);
            Assert.True(Engine.RunUntil(() => text.text.StartsWith("Tap it again"), 120));
            Assert.Null(SpeedButton.GetComponent<TutorialCall>());

            Assert.True(Engine.RunUntil(() => !TutorialManager.isRunningATutorial, 600));
            Assert.False(panel.isShown);
            Assert.Equal(1, PlayerPrefs.GetInt(CompletedKey));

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
        public void ExitingTheMapAbortsTheTutorialAndTheNextGameRunsItAgain()
        {
            NewSession();
            Game.Launch();
            RunToClickStep();

            Object.FindObjectOfType<UIInGame>().OnExitClick();
            Object.FindObjectOfType<UIMessage>().OnConfirmClick();
            Engine.RunFrames(2);
            Assert.False(TutorialManager.isRunningATutorial);
            Assert.False(UITutorialPanel.GetTutorialPanel().isShown);
            Assert.Null(SpeedButton.GetComponent<TutorialCall>());
            Assert.Equal(0, PlayerPrefs.GetInt(CompletedKey));

            BackToMenu();
            GameManager.StartGame(true);
            Assert.True(Engine.RunUntil(() => TutorialManager.isRunningATutorial, 900));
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
