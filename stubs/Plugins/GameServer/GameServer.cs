// Stand-in for the game's own server (not rebuilt here): a small HTTP server on 127.0.0.1 that keeps players and scores in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

/// <summary>
/// Answers the requests ServerManager's callers make, in JSON (paths after the domain; gameId is
/// taken and not checked, as one game uses it):
/// GET ping; POST players/{gameId} (new player) and players/{gameId}/{playerId} (name);
/// GET leaderboard/{gameId}/{playerId} (current leaderboard, its rewards, the player's score and
/// any rank reward of an ended one); POST scores/{gameId}/{playerId} (score, highscore);
/// GET scores/{gameId}/{playerId} and highscores/{gameId}/{playerId} (ranking and the player's row);
/// POST redeem/{gameId}/{playerId} (code: its items, once a player, from RedeemCodes.csv beside it).
/// A leaderboard runs one UTC day; its id is the date as yyyymmdd.
/// </summary>
public static class GameServer
{
    const int RANKING_SIZE = 100;

    // Rewards as {key, items}: rank brackets (a key of 9999999 is the open last bracket) and score thresholds.
    static readonly object[][] RANK_REWARDS =
    {
        new object[] { 1, "Gem", 50 }, new object[] { 3, "Gem", 30 }, new object[] { 10, "Gem", 10 },
        new object[] { 50, "Coin", 500 }, new object[] { 9999999, "Coin", 100 },
    };
    static readonly object[][] SCORE_REWARDS =
    {
        new object[] { 100, "Coin", 200 }, new object[] { 300, "Coin", 500 }, new object[] { 600, "Gem", 10 }, new object[] { 1000, "Gem", 30 },
    };

