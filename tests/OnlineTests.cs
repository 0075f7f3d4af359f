using System;
using System.IO;
using System.Linq;
using CalriRio;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The online and social jobs. Each test runs the game server's stand-in where ServerSettings
    /// points (one listener on that port at a time: started per test, stopped after).
    /// </summary>
    public class OnlineTests : IDisposable
    {
        static readonly int Port = new Uri(Resources.Load<ServerSettings>("ServerSettings").domain).Port;

        readonly int _logStart = Debug.logLines.Count;

        public OnlineTests()
        {
            GameServer.utcNow = () => DateTime.UtcNow;
            GameServer.Start(Port);
        }

        public void Dispose()
        {
            GameServer.Stop();
            GameServer.utcNow = () => DateTime.UtcNow;
        }

        /// <summary>The game started and the leaderboard fetched again for this save.</summary>
        static void LaunchOnline()
        {
            Game.Launch();
            ServerLeaderboardManager.Reset();
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.isInitialized, 100));
        }

        static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        static string[] Labels(Component under)
        {
            return under.GetComponentsInChildren<UILabel>(true).Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
        }

        /// <summary>Nothing logged as an error or exception since the test began.</summary>
        void NoErrors()
        {
            Assert.DoesNotContain(Debug.logLines.Skip(_logStart), line => line.StartsWith("[Exception]") || line.StartsWith("[Error]"));
        }

        /// <summary>Types into the shown input box and clicks confirm, as the player does.</summary>
        static void TypeAndConfirm(string text)
        {
            UIInputBox box = Find<UIInputBox>();
            Assert.True(box.isShown);
            box.GetComponentInChildren<UIInput>(true).value = text;
            box.OnInputChange();
            box.OnConfirmClick();
        }

        [Fact]
        public void EndlessScoreIsPostedAndTheLeaderboardScreenShowsItInTheRanking()
        {
            LaunchOnline();
            int coins = CurrencyManager.coinCount;

            EndlessManager.SubmitScores(250, 12);
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.scores.Any(s => s.score == 250), 100));
            ServerLeaderboardManager.Toggle(true);
            Engine.RunFrames(3);

            UIServerLeaderboard screen = Find<UIServerLeaderboard>();
            Assert.True(screen.isShown);
            UIServerLeaderboardScoreRanking ranking = screen.GetComponentsInChildren<UIServerLeaderboardScoreRanking>(true).First(r => !(r is UIServerLeaderboardHighscoreRanking));
            Assert.True(ranking.gameObject.activeInHierarchy);
            Assert.Contains("250", Labels(ranking));
            Assert.Contains(Labels(screen), text => text.StartsWith("End in "));
            // 250 passed the first score threshold (100): its reward is given.
            Assert.Equal(coins + 200, CurrencyManager.coinCount);

            // The highscore tab ranks the best wave.
            screen.OnTab3Click();
            UIServerLeaderboardHighscoreRanking highscores = screen.GetComponentInChildren<UIServerLeaderboardHighscoreRanking>();
            Assert.False(ranking.gameObject.activeInHierarchy);
            Assert.Contains("12", Labels(highscores));
            NoErrors();
        }

        [Fact]
        public void ScoreRewardsAreGivenOnceAndAnEndedLeaderboardGivesItsRankRewardOnTheRewardsTab()
        {
            GameServer.utcNow = () => DateTime.UtcNow.AddDays(-1);
            LaunchOnline();
            int coins = CurrencyManager.coinCount, gems = CurrencyManager.gemCount;

            EndlessManager.SubmitScores(700, 20);
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.myScore == 700, 100));
            Assert.Equal(coins + 200 + 500, CurrencyManager.coinCount);
            Assert.Equal(gems + 10, CurrencyManager.gemCount);
            EndlessManager.SubmitScores(650, 20);
            EndlessManager.SubmitScores(800, 22);
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.myScore == 800, 100));
            Assert.Equal(coins + 700, CurrencyManager.coinCount);
            Assert.Equal(gems + 10, CurrencyManager.gemCount);

            // A day later that leaderboard has ended: first place's reward comes with the new one.
            GameServer.utcNow = () => DateTime.UtcNow;
            ServerLeaderboardManager.Reset();
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.isInitialized, 100));
            Assert.True(ServerLeaderboardManager.hasReward);
            Assert.Equal(0, ServerLeaderboardManager.myScore);
            Assert.Equal(gems + 10 + 50, CurrencyManager.gemCount);

            ServerLeaderboardManager.Toggle(true);
            Engine.RunFrames(3);
            UIServerLeaderboardRewards rankRewards = Find<UIServerLeaderboard>().GetComponentsInChildren<UIServerLeaderboardRewards>(true).First(r => r.gameObject.activeInHierarchy);
            Assert.Equal(new[] { "1", "2-3", "4-10", "11-50", "51+" }, rankRewards.GetComponentsInChildren<UIServerLeaderboardRewardSlot>().Select(s => Labels(s)[0]));
            Assert.False(ServerLeaderboardManager.hasReward);

            // Fetched again, the reward is not given twice.
            ServerLeaderboardManager.Reset();
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.isInitialized, 100));
            Assert.False(ServerLeaderboardManager.hasReward);
            Assert.Equal(gems + 60, CurrencyManager.gemCount);
            NoErrors();
        }

        [Fact]
        public void PlayerRenamesThemselvesFromTheirRowAndTheRankingShowsTheNewName()
        {
            LaunchOnline();
            EndlessManager.SubmitScores(120, 5);
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.scores.Count == 1, 100));
            ServerLeaderboardManager.Toggle(true);
            Engine.RunFrames(3);

            UIServerLeaderboardScoreSlot myRow = Find<UIServerLeaderboard>().GetComponentsInChildren<UIServerLeaderboardScoreSlot>().First();
            myRow.OnMyRowClick();
            UIInputBox box = Find<UIInputBox>();
            UISprite confirm = box.GetComponentsInChildren<UISprite>(true).First();
            // Confirm lights up from three characters on.
            box.GetComponentInChildren<UIInput>(true).value = "Rio";
            box.OnInputChange();
            Assert.Equal(Color.white, confirm.color);
            box.GetComponentInChildren<UIInput>(true).value = "Ri";
            box.OnInputChange();
            Assert.Equal(Color.grey, confirm.color);
            // Longer names are cut to twelve characters.
            TypeAndConfirm("Rio the Defender!");
            Assert.Contains("Rio the Defe", Labels(myRow));
            Assert.True(Engine.RunUntil(() => ServerPlayerManager.playerName == "Rio the Defe", 100));

            ServerLeaderboardManager.GetScores();
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.scores[0].name == "Rio the Defe", 100));
            NoErrors();
        }

        [Fact]
        public void WithTheServerDownTheLeaderboardWaitsAndRetryLoadsIt()
        {
            Game.Launch();
            GameServer.Stop();
            ServerLeaderboardManager.Reset();
            Engine.RunFrames(5);
            Assert.False(ServerLeaderboardManager.isInitialized);

            ServerLeaderboardManager.Toggle(true);
            UIServerLeaderboard screen = Find<UIServerLeaderboard>();
            Engine.RunSeconds(11f);
            GameObject retry = (GameObject)typeof(UIServerLeaderboard).GetField("_retryButtonGO", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen);
            Assert.True(retry.activeSelf);

            GameServer.Start(Port);
            screen.OnRetryClick();
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.isInitialized, 100));
            Engine.RunFrames(3);
            Assert.True(screen.isShown);
            Assert.False(retry.activeSelf);
        }

        [Fact]
        public void FacebookLoginFailsWithAMessageAndTheFriendsScreenStaysUsable()
        {
            Game.Launch();
            Assert.False(GameFacebookManager.isLoggedIn);
            FriendsManager.Toggle(true);
            Engine.RunFrames(2);
            UIFriends friends = Find<UIFriends>();
            Assert.True(friends.isShown);

            // Logged out, the inbox tab is hidden and the Facebook leaderboard offers to connect.
            Assert.False(friends.transform.Find("Tab3").gameObject.activeSelf);
            friends.OnTab2Click();
            Engine.RunFrames(1);
            UIFacebookConnectButton connect = friends.GetComponentInChildren<UIFacebookConnectButton>();
            Assert.NotNull(connect);
            Assert.Equal("Connect", Labels(connect)[0]);
            connect.OnClick();
            Engine.RunFrames(3);
            Assert.True(UIMessage.isInstanceShown);
            Assert.Equal("Login Failed", UIMessage.currentMessage.title);
            Find<UIMessage>().OnConfirmClick();

            // Asking friends for energy also needs login: it fails the same way, no friend list opens.
            GameFacebookManager.ShowSelectFriendsAskForRequestUI();
            Engine.RunFrames(3);
            Assert.Equal("Login Failed", UIMessage.currentMessage.title);
            Assert.False(Find<UIFacebookSelectFriends>().isShown);
            Find<UIMessage>().OnConfirmClick();

            friends.OnTab1Click();
            Assert.True(Find<UIFriendMap>().gameObject.activeInHierarchy);
            friends.OnBackClick();
            Assert.False(friends.isShown);
            Assert.DoesNotContain(Debug.logLines.Skip(_logStart), line => line.StartsWith("[Exception]"));
        }

        [Fact]
        public void ScreenshotIsSavedUnderPersistentDataAndSharedThroughTheDevice()
        {
            Game.Launch();
            ScreenshotCamera.TakeScreenshot(3f);
            Engine.RunSeconds(4f);
            Assert.True(ScreenshotCamera.screenshotTaken);
            Assert.StartsWith(Application.persistentDataPath, ScreenshotManager.filePath);
            Assert.True(File.Exists(ScreenshotManager.filePath));

            UIShareButton share = Find<UIEnding>().GetComponentsInChildren<UIShareButton>(true).First(b => !(b is UIFacebookShareButton));
            share.OnClick();
            Engine.RunSeconds(1f);
            Assert.Contains(Debug.logLines, line => line.Contains("shareWithNativeShareIntent") && line.Contains(ScreenshotManager.filePath));
            NoErrors();
        }

        [Fact]
        public void UnknownRedeemCodeIsRefusedWithAMessage()
        {
            Game.Launch();
            int coins = CurrencyManager.coinCount;
            UISettings settings = Find<UISettings>();
            settings.OnRedeemClick();
            TypeAndConfirm("NOTACODE");
            Assert.True(Engine.RunUntil(() => UIMessage.isInstanceShown, 100));
            Assert.Equal("Invalid code.", UIMessage.currentMessage.content);
            Assert.Equal(coins, CurrencyManager.coinCount);
        }

        [Fact]
        public void GameCenterAndNotificationButtonsWorkWithoutTheServices()
        {
            Game.Launch();
            int coins = CurrencyManager.coinCount;
            UISettings settings = Find<UISettings>();
            settings.OnLoginPlayGameCenterClick();
            settings.OnLeaderboardsClick();
            settings.OnAchievementsClick();
            settings.OnLoadGameSaveClick();
            Engine.RunFrames(2);
            Assert.False(PlayGameCenterManager.isAuthenticated);
            Assert.Equal(coins, CurrencyManager.coinCount);

            Assert.False(NotificationLocalManager.isEnabled);
            settings.OnNotificationClick();
            Assert.True(NotificationLocalManager.isEnabled);
            Find<NotificationLocalManager>().SendMessage("OnApplicationPause", true);
            settings.OnNotificationClick();
            Assert.False(NotificationLocalManager.isEnabled);
            NoErrors();
        }
    }
}
