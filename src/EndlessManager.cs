/*
 * Static helpers for Endless mode. Collected items add stars to the current map. Starting a game
 * pings the server behind a loading screen and confirms the start only on a successful reply. Init
 * turns today's date into an integer, and scores are forwarded to the server leaderboard.
 */
using System;
using UnityEngine;
using System.Collections;

public static class EndlessManager 
{
    #region Endless
    public static void Collect(BaseItem item)
    {
        WorldManager.AddCurrentMapStarCount(item.amount);
    }
    #endregion

    #region Server
    public static void CheckStartGame()
    {
        // The method does not return after this message, so the ping below is still attempted
        // while offline.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            new CalriRio.Message()
            {
                format = CalriRio.MessageFormat.Confirm,
                title = "Connection Error",
                content = "Unable to connect with the server. Check your network connection and try again."
            }.Show();
        }

        CalriRio.Loading.Show();
        ServerManager.Get("ping", OnPingCompleted, OnPingFailed);
    }

    /// <summary>
    /// The reply table is ignored; any successful ping starts the game.
    /// </summary>
    private static void OnPingCompleted(Hashtable dummy)
    {
        CalriRio.Loading.Hide();
        GameManager.ConfirmStartGame(true);
    }

    /// <summary>
    /// The error text is ignored; the loading screen is closed and a fixed message is shown.
    /// </summary>
    private static void OnPingFailed(string dummy)
    {
        CalriRio.Loading.Hide();
        new CalriRio.Message()
        {
            format = CalriRio.MessageFormat.Confirm,
            title = "Connection Error",
            content = "Unable to connect with the server. Check your network connection and try again."
        }.Show();
    }

    public static int Init()
    {
        DateTime dateTime = DateTimeUtils.Now().Date;
        // Produces an eight-digit yyyymmdd number, because the year has four digits and the month
        // and day are zero-padded to two.
        return Int32.Parse(string.Format("{0:D2}{1:D2}{2:D2}", dateTime.Year, dateTime.Month, dateTime.Day));
    }

    public static void SubmitScores(int score, int highscore)
    {
        CalriRio.ServerLeaderboardManager.PostScores(score, highscore);
    }
    #endregion
}