    // Redeem codes, a row an item: code,itemType,id,amount.
    static readonly ILookup<string, string[]> REDEEM_CODES = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "GameServer", "RedeemCodes.csv")).Skip(1).Select(l => l.Split(',')).ToLookup(r => r[0]);

    static readonly object s_Lock = new object();
    static HttpListener s_Listener;
    static readonly Dictionary<int, string> s_Players = new Dictionary<int, string>();
    static readonly Dictionary<int, Dictionary<int, int>> s_Scores = new Dictionary<int, Dictionary<int, int>>();
    static readonly Dictionary<int, int> s_Highscores = new Dictionary<int, int>();
    static readonly HashSet<string> s_RankRewarded = new HashSet<string>();
    static readonly HashSet<string> s_Redeemed = new HashSet<string>();

    /// <summary>Time the leaderboards run on; the wall clock unless a test sets another.</summary>
    public static Func<DateTime> utcNow = () => DateTime.UtcNow;

    /// <summary>Listens on http://127.0.0.1:{port}/ with empty data.</summary>
    public static void Start(int port)
    {
        Stop();
        lock (s_Lock)
        {
            s_Players.Clear();
            s_Scores.Clear();
            s_Highscores.Clear();
            s_RankRewarded.Clear();
            s_Redeemed.Clear();
        }
        s_Listener = new HttpListener();
        s_Listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        s_Listener.Start();
        s_Listener.BeginGetContext(OnContext, s_Listener);
    }

    public static void Stop()
    {
        if (null != s_Listener)
        {
            s_Listener.Close();
            s_Listener = null;
        }
    }

    static void OnContext(IAsyncResult result)
    {
        HttpListener listener = (HttpListener)result.AsyncState;
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(result);
            listener.BeginGetContext(OnContext, listener);
        }
        catch (Exception)
        {
            return; // stopped
        }
        int status = 200;
        object reply;
        try
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            lock (s_Lock)
            {
                reply = Answer(context.Request.HttpMethod, context.Request.Url.AbsolutePath.Trim('/').Split('/'), ParseForm(body));
            }
            if (null == reply)
            {
                status = 404;
                reply = new Hashtable { { "error", "Not found" } };
            }
        }
        catch (Exception e)
        {
            status = 400;
            reply = new Hashtable { { "error", e.Message } };
        }
        byte[] bytes = Encoding.UTF8.GetBytes(MiniJSON.jsonEncode(reply));
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static Dictionary<string, string> ParseForm(string body)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (string pair in body.Split('&').Where(p => p.Length > 0))
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            form[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : string.Empty;
        }
        return form;
    }

    /// <summary>The reply for a request, or null when nothing answers it (404).</summary>
    static object Answer(string method, string[] path, Dictionary<string, string> form)
    {
        bool post = method == "POST";
        int playerId = path.Length > 2 ? int.Parse(path[2]) : 0;
        if (path.Length > 2 && path[0] != "players" && !s_Players.ContainsKey(playerId))
        {
            return null;
        }
        switch (path[0])
        {
            case "ping":
                return new Hashtable { { "ok", true } };
            case "players":
                if (!post || path.Length < 2) return null;
                if (path.Length == 2)
                {
                    playerId = s_Players.Count + 1;
                    s_Players[playerId] = string.Empty;
                }
                else if (!s_Players.ContainsKey(playerId)) return null;
                if (form.ContainsKey("name")) s_Players[playerId] = form["name"];
                return new Hashtable { { "id", playerId }, { "name", s_Players[playerId] } };
            case "leaderboard":
                return post ? null : Leaderboard(playerId);
            case "scores":
                if (post)
                {
                    Dictionary<int, int> scores = Period(LeaderboardId(utcNow()));
                    scores[playerId] = Math.Max(scores.ContainsKey(playerId) ? scores[playerId] : 0, int.Parse(form["score"]));
                    s_Highscores[playerId] = Math.Max(s_Highscores.ContainsKey(playerId) ? s_Highscores[playerId] : 0, int.Parse(form["highscore"]));
                    return new Hashtable { { "score", scores[playerId] }, { "highscore", s_Highscores[playerId] } };
                }
                return Ranking(Period(LeaderboardId(utcNow())), playerId);
            case "highscores":
                return post ? null : Ranking(s_Highscores, playerId);
            case "redeem":
                if (!post || !REDEEM_CODES.Contains(form["code"]) || !s_Redeemed.Add(form["code"] + "/" + playerId)) return null;
                return new Hashtable { { "items", new ArrayList(REDEEM_CODES[form["code"]].Select(r => new Hashtable { { "itemType", r[1] }, { "id", int.Parse(r[2]) }, { "amount", int.Parse(r[3]) } }).ToArray()) } };
        }
        return null;
    }

    static Hashtable Leaderboard(int playerId)
    {
        DateTime now = utcNow();
        int id = LeaderboardId(now);
        Dictionary<int, int> scores = Period(id);
        Hashtable reply = new Hashtable
        {
            { "id", id },
            { "end", new DateTimeOffset(now.Date.AddDays(1), TimeSpan.Zero).ToUnixTimeSeconds() },
            { "score", scores.ContainsKey(playerId) ? scores[playerId] : 0 },
            { "rankRewards", Rewards(RANK_REWARDS) },
            { "scoreRewards", Rewards(SCORE_REWARDS) },
        };
        // The rank reward of the latest ended leaderboard the player scored in, given once.
        foreach (int ended in s_Scores.Keys.Where(k => k < id && s_Scores[k].ContainsKey(playerId)).OrderByDescending(k => k))
        {
            if (s_RankRewarded.Add(ended + "/" + playerId) && !reply.ContainsKey("reward"))
            {
                int rank = Sorted(s_Scores[ended]).FindIndex(p => p.Key == playerId) + 1;
                object[] bracket = RANK_REWARDS.First(r => rank <= (int)r[0]);
                reply["reward"] = new Hashtable { { "rank", rank }, { "leaderboardId", ended }, { "items", ((Hashtable)Rewards(new[] { bracket })[0])["items"] } };
            }
        }
        return reply;
    }

    static int LeaderboardId(DateTime utc)
    {
        return utc.Year * 10000 + utc.Month * 100 + utc.Day;
    }

    static Dictionary<int, int> Period(int leaderboardId)
    {
        if (!s_Scores.ContainsKey(leaderboardId))
        {
            s_Scores[leaderboardId] = new Dictionary<int, int>();
        }
        return s_Scores[leaderboardId];
    }

    static ArrayList Rewards(object[][] table)
    {
        ArrayList list = new ArrayList();
        foreach (object[] r in table)
        {
            list.Add(new Hashtable { { "key", r[0] }, { "items", new ArrayList { new Hashtable { { "itemType", r[1] }, { "id", 0 }, { "amount", r[2] } } } } });
        }
        return list;
    }

    static List<KeyValuePair<int, int>> Sorted(Dictionary<int, int> scores)
    {
        return scores.OrderByDescending(p => p.Value).ThenBy(p => p.Key).ToList();
    }

    /// <summary>The top rows and the player's own row (rank 0 when the player has no score).</summary>
    static Hashtable Ranking(Dictionary<int, int> scores, int playerId)
    {
        List<KeyValuePair<int, int>> sorted = Sorted(scores);
        ArrayList rows = new ArrayList();
        for (int i = 0; i < sorted.Count && i < RANKING_SIZE; i++)
        {
            rows.Add(Row(sorted[i].Key, i + 1, sorted[i].Value));
        }
        int index = sorted.FindIndex(p => p.Key == playerId);
        return new Hashtable { { "ranking", rows }, { "player", Row(playerId, index + 1, index >= 0 ? sorted[index].Value : 0) } };
    }

    static Hashtable Row(int playerId, int rank, int score)
    {
        return new Hashtable { { "playerId", playerId }, { "rank", rank }, { "name", s_Players[playerId] }, { "score", score } };
    }
}
