using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CalriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game's state is static, as in Unity: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does (Loader, then Main), on a fresh save in its own folder.
    /// </summary>
    public static class Game
    {
        /// <summary>An empty engine, log and save folder; the scenes and prefabs registered.</summary>
        public static void Fresh()
        {
            Engine.Reset();
            Debug.logLines.Clear();
            string path = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
            PlayerPrefs.DeleteAll();
            // The save's statics outlive Engine.Reset: the game's own reload empties them.
            GameSaveManager.LoadPlayGameCenterGameSave();
            GameManager.isInGame = false;
            // The deck is read once a run, by CardManager's static constructor: read it from the fresh save.
            ((System.Collections.IDictionary)typeof(CardManager).GetField("_deckCardsDict", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            typeof(CardManager).GetMethod("LoadDeck", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            // The gadgets' scene objects are kept statically across the game's reloads: a new process has none.
            ((System.Collections.IDictionary)typeof(GadgetManager).GetField("_equippedGadgetItemDict", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            DungeonManager.ClearDungeon();
            Host.Scenes.Register();
        }

        /// <summary>Fresh, then loads Loader and runs until the main menu shows (Main active, Loader gone).</summary>
        public static void Launch()
        {
            Fresh();
            SceneManager.LoadScene("Loader");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Main" && !SceneManager.GetSceneByName("Loader").isLoaded, 300));
            Engine.RunFrames(2);
        }

        /// <summary>A fresh save with maps 1 to openMaps open (the last not cleared), launched to the main menu.</summary>
        public static void LaunchToMenu(int openMaps)
        {
            Fresh();
            Dictionary<int, int> stars = new Dictionary<int, int>();
            for (int i = 1; i <= openMaps; i++)
            {
                stars[i] = i < openMaps ? 3 : 0;
            }
            GameSaveManager.SetIntDictionary("mapStarsDict", stars);
            GameSaveManager.LoadPlayGameCenterGameSave();
            SceneManager.LoadScene("Loader");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Main" && !SceneManager.GetSceneByName("Loader").isLoaded, 300));
            Engine.RunSeconds(2.5f);
            Assert.Equal(State.MainMenu, StateManager.currentState);
        }

        /// <summary>The screen or part of type T under UI Root, shown or not.</summary>
        public static T UI<T>() where T : Component
        {
            return GameObject.Find("UI Root").GetComponentInChildren<T>(true);
        }

        /// <summary>
        /// Waits for the ending's chests and opens the earned ones, taking the madness chest's free deal if
        /// it was earned: then the ending's buttons come.
        /// </summary>
        public static void OpenChests(UIEnding ending)
        {
            Assert.True(Engine.RunUntil(() => ending.isShown && ending.GetComponentsInChildren<UIRewardSlot>().Length > 0, 300));
            foreach (UIRewardSlot chest in ending.GetComponentsInChildren<UIRewardSlot>())
            {
                chest.OnClick();
            }
            UIRewardDeals deals = UI<UIRewardDeals>();
            if (Engine.RunUntil(() => deals.isShown, 30))
            {
                deals.GetComponentsInChildren<UIRewardDealSlot>()[0].OnClick();
            }
            Assert.True(Engine.RunUntil(() => ending.transform.Find("_okButtonGO").gameObject.activeSelf || ending.transform.Find("_hideButtonGO").gameObject.activeSelf, 300));
        }

        /// <summary>Nothing logged as an exception since the log line given.</summary>
        public static void NoExceptions(int fromLine = 0)
        {
            Assert.DoesNotContain(Debug.logLines.GetRange(fromLine, Debug.logLines.Count - fromLine), line => line.StartsWith("[Exception]"));
        }
    }
}
