using UnityEngine;

namespace Host
{
    /// <summary>Scene content of the online and social screens.</summary>
    public static class Online
    {
        public static void Build(Transform root)
        {
            BuildServerLeaderboard(root);
            BuildFriends(root);

            // The main menu's ways in: the friend button, the ranking's button (score badge and "new"
            // mark) and the endless button (opens the ranking when it is new or holds a reward).
            Transform menu = root.GetComponentInChildren<UIMainMenu>(true).transform;
            menu.Find("_friendButtonGO").gameObject.AddComponent<UIFriendButton>();
            Scenes.New("ServerLeaderboardButton", menu.Find("_panelGO"), typeof(UIServerLeaderboardButton));
            Scenes.New("EndlessButton", menu.Find("_panelGO"), typeof(UIEndlessButton));

            // The parts the input box, the ending's share buttons and the reward rows use.
            UIInputBox inputBox = root.GetComponentInChildren<UIInputBox>(true);
            Scenes.Set(inputBox, "_confirmButtonGO", Scenes.New("ConfirmButton", inputBox.transform, typeof(UISprite)));
            UIEnding ending = root.GetComponentInChildren<UIEnding>(true);
            Scenes.Set(ending, "_genericShareButtonGO", Scenes.New("ShareButton", ending.transform, typeof(UIShareButton)));
            Scenes.Set(ending, "_facebbokShareButtonGO", Scenes.New("FacebookShareButton", ending.transform, typeof(UIFacebookShareButton)));
            // The screenshot's scoreboard (wave, kills, map), shown on the picture, and its preview
            // beside the share buttons, whose first share of a day gives coins.
            Scenes.Set(Object.FindObjectOfType<ScreenshotCamera>(), "_uiGO", Scenes.New("UIScreenshotScoreboard", root, typeof(UIScreenshotScoreboard)));
            GameObject preview = Scenes.New("ScreenshotPreview", ending.transform, typeof(UITexture), typeof(ScreenshotTexture));
            foreach (UIShareButton share in ending.GetComponentsInChildren<UIShareButton>(true))
            {
                Scenes.Set(share, "_screenshotPreviewGO", preview);
                Scenes.Set(share, "_rewardAmount", 100);
            }
            GameObject rewardSlot = Prefabs.Slot(typeof(UIServerLeaderboardRewardSlot));
            Scenes.Set(rewardSlot.GetComponent<UIServerLeaderboardRewardSlot>(), "_cardSlot", Scenes.New("CardSlot", rewardSlot.transform, typeof(UICardSlot)).GetComponent<UICardSlot>());
        }

        /// <summary>
        /// The server leaderboard's four tabs and their pages, which start hidden: score rewards, the
        /// current ranking (the default tab), the highscore ranking, and rank rewards (the tab shown
        /// when a rank reward came in).
        /// </summary>
        static void BuildServerLeaderboard(Transform root)
        {
            UIServerLeaderboard leaderboard = root.GetComponentInChildren<UIServerLeaderboard>(true);
            UIServerLeaderboardRewards rankRewards = root.GetComponentInChildren<UIServerLeaderboardRewards>(true);
            UIServerLeaderboardRewards scoreRewards = Scenes.New("ScoreRewards", leaderboard.transform, typeof(UIServerLeaderboardRewards)).GetComponent<UIServerLeaderboardRewards>();
            Scenes.Set(scoreRewards, "_rewardType", System.Enum.ToObject(Scenes.Field(scoreRewards, "_rewardType").FieldType, 1));
            Scenes.Set(scoreRewards, "_slotPrefab", Prefabs.Slot(typeof(UIServerLeaderboardRewardSlot)));
            rankRewards.transform.SetParent(leaderboard.transform, false);

            // The highscore page is of its own type (the field is declared as the score page's type).
            Object.DestroyImmediate(((Component)Scenes.Field(leaderboard, "_uiHighscoreRanking").GetValue(leaderboard)).gameObject);
            UIServerLeaderboardHighscoreRanking highscores = Scenes.New("uiHighscoreRanking", leaderboard.transform, typeof(UIServerLeaderboardHighscoreRanking)).GetComponent<UIServerLeaderboardHighscoreRanking>();
            Scenes.Set(highscores, "_slotPrefab", Prefabs.Slot(typeof(UIServerLeaderboardHighscoreSlot)));
            Scenes.Set(leaderboard, "_uiHighscoreRanking", highscores);

            GameObject[] pages =
            {
                scoreRewards.gameObject,
                ((Component)Scenes.Field(leaderboard, "_uiScoreRanking").GetValue(leaderboard)).gameObject,
                highscores.gameObject,
                rankRewards.gameObject,
            };
            Tabs(leaderboard, pages);
        }

        /// <summary>
        /// The friends screen's tabs: the friend map, the Facebook leaderboard (its list, or the
        /// connect button while logged out) and the request inbox, whose tab shows only when logged in;
        /// and its Facebook buttons: ask friends for energy, send them energy, post a victory story.
        /// </summary>
        static void BuildFriends(Transform root)
        {
            UIFriends friends = root.GetComponentInChildren<UIFriends>(true);
            UIFacebookLeaderboard fbLeaderboard = root.GetComponentInChildren<UIFacebookLeaderboard>(true);
            Scenes.Set(fbLeaderboard, "_panelGO", Scenes.New("List", fbLeaderboard.transform));
            Scenes.Set(fbLeaderboard, "_facebookConnectHintGO", Scenes.New("ConnectHint", fbLeaderboard.transform, typeof(UIFacebookConnectButton)));
            GameObject[] pages =
            {
                root.GetComponentInChildren<UIFriendMap>(true).gameObject,
                fbLeaderboard.gameObject,
                root.GetComponentInChildren<UIFacebookRequests>(true).gameObject,
            };
            Transform[] tabs = Tabs(friends, pages);
            Scenes.New("AskForRequestsButton", friends.transform, typeof(UIFacebookAskForRequestsButton));
            Scenes.New("SendRequestsButton", friends.transform, typeof(UIFacebookSendRequestsButton));
            Scenes.New("PostCelebrateStoryButton", friends.transform, typeof(UIFacebookPostCelebrateStoryButton));
            Scenes.Set(friends, "_hiddenTabOnDisconnectTFs", new[] { tabs[2] });
        }

        /// <summary>Moves the pages under the screen, hidden, with one tab each; sets _pageGOs and _tabTFs.</summary>
        static Transform[] Tabs(Component screen, GameObject[] pages)
        {
            Transform[] tabs = new Transform[pages.Length];
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].transform.SetParent(screen.transform, false);
                pages[i].SetActive(false);
                tabs[i] = Scenes.New("Tab" + (i + 1), screen.transform, typeof(UILabel)).transform;
            }
            Scenes.Set(screen, "_pageGOs", pages);
            Scenes.Set(screen, "_tabTFs", tabs);
            return tabs;
        }
    }
}
