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
            Assert.DoesNotContain(Debug.logLines, line => line.StartsWith("[Exception]"));
        }
    }
}
