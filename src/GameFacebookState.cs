/*
 * Static store for the local Facebook player, cached friends and pending game requests. The player
 * and friends are loaded from PlayerPrefs once, on first use, and written back by the setters.
 * Changes to the player, friends and requests each raise their own event so UI can refresh.
 * Requests are kept only in memory.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Prime31;
using CalriRio;
using UnityEngine;
using UnityEngine.Events;

public static class GameFacebookState {
    public const string PREF_MY_PLAYER = "GameFacebookMyPlayer";
    public static GameFacebookPlayer myPlayer;
    public const string PREF_FRIEND_PLAYERS = "GameFacebookFriendPlayers";
    public static List<GameFacebookPlayer> friendPlayers = new List<GameFacebookPlayer>();
    public static List<GameFacebookRequest> requests = new List<GameFacebookRequest>();

    static GameFacebookState() {
        // Each stored string is parsed by the GameFacebookPlayer constructor, and the friends come
        // from a PlayerPrefsX string array.
        myPlayer = new GameFacebookPlayer(PlayerPrefs.GetString(PREF_MY_PLAYER));
        var friendPlayersArray = PlayerPrefsX.GetStringArray(PREF_FRIEND_PLAYERS);
        foreach (var friendPlayer in friendPlayersArray) {
            friendPlayers.Add(new GameFacebookPlayer(friendPlayer));
        }
    }

    public static event UnityAction myPlayerUpdatedEvet;
    public static string myId { get { return myPlayer.id; } }
    public static string myName { get { return myPlayer.name; } }
    public static Texture myProfileImage { get { return myPlayer.profileImage; } }

    public static void OnMyPlayerUpdated() {
        if (myPlayerUpdatedEvet != null) {
            myPlayerUpdatedEvet();
        }
    }

    /// <summary>
    /// The new id and name are saved before the event fires, so listeners read what was stored.
    /// </summary>
    public static void SetMyPlayer(string id, string name) {
        myPlayer.id = id;
        myPlayer.name = name;
        WriteMyPlayer();
        OnMyPlayerUpdated();
    }

    public static void SetMyScore(int score) {
        myPlayer.score = score;
        WriteMyPlayer();
        OnMyPlayerUpdated();
    }
    
    static void WriteMyPlayer() {
        PlayerPrefs.SetString(PREF_MY_PLAYER, myPlayer.playerPrefs);
    }

    public static event UnityAction friendPlayersUpdatedEvent;
    public static bool hasFriends { get { return friendPlayers.Count > 0; } }

    public static void OnFriendPlayersUpdated() {
        if (friendPlayersUpdatedEvent != null) {
            friendPlayersUpdatedEvent();
        }
    }

    /// <summary>
    /// Builds a new list on each read, holding the player plus all friends sorted by score, highest
    /// first. Changes to that list do not reach the stored friends.
    /// </summary>
    public static List<GameFacebookPlayer> meAndFriendPlayers {
        get {
            var meAndFriendPlayers = new List<GameFacebookPlayer>();
            meAndFriendPlayers.Add(myPlayer);
            meAndFriendPlayers.AddRange(friendPlayers);
            return meAndFriendPlayers.OrderByDescending(gfi => gfi.score).ToList();
        }
    }

    /// <summary>
    /// Changes only the name of the first friend with this id. It writes and notifies only when the
    /// name really differs, and it does nothing for an unknown id.
    /// </summary>
    public static void SetFriend(string id, string name) {
        for (int i = 0, count = friendPlayers.Count; i < count; i++) {
            var gameFacebookInfo = friendPlayers[i];
            if (gameFacebookInfo.id != id) continue;
            if (gameFacebookInfo.name != name) {
                gameFacebookInfo.name = name;
                WriteFriendPlayers();
                OnFriendPlayersUpdated();
            }
            return;
        }
    }

    /// <summary>
    /// An empty friend list deletes the key instead of storing an empty array.
    /// </summary>
    public static void WriteFriendPlayers() {
        if (!hasFriends) {
            PlayerPrefs.DeleteKey(PREF_FRIEND_PLAYERS);
            return;
        }

        var playerPrefsArray = new string[friendPlayers.Count];
        var index = 0;
        for (int i = 0, count = friendPlayers.Count; i < count; i++) {
            playerPrefsArray[index] = friendPlayers[i].playerPrefs;
            index++;
        }
        PlayerPrefsX.SetStringArray(PREF_FRIEND_PLAYERS, playerPrefsArray);
    }

    /// <summary>
    /// Returns the first friend with this id, or null when there is none.
    /// </summary>
    public static GameFacebookPlayer GetFriendPlayer(string id) {
        foreach (var friendInfo in friendPlayers) {
            if (friendInfo.id == id) return friendInfo;
        }
        return null;
    }

    /// <summary>
    /// Appends a new player built from the Facebook friend, saves it, raises the event and returns
    /// the same object it was given.
    /// </summary>
    public static FacebookFriend AddFriend(FacebookFriend fFriend) {
        friendPlayers.Add(new GameFacebookPlayer(fFriend));
        WriteFriendPlayers();
        OnFriendPlayersUpdated();
        return fFriend;
    }

    /// <summary>
    /// The cached profile image is deleted before the friend is removed. Only the first match goes,
    /// and the loop ends right after, since RemoveAt shifts the indices.
    /// </summary>
    public static void DeleteFriend(string id) {
        for (int i = 0, count = friendPlayers.Count; i < count; i++) {
            var friendInfo = friendPlayers[i];
            if (friendInfo.id != id) continue;
            GameFacebookManager.DeleteProfileImage(id);
            friendPlayers.RemoveAt(i);
            WriteFriendPlayers();
            OnFriendPlayersUpdated();
            return;
        }
    }

    /// <summary>
    /// The long score is cast to int. The own player is written only when the score changes, a
    /// friend's score is always written, and neither branch raises an update event.
    /// </summary>
    public static void SetScore(string id, long score) {
        if (myPlayer.id == id) {
            if (myPlayer.score != (int)score) {
                myPlayer.score = (int)score;
                WriteMyPlayer();
            }
        } else {
            for (int i = 0, count = friendPlayers.Count; i < count; i++) {
                var gfi = friendPlayers[i];
                if (gfi.id == id) {
                    gfi.score = (int)score;
                    WriteFriendPlayers();
                    return;
                }
            }
        }
    }

    public static event UnityAction requestUpdatedEvent;
    public static bool hasRequests { get { return requests.Count > 0; } }
    
    public static void OnRequestsUpdated() {
        if (requestUpdatedEvent != null) {
            requestUpdatedEvent();
        }
    }

    public static void AddRequest(string id, string fromId, string data) {
        // The request type is read from data as an int, with 0 as the default. The sender is null
        // when fromId is not a stored friend.
        requests.Add(new GameFacebookRequest(id, GetFriendPlayer(fromId), (FacebookGameRequestActionType)DataUtils.GetInt(data, 0, string.Empty)));
    }

    /// <summary>
    /// The method returns right after Remove, because changing the list would break the running
    /// foreach.
    /// </summary>
    public static void DeleteRequest(string id) {
        foreach (var request in requests) {
            if (request.id == id) {
                requests.Remove(request);
                return;
            }
        }
    }

    /// <summary>
    /// Clears friends and requests and notifies both, but keeps the local player.
    /// </summary>
    public static void Reset() {
        friendPlayers.Clear();
        PlayerPrefs.DeleteKey(PREF_FRIEND_PLAYERS);
        OnFriendPlayersUpdated();

        requests.Clear();
        OnRequestsUpdated();
    }
    
    public static void PrintMyPlayer() {
        Debug.Log("My player:");
        Debug.Log(myPlayer);
    }
    
    public static void PrintFriendPlayers() {
        Debug.LogFormat("There's {0} friend players:", friendPlayers.Count);
        foreach (var friendInfo in friendPlayers) {
            Debug.Log(friendInfo);
        }
    }
    
    public static void PrintRequests() {
        Debug.LogFormat("There's {0} requests:", requests.Count);
        foreach (var request in requests) {
            Debug.Log(request);
        }
    }
}
