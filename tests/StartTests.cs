using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FreshSaveGoesFromLoaderThroughTheMenuIntoTheFirstBattle()
        {
            Game.Launch();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));

            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 0, 900));
            Enemy enemy = Object.FindObjectsOfType<Enemy>()[0];
            Vector3 start = enemy.transform.position;
            Engine.RunSeconds(10f);
            Assert.NotEqual(start, enemy.transform.position);
            Game.NoExceptions();
        }

        [Fact]
        public void ATutorialStepCompletedEarlyRetriesOverTheFramesUntilItsMinimumTimeIsOver()
        {
            Game.LaunchToMenu(2);
            // A tutorial as its prefab holds it: one step, started at once, shown at least 0.5 s.
            GameObject go = new GameObject("Tutorial");
            go.SetActive(false);
            TutorialInstance tutorial = go.AddComponent<TutorialInstance>();
            TutorialAssistant step = go.AddComponent<TutorialAssistant>();
            go.SetActive(true);
            int finishedFrame = 0;
            tutorial.finishedEvent += (t, completed) => finishedFrame = completed ? Time.frameCount : -1;

            // Started at frame 238 (7.93 s): 15 frames on, the float clock is still a hair short of start + 0.5 s,
            // so the step, told to complete a frame earlier, waits and then retries.
            Assert.True(Engine.RunUntil(() => Time.frameCount == 237, 600));
            tutorial.Run();
            Engine.RunFrames(15);
            step.DoSkip();
            Engine.RunFrames(1);
            Assert.Equal(0, finishedFrame);
            Engine.RunFrames(1);
            Assert.Equal(254, finishedFrame);
            Game.NoExceptions();
        }

        [Fact]
        public void TheSocialDemoPanelLaysOutItsButtonsEachFrame()
        {
            Game.Fresh();
            GUI.skin = new GUISkin();
            new GameObject("GameFacebookDemo").AddComponent<GameFacebookDemo>();
            Engine.RunFrames(1);
            // Its OnGUI centres the shared skin's labels before laying out its columns.
            Assert.Equal(TextAnchor.MiddleCenter, GUI.skin.label.alignment);
            Game.NoExceptions();
        }
    }
}
