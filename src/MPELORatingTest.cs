/*
 * Runs a repeated three-player Elo rating scenario and logs each step. The test component plays
 * 100 matches with the same winner, computing every player's new rating from the current ratings
 * before committing any of them. MPELORating holds one match's players and computes a player's new
 * rating as the sum of pairwise Elo updates against every other player, returning a text trace of
 * the arithmetic; MPELOMatchPlayer carries the rating, the pending new rating, the match result
 * and the K factor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MPELORatingTest : MonoBehaviour
{
    MPELOMatchPlayer alex = new MPELOMatchPlayer("alex");
    MPELOMatchPlayer lnz = new MPELOMatchPlayer("lnx");
    MPELOMatchPlayer seq = new MPELOMatchPlayer("seq");

    void Start()
    {
        Run();
    }

    [ContextMenu("Run")]
    public void Run()
    {
        // Provisional players keep K at 25 whatever their rating.
        alex.Provisional = true;
        lnz.Provisional = true;
        seq.Provisional = true;

        for (int idx = 0; idx < 100; ++idx)
        {
            // First round from 1000 each with K 25: the winner gains 12.5 against each loser and
            // reaches 1025, each loser drops to 975, and the gap widens every round.
            AlexWins();
            LogRatings();
        }
    }

    void LogRatings()
    {
        Debug.Log(string.Format("alex: {0}, lnz: {1}, seq: {2}", alex.NewRating, lnz.Rating, seq.Rating));
    }

    void AlexWins()
    {
        // The argument only sets the list capacity; the list starts empty and players are added
        // below.
        MPELORating results = new MPELORating(3);
        alex.Result = MPELORating.MatchResult.Win;
        lnz.Result = MPELORating.MatchResult.Lose;
        seq.Result = MPELORating.MatchResult.Lose;

        results.Matchup.Add(alex);
        results.Matchup.Add(lnz);
        results.Matchup.Add(seq);

        // All three calculations read the old Rating values, so ratings are overwritten only after
        // every player is computed; assigning earlier would let later players see a partly updated
        // matchup.
        Debug.Log(results.CalculateNewRatingForPlayer(alex));
        Debug.Log(results.CalculateNewRatingForPlayer(lnz));
        Debug.Log(results.CalculateNewRatingForPlayer(seq));

        alex.Rating = alex.NewRating;
        lnz.Rating = lnz.NewRating;
        seq.Rating = seq.NewRating;
    }
    void LnzWins()
    {
        MPELORating results = new MPELORating(3);
        alex.Result = MPELORating.MatchResult.Lose;
        lnz.Result = MPELORating.MatchResult.Win;
        seq.Result = MPELORating.MatchResult.Lose;

        results.Matchup.Add(alex);
        results.Matchup.Add(lnz);
        results.Matchup.Add(seq);

        Debug.Log(results.CalculateNewRatingForPlayer(alex));
        Debug.Log(results.CalculateNewRatingForPlayer(lnz));
        Debug.Log(results.CalculateNewRatingForPlayer(seq));

        alex.Rating = alex.NewRating;
        lnz.Rating = lnz.NewRating;
        seq.Rating = seq.NewRating;
    }
    void SeqWins()
    {
        MPELORating results = new MPELORating(3);
        alex.Result = MPELORating.MatchResult.Lose;
        lnz.Result = MPELORating.MatchResult.Lose;
        seq.Result = MPELORating.MatchResult.Win;

        results.Matchup.Add(alex);
        results.Matchup.Add(lnz);
        results.Matchup.Add(seq);

        Debug.Log(results.CalculateNewRatingForPlayer(alex));
        Debug.Log(results.CalculateNewRatingForPlayer(lnz));
        Debug.Log(results.CalculateNewRatingForPlayer(seq));

        alex.Rating = alex.NewRating;
        lnz.Rating = lnz.NewRating;
        seq.Rating = seq.NewRating;
    }
    void TieGame()
    {
        MPELORating results = new MPELORating(3);
        // With equal ratings every expected and actual score is 0.5, so nothing changes; with
        // unequal ratings a tie moves them toward each other.
        alex.Result = MPELORating.MatchResult.Tie;
        lnz.Result = MPELORating.MatchResult.Tie;
        seq.Result = MPELORating.MatchResult.Tie;

        results.Matchup.Add(alex);
        results.Matchup.Add(lnz);
        results.Matchup.Add(seq);

        Debug.Log(results.CalculateNewRatingForPlayer(alex));
        Debug.Log(results.CalculateNewRatingForPlayer(lnz));
        Debug.Log(results.CalculateNewRatingForPlayer(seq));

        alex.Rating = alex.NewRating;
        lnz.Rating = lnz.NewRating;
        seq.Rating = seq.NewRating;
    }
}

public class MPELOMatchPlayer
{
    private string nic;
    private MPELORating.MatchResult result;
    private bool provisional;
    private int rating;
    private int newRating;

    public MPELOMatchPlayer(string nic)
    {
        this.nic = nic;
        // Every new player starts at defaultRating, 1000.
        this.rating = MPELORating.defaultRating; // default
    }

    public int NewRating
    {
        get
        {
            return newRating;
        }

        set
        {
            newRating = value;
        }
    }

    public string Nic
    {
        get
        {
            return nic;
        }

        set
        {
            nic = value;
        }
    }

    public int Rating
    {
        get
        {
            return rating;
        }

        set
        {
            rating = value;
        }
    }

    public bool Provisional
    {
        get
        {
            return provisional;
        }

        set
        {
            provisional = value;
        }
    }

    public MPELORating.MatchResult Result
    {
        get
        {
            return result;
        }

        set
        {
            result = value;
        }
    }

    public int KValue()
    {
        // See http://en.wikipedia.org/wiki/Elo_rating_system#Keeping_ratings_from_7th_edition.2C_retroactive
        if (Provisional) return 25;
        // A non-provisional player at exactly 1000 gets 15, at 1001 gets 10.
        return Rating <= 1000 ? 15 : 10;
    }
}

public class MPELORating
{
    public enum MatchResult
    {
        Win,
        Tie,
        Lose,
    }
    public const int defaultRating = 1000;
    private List<MPELOMatchPlayer> matchup;
    /// <summary>
    /// Used only to size the list; nothing checks the matchup count against it.
    /// </summary>
    private int numPlayers;

    public MPELORating(int numPlayers)
    {
        matchup = new List<MPELOMatchPlayer>(numPlayers);
        this.numPlayers = numPlayers;
    }

    public List<MPELOMatchPlayer> Matchup
    {
        get
        {
            return matchup;
        }

        set
        {
            matchup = value;
        }
    }

    public int NumPlayers
    {
        get
        {
            return numPlayers;
        }

        set
        {
            numPlayers = value;
        }
    }

    /// <summary>
    /// Elo expected score: a 1000 player against a 1100 opponent gets 1/(1+10^0.25), about 0.36,
    /// and equal ratings give 0.5. A line of working is also appended to the shared builder.
    /// </summary>
    protected static float GetExpectedScore(MPELOMatchPlayer player,
        MPELOMatchPlayer opponent,
        System.Text.StringBuilder work)
    {
        float ratingDifferences = opponent.Rating - player.Rating;
        float dividedDifferences = ratingDifferences / 400.0f;
        float expectedScore = 1.0f / (1.0f + Mathf.Pow(10.0f, dividedDifferences));

        work.Append(string.Format("{0} vs {1}:\n", player.Nic, opponent.Nic));
        work.Append(string.Format(" => expected Ea {0} = 1 / (1 + 10 ^ (({1} - {2}) / 400 ))\n", expectedScore, opponent.Rating, player.Rating));
        return expectedScore;
    }

    public static float GetActualScore(MatchResult result)
    {
        switch (result)
        {
            case MatchResult.Win:
                return 1.0f;
            case MatchResult.Tie:
                return 0.5f;
            case MatchResult.Lose:
                return 0.0f;
            // Any value outside the three results is scored as a loss.
            default:
                return 0.0f;
        }
    }

    /// <summary>
    /// Compares the player with every other matchup entry using current Rating values, sums K*(S-E)
    /// over those pairs, rounds, and stores the result in NewRating while leaving Rating unchanged;
    /// the returned string traces the working.
    /// </summary>
    public string CalculateNewRatingForPlayer(MPELOMatchPlayer player)
    {
        System.Text.StringBuilder work = new System.Text.StringBuilder(256);

        work.Append(string.Format("** Calculating new ELO rating for {0} **\n", player.Nic));

        float sumDiffs = 0;
        List<float> diffs = new List<float>();

        foreach (var opponent in matchup)
        {
            // Reference comparison, so the player is skipped only when the same object is in the
            // matchup.
            if (player == opponent) continue; // skip, no need to calculate for the current player

            float E_a = GetExpectedScore(player, opponent, work);
            float S_a = GetActualScore(player.Result);
            // K depends only on the player being rated, not the opponent.
            float K = player.KValue();

            work.Append(string.Format(" => using Sa = {0}; Ea = {1}; K = {2}\n", S_a, E_a, K));

            float newRatingDiff = K * (S_a - E_a);
            sumDiffs += newRatingDiff;
            diffs.Add(newRatingDiff);

            work.Append(string.Format(" => {0} = {1} * ( {2} - {3} )\n", newRatingDiff, K, S_a, E_a));
        }

        float newRatingSummed = diffs.Sum();
        // Second round example: 1025 against two 975 players gives about 10.7 per pair, summing to
        // about 21.4, so NewRating becomes 1046.
        player.NewRating = (int)Mathf.Round(player.Rating + newRatingSummed);
        work.Append(string.Format("R\' {0} = {1} + sum(", player.NewRating, player.Rating));
        foreach (var diff in diffs)
        {
            work.Append(string.Format("{0}, ", diff));
        }
        work.Append(")\n");
        // Rating still holds the old value here, so the trace shows both.
        work.Append(string.Format("** new rating for {0} = {1} (was {2}) **\n", player.Nic, player.NewRating, player.Rating));

        return work.ToString();
    }
}
