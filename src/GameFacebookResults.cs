/*
 * Shapes a Facebook scores reply: a list of entries, each with an int score and its user.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class FacebookScoresResult : FacebookBaseDTO {
    public List<FacebookScore> data = new List<FacebookScore>();
}

public class FacebookScore : FacebookBaseDTO {
    public int score;
    public FacebookFriend user;
}
