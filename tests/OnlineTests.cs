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
        /// <summary>
        /// Uri.Port gives the scheme's default port when the ServerSettings domain names none. The
        /// field is static readonly, so it is read once per run, and Start after a Stop reuses the
        /// same port.
        /// </summary>
        static readonly int Port = new Uri(Resources.Load<ServerSettings>("ServerSettings").domain).Port;

        public OnlineTests()
        {
            GameServer.utcNow = () => DateTime.UtcNow;
            GameServer.Start(Port);
        }

        /// <summary>
        /// xUnit calls Dispose after each test, even a failed one. This frees the port for the next
        /// test's Start and undoes any clock shift.
        /// </summary>
        public void Dispose()
        {
            GameServer.Stop();
            GameServer.utcNow = () => DateTime.UtcNow;
        }

        /// <summary>The game started and the leaderboard fetched again for this save.</summary>
        static void LaunchOnline()
        {
            // Launch alone leaves the leaderboard as it was fetched during startup. Reset makes it
            // fetch again from this test's server for the fresh save, and the assert fails if that
            // takes longer than the wait limit.
            Game.Launch();
            ServerLeaderboardManager.Reset();
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.isInitialized, 100));
        }

        static string[] Labels(Component under)
        {
            // Components are gathered with inactive ones included, then filtered to those active
            // in the hierarchy. The result is only the visible texts, in hierarchy order, which is
            // why callers can index [0] or compare whole sequences.
            return under.GetComponentsInChildren<UILabel>(true).Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
        }

        /// <summary>Nothing logged as an error or exception since the game was launched.</summary>
        static void NoErrors()
        {
            // Game.Fresh clears Debug.logLines, so scanning the whole log covers exactly this
            // launch. This check is stricter than Game.NoExceptions because it also rejects
            // "[Error]" lines.
            Assert.DoesNotContain(Debug.logLines, line => line.StartsWith("[Exception]") || line.StartsWith("[Error]"));
        }

        /// <summary>Types into the shown input box and clicks confirm, as the player does.</summary>
        static void TypeAndConfirm(string text)
        {
            UIInputBox box = Game.UI<UIInputBox>();
            Assert.True(box.isShown);
            // Setting the value alone does not notify the box. OnInputChange then makes it react
            // as if the text had been typed, before confirm is clicked.
            box.GetComponentInChildren<UIInput>(true).value = text;
            box.OnInputChange();
            box.OnConfirmClick();
        }

        [Fact]
        public void EndlessScoreIsPostedAndTheLeaderboardScreenShowsItInTheRanking()
        {
            LaunchOnline();
            int coins = CurrencyManager.coinCount;

            // The score is 250 and the wave 12; the highscore tab below is expected to show the
            // 12.
            EndlessManager.SubmitScores(250, 12);
            // The post is asynchronous, so the test polls until the refetched scores include the
            // submitted one.
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.scores.Any(s => s.score == 250), 100));
            // The main menu's ranking button shows the score and the new leaderboard's mark, which it clears.
            UIServerLeaderboardButton button = Game.UI<UIMainMenu>().GetComponentsInChildren<UIServerLeaderboardButton>().First(b => !(b is UIEndlessButton));
            GameObject newMark = button.transform.Find("_newGO").gameObject;
            Assert.Equal("250", button.transform.Find("_scoreLabel").GetComponent<UILabel>().text);
            Assert.True(newMark.activeSelf);
            // SendMessage calls the button's OnClick by name. The three frames let the screen open
            // and the new mark clear.
            button.SendMessage("OnClick");
            Engine.RunFrames(3);
            Assert.False(newMark.activeSelf);

            UIServerLeaderboard screen = Game.UI<UIServerLeaderboard>();
            Assert.True(screen.isShown);
            // The highscore ranking derives from the score ranking, so it also matches this
            // search; it is excluded to get the plain score ranking.
            UIServerLeaderboardScoreRanking ranking = screen.GetComponentsInChildren<UIServerLeaderboardScoreRanking>(true).First(r => !(r is UIServerLeaderboardHighscoreRanking));
            Assert.True(ranking.gameObject.activeInHierarchy);
            Assert.Contains("250", Labels(ranking));
            Assert.Contains(Labels(screen), text => text.StartsWith("End in "));
            // 250 passed the first score threshold (100): its reward is given.
            Assert.Equal(coins + 200, CurrencyManager.coinCount);

            // The highscore tab ranks the best wave.
            screen.OnTab3Click();
            // Without the include-inactive flag, this lookup finds the highscore ranking only if
            // tab 3 actually made it active.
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
            // Reaching 700 in one submission crosses two coin thresholds, 200 and then 500, and
            // earns 10 gems.
            Assert.Equal(coins + 200 + 500, CurrencyManager.coinCount);
            Assert.Equal(gems + 10, CurrencyManager.gemCount);
            // 650 is below the best score, and 800 crosses no new threshold. Coins stay at +700
            // and gems at +10, which shows each threshold pays only once.
            EndlessManager.SubmitScores(650, 20);
            EndlessManager.SubmitScores(800, 22);
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.myScore == 800, 100));
            Assert.Equal(coins + 700, CurrencyManager.coinCount);
            Assert.Equal(gems + 10, CurrencyManager.gemCount);

            // A day later that leaderboard has ended: first place's reward comes with the new one.
            GameServer.utcNow = () => DateTime.UtcNow;
            // The refetch uses real time. The old leaderboard has ended, so its first-place rank
            // reward arrives and a new leaderboard starts with myScore 0.
            ServerLeaderboardManager.Reset();
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.isInitialized, 100));
            Assert.True(ServerLeaderboardManager.hasReward);
            Assert.Equal(0, ServerLeaderboardManager.myScore);
            Assert.Equal(gems + 10 + 50, CurrencyManager.gemCount);

            // The endless button opens the ranking on its rewards tab.
            Game.UI<UIEndlessButton>().SendMessage("OnClick");
            Engine.RunFrames(3);
            UIServerLeaderboardRewards rankRewards = Game.UI<UIServerLeaderboard>().GetComponentsInChildren<UIServerLeaderboardRewards>(true).First(r => r.gameObject.activeInHierarchy);
            // Each reward slot's first visible label is its rank band; the test expects five bands
            // in this order.
            Assert.Equal(new[] { "1", "2-3", "4-10", "11-50", "51+" }, rankRewards.GetComponentsInChildren<UIServerLeaderboardRewardSlot>().Select(s => Labels(s)[0]));
            // Opening the rewards tab clears the pending-reward flag.
            Assert.False(ServerLeaderboardManager.hasReward);

            // Fetched again, the reward is not given twice.
            ServerLeaderboardManager.Reset();
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.isInitialized, 100));
            Assert.False(ServerLeaderboardManager.hasReward);
            // 60 is the 10 score-reward gems plus the 50 first-place gems: no second rank reward
            // after the refetch.
            Assert.Equal(gems + 60, CurrencyManager.gemCount);
            NoErrors();
        }

        [Fact]
        public void PlayerRenamesThemselvesFromTheirRowAndTheRankingShowsTheNewName()
        {
            LaunchOnline();
            EndlessManager.SubmitScores(120, 5);
            // Only this save has posted, so exactly one score means its own row is back.
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.scores.Count == 1, 100));
            ServerLeaderboardManager.Toggle(true);
            Engine.RunFrames(3);

            // With a single score, the first slot is the player's own row.
            UIServerLeaderboardScoreSlot myRow = Game.UI<UIServerLeaderboard>().GetComponentsInChildren<UIServerLeaderboardScoreSlot>().First();
            myRow.OnMyRowClick();
            UIInputBox box = Game.UI<UIInputBox>();
            UISprite confirm = box.GetComponentsInChildren<UISprite>(true).First();
            // Confirm lights up from three characters on.
            box.GetComponentInChildren<UIInput>(true).value = "Rio";
            box.OnInputChange();
            // "Rio" has three characters and lights confirm white; "Ri" has two and greys it out.
            Assert.Equal(Color.white, confirm.color);
            box.GetComponentInChildren<UIInput>(true).value = "Ri";
            box.OnInputChange();
            Assert.Equal(Color.grey, confirm.color);
            // Longer names are cut to twelve characters.
            TypeAndConfirm("Rio the Defender!");
            // "Rio the Defender!" has 17 characters and is cut to its first 12, "Rio the Defe".
            // The row's label changes right away, while the server-side name follows later.
            Assert.Contains("Rio the Defe", Labels(myRow));
            Assert.True(Engine.RunUntil(() => ServerPlayerManager.playerName == "Rio the Defe", 100));
            // Opened again, an emptied field shows the prompt in place of the name.
            myRow.OnMyRowClick();
            box.OnInputChange();
            Assert.Equal("Enter Your Name", box.transform.Find("_textLabel").GetComponent<UILabel>().text);

            // The name stored in the ranking is only seen after the scores are fetched again.
            ServerLeaderboardManager.GetScores();
            Assert.True(Engine.RunUntil(() => ServerLeaderboardManager.scores[0].name == "Rio the Defe", 100));
            // A name typed with a line break: the first confirm takes the break out, the next renames.
            TypeAndConfirm("Rio\nDee");
            // The first confirm, inside TypeAndConfirm, only removes the line break. This second
            // confirm sends "RioDee".
            box.OnConfirmClick();
            Assert.True(Engine.RunUntil(() => ServerPlayerManager.playerName == "RioDee", 100));
            NoErrors();
        }

        [Fact]
        public void WithTheServerDownTheLeaderboardWaitsAndRetryLoadsIt()
        {
            Game.Launch();
            // The server is stopped before Reset, so the refetch fails and the leaderboard stays
            // uninitialized.
            GameServer.Stop();
            ServerLeaderboardManager.Reset();
            Engine.RunFrames(5);
            Assert.False(ServerLeaderboardManager.isInitialized);

            ServerLeaderboardManager.Toggle(true);
            UIServerLeaderboard screen = Game.UI<UIServerLeaderboard>();
            // After eleven seconds of game time on the open screen, the retry button is expected
            // to show.
            Engine.RunSeconds(11f);
            // The retry button is a private field, so it is read by reflection.
            GameObject retry = (GameObject)typeof(UIServerLeaderboard).GetField("_retryButtonGO", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen);
            Assert.True(retry.activeSelf);

            // Dispose's Stop will later stop this second listener as well.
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
            // No login has been made on a fresh save, so every Facebook action below takes the
            // logged-out path.
            Assert.False(GameFacebookManager.isLoggedIn);
            Game.UI<UIFriendButton>().OnClick();
            Engine.RunFrames(2);
            UIFriends friends = Game.UI<UIFriends>();
            Assert.True(friends.isShown);

            // Logged out, the inbox tab is hidden and the Facebook leaderboard offers to connect.
            Assert.False(friends.transform.Find("Tab3").gameObject.activeSelf);
            friends.OnTab2Click();
            Engine.RunFrames(1);
            UIFacebookConnectButton connect = friends.GetComponentInChildren<UIFacebookConnectButton>();
            Assert.NotNull(connect);
            // Logged out, the connect button's first visible label reads "Connect".
            Assert.Equal("Connect", Labels(connect)[0]);
            connect.OnClick();
            Engine.RunFrames(3);
            Assert.True(UIMessage.isInstanceShown);
            Assert.Equal("Login Failed", UIMessage.currentMessage.title);
            Game.UI<UIMessage>().OnConfirmClick();

            // Asking friends for energy also needs login: it fails the same way, no friend list opens.
            Game.UI<UIFacebookAskForRequestsButton>().OnClick();
            Engine.RunFrames(3);
            Assert.Equal("Login Failed", UIMessage.currentMessage.title);
            UIFacebookSelectFriends select = Game.UI<UIFacebookSelectFriends>();
            Assert.False(select.isShown);
            Game.UI<UIMessage>().OnConfirmClick();

            // Sending energy opens the friend list, empty with its hint; the victory story is not posted logged out.
            Game.UI<UIFacebookSendRequestsButton>().SendMessage("OnClick");
            // No frames run between the click and this check, so the friend list must show at
            // once.
            Assert.True(select.isShown);
            Assert.Equal("Send Energies", select.transform.Find("_titleLabel").GetComponent<UILabel>().text);
            Assert.True(select.transform.Find("_noFriendHintGO").gameObject.activeSelf);
            select.OnBackClick();
            Game.UI<UIFacebookPostCelebrateStoryButton>().OnClick();
            Assert.Contains(Debug.logLines, line => line.Contains("PostStory - Not logged in yet"));

            friends.OnTab1Click();
            Assert.True(Game.UI<UIFriendMap>().gameObject.activeInHierarchy);
            friends.OnBackClick();
            Assert.False(friends.isShown);
            // Only exceptions are checked here, not "[Error]" lines as NoErrors does.
            Game.NoExceptions();
        }

        [Fact]
        public void AfterAWonBattleTheShareButtonShowsTheScreenshotWithItsScoreboardAndTheFirstShareIsRewarded()
        {
            // Maps 1 to 11 are cleared with three stars and map 12 is open, so the start buttons
            // launch map 12.
            Game.LaunchToMenu(12);
            Game.UI<UIStartButtons>().OnStartGameClick();
            Game.UI<UIPrepareGame>().OnStartGameClick();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));
            // The player calls the waves early up to the madness wave, whose start takes the screenshot.
            while (WaveManager.currentWave < WaveManager.maxWaves)
            {
                // Each call starts the next wave early; the loop ends once the current wave
                // reaches maxWaves.
                Game.UI<UIInGame>().OnStartWaveClick();
                Engine.RunFrames(2);
            }
            // Starting the madness wave takes the screenshot, and the test waits for it before
            // passing the game.
            Assert.True(Engine.RunUntil(() => ScreenshotCamera.screenshotTaken, 3000));
            Game.UI<UIInGame>().OnPassGameClick();
            // The ending's buttons come once its chests are opened (the madness one with its free deal).
            UIEnding ending = Game.UI<UIEnding>();
            Game.OpenChests(ending);
            // The Facebook share button derives from UIShareButton, so it is excluded to get the
            // native share button.
            UIShareButton share = ending.GetComponentsInChildren<UIShareButton>(true).First(b => !(b is UIFacebookShareButton));
            Assert.True(Engine.RunUntil(() => share.gameObject.activeInHierarchy, 600));
            Engine.RunSeconds(1f);

            // Shown again with the scoreboard on it, the screenshot fills the ending's preview.
            UITexture preview = Game.UI<ScreenshotTexture>().GetComponent<UITexture>();
            Assert.True(preview.gameObject.activeInHierarchy);
            Assert.NotNull(preview.mainTexture);
            // The preview shows the very texture object held by ScreenshotCamera, not a copy.
            Assert.Same(ScreenshotCamera.texture, preview.mainTexture);
            UIScreenshotScoreboard scoreboard = Game.UI<UIScreenshotScoreboard>();
            Assert.True(scoreboard.gameObject.activeSelf);
            GameResult result = EndingManager.lastGameResult;
            // The scoreboard's visible labels must match the last game result in this order: wave,
            // kills, map.
            Assert.Equal(new[] { "Wave: " + result.waveCount + "/" + WaveManager.maxWaves, "Monster Kills: " + result.killCount, "Map #" + result.mapId }, Labels(scoreboard));
            Assert.StartsWith(Application.persistentDataPath, ScreenshotManager.filePath);
            Assert.True(File.Exists(ScreenshotManager.filePath));

            int coins = CurrencyManager.coinCount;
            share.OnClick();
            Engine.RunSeconds(1f);
            // Sharing logs the native share intent with the saved screenshot's file path.
            Assert.Contains(Debug.logLines, line => line.Contains("shareWithNativeShareIntent") && line.Contains(ScreenshotManager.filePath));
            Assert.Equal("Share Succeed", UIMessage.currentMessage.title);
            // Only the first share pays 100 coins; the second share below leaves the count
            // unchanged.
            Assert.Equal(coins + 100, CurrencyManager.coinCount);
            Game.UI<UIMessage>().OnConfirmClick();
            share.OnClick();
            Engine.RunSeconds(1f);
            Assert.Equal(coins + 100, CurrencyManager.coinCount);
            NoErrors();
        }

        [Fact]
        public void ARedeemCodeGivesItsRewardOnceAndUnknownCodesAreRefused()
        {
            Game.Launch();
            int coins = CurrencyManager.coinCount, gems = CurrencyManager.gemCount;
            UISettings settings = Game.UI<UISettings>();
            settings.OnRedeemClick();
            TypeAndConfirm("WELCOME");
            Assert.True(Engine.RunUntil(() => UIMessage.isInstanceShown, 100));
            Assert.Equal("Redeem", UIMessage.currentMessage.title);
            // The code "WELCOME" gives 1000 coins and 20 gems, confirmed by a "Redeem" message.
            Assert.Equal(coins + 1000, CurrencyManager.coinCount);
            Assert.Equal(gems + 20, CurrencyManager.gemCount);
            Game.UI<UIMessage>().OnConfirmClick();

            // The same code a second time, and a code the server doesn't know, are refused.
            foreach (string code in new[] { "WELCOME", "NOTACODE" })
            {
                settings.OnRedeemClick();
                TypeAndConfirm(code);
                Assert.True(Engine.RunUntil(() => UIMessage.isInstanceShown, 100));
                Assert.Equal("Invalid code.", UIMessage.currentMessage.content);
                Game.UI<UIMessage>().OnConfirmClick();
            }
            // Neither refused code changed the balance, so only the first redemption paid.
            Assert.Equal(coins + 1000, CurrencyManager.coinCount);
            Assert.Equal(gems + 20, CurrencyManager.gemCount);
        }
    }
}
