/*
 * Wraps the Prime31 Facebook plugin as a singleton that logs in, keeps GameFacebookState's
 * own-player, friend, score and request data in step with the Graph API, caches profile pictures
 * on disk, and posts scores, stories and images. A successful login arrives in OnSessionOpened,
 * which fetches the player's own profile; that callback goes on to reconcile friends, which then
 * fetches scores and requests. Posting methods that find no session or no publish permission store
 * their arguments in the static temporary fields, set _nextAction and start a login, and
 * OnSessionOpened later replays that single pending action. PlayerPrefs hold the picture refresh
 * times, the celebrate-story throttle and any unsent score.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using Prime31;

namespace CalriRio
{
    public class GameFacebookManager : Singleton<GameFacebookManager>
    {
        #region Constants
        private const string PREF_LAST_FETCH_MY_PROFILE_IMAGE_DATE_TIME = "GameFacebookLastFetchMyProfileImageDateTime";
		private const string PREF_LAST_FETCH_FRIEND_PROFILE_IMAGES_DATE_TIME = "GameFacebookLastFetchFriendProfileImagesDateTime";
		private const string PREF_CACHED_OFFLINE_SCORE = "GameFacebookCachedOfflineScore";
        private const string PREF_LAST_POST_CELEBRATE_STORY_DATE_TIME = "GameFacebookLastPostCelebrateStoryDateTime";
		#endregion

		#region Static Members
		/// <summary>
		/// The kind of call to replay once a session opens. Only one can be pending, so a newer
		/// queued call overwrites an older one along with the shared temporary fields.
		/// </summary>
		private enum NextAction : int
		{
			None = 0,
			PostScore,
			PostScoreToWall,
			PostStory,
			PostImage,
			ShowSelectFriendsAskForRequestUI
		}
		/// <summary>
		/// These are static so the static posting methods can set them before the instance's
		/// OnSessionOpened reads them.
		/// </summary>
		private static NextAction _nextAction = NextAction.None;
		/// <summary>
		/// The score argument shared by the PostScore and PostScoreToWall replays.
		/// </summary>
		private static int _tmpScore = 0;
		/// <summary>
		/// For PostStory this holds the action, object and parameters, in that order. For PostImage
		/// it holds the file path and title, with the callback kept in _tmpAction.
		/// </summary>
		private static string[] _tmpStrings = null;
		private static Action<string, object> _tmpAction = null;
		#endregion
	
		#region Serialize Fields
		[SerializeField]
		private string _appId = "YOUR_FACEBOOK_APP_ID";
		[SerializeField]
		private string _iconUrl = "http://assets.game-studio.example/images/3dtd/3dtd_icon.png";
        [SerializeField]
        private string _postUrl = "http://www.game-studio.example/3dtd";
        [SerializeField]
        private string _postDescription = "{0} is a 3D tower defense plus card collection strategy game.";
        [SerializeField]
        private string _appLinkUrl = "https://fb.me/YOUR_APP_LINK_ID";
        /// <summary>
        /// Base URL that PostStory appends objectParameters to.
        /// </summary>
        [SerializeField]
        private string _storyObjectUrl = "http://www.game-studio.example/3dtd/objects/";
        /// <summary>
        /// When true, a login that lacks publish_actions shows a prompt built from the two strings
        /// below, and its confirm button requests that permission.
        /// </summary>
        [SerializeField]
        private bool _askPublishPermissionOnLogin = false;
        [SerializeField]
        private string _askPublishPermissionTitle = "Almost There";
        [SerializeField]
        private string _askPublishPermissionSubtitle = "We need permission to save your level in Facebook, we won't spam your wall.";
        /// <summary>
        /// Object id sent with every request that SendGameRequest opens.
        /// </summary>
        [SerializeField]
        private string _gameRequestObjectId = "YOUR_GAME_REQUEST_OBJECT_ID";
        [SerializeField]
        private bool _debugMode = false;
        #endregion

        #region Public Events
		/// <summary>
		/// Raised after a session opens and after Logout.
		/// </summary>
		public static event UnityAction loginStatusUpdatedEvent;
		/// <summary>
		/// Raised by ShowSelectFriendsUI. Listeners build the actual friend picker, so nothing is
		/// shown when none are attached.
		/// </summary>
		public static event UnityAction<List<GameFacebookPlayer>, FacebookSelectFriendMode> selectFriendsUIShownEvent;
		#endregion

		#region Properties
		/// <summary>
		/// Reports whether the plugin holds a valid session. The score, story, image and fetch
		/// paths check it before calling the Graph API.
		/// </summary>
		public static bool isLoggedIn { get { return FacebookCombo.isSessionValid(); } }
        /// <summary>
        /// The format overload is used only when the description holds a {0} placeholder, and it
        /// fills that placeholder with the localized product name. Otherwise the text is localized
        /// as it stands.
        /// </summary>
        private string _postDescriptionLocalized { get {
                if (_postDescription.Contains("{0}")) {
                    return LocalizeUtils.LocalizeFormat(TermCategory.Social, _postDescription, LocalizeUtils.Localize(Application.productName));
                } else {
                    return LocalizeUtils.Localize(TermCategory.Social, _postDescription);
                }
            } }
        #endregion

        #region Unity Messages
        protected override void Awake()
        {
            base.Awake();

            // The session-opened handler drives everything that follows a login, and the
            // login-failed handler only reports the failure.
            Facebook.instance.debugRequests = _debugMode;
            FacebookManager.sessionOpenedEvent += OnSessionOpened;
            FacebookManager.loginFailedEvent += OnLoginFailed;
        }
		/// <summary>
		/// On launch with a restored session and a known id, this refreshes the player's own
		/// picture at most once every 72 hours, reconciles friends and retries an unsent score.
		/// </summary>
		private void Start()
		{
			FacebookCombo.init();

            if (_debugMode) { Debug.LogFormat("GameFacebookManager:Start - isLoggedIn={0}, GameFacebookState.myId={1}", isLoggedIn, GameFacebookState.myId); }

			if (isLoggedIn && !string.IsNullOrEmpty(GameFacebookState.myId))
			{
				DateTime lastFetchMyProfileImageDateTime = DateTimeUtils.GetPastPlayerPrefs(PREF_LAST_FETCH_MY_PROFILE_IMAGE_DATE_TIME);
				// For example, a last fetch 80 hours ago gives 80 ≥ 72, so the time is reset and
				// the picture is fetched. A last fetch 50 hours ago skips it.
				if ((DateTime.Now - lastFetchMyProfileImageDateTime).TotalHours >= 72)
				{
					// The time is written before the download starts, so a failed download still
					// waits out the next 72 hours.
					DateTimeUtils.SetPlayerPrefs(PREF_LAST_FETCH_MY_PROFILE_IMAGE_DATE_TIME, DateTime.Now);
					FetchMyProfileImage();
				}

				GetFriends();

				// A score whose earlier post failed is kept under this key, and PostScore removes
				// it once a post succeeds.
				if (PlayerPrefs.HasKey(PREF_CACHED_OFFLINE_SCORE))
				{
					PostScore(PlayerPrefs.GetInt(PREF_CACHED_OFFLINE_SCORE));
				}
			}

			// Polls for game requests every 300 seconds, starting after 300 seconds. GetRequests
			// returns early while logged out.
			InvokeRepeating("GetRequests", 300f, 300f);
		}
        #endregion
        
        #region Open Select Friend UI
        public static void ShowSelectFriendsAskForRequestUI()
        {
            // Without a session, this starts a login and queues itself for OnSessionOpened to call
            // again.
            if (!isLoggedIn)
            {
                Login();
                _nextAction = NextAction.ShowSelectFriendsAskForRequestUI;
                return;
            }

            ShowSelectFriendsUI(GameFacebookState.friendPlayers, FacebookSelectFriendMode.AskForRequest);
        }
        public static void ShowSelectFriendsUI(List<GameFacebookPlayer> friendPlayers, FacebookSelectFriendMode selectMode)
        {
            if (selectFriendsUIShownEvent != null) { selectFriendsUIShownEvent(friendPlayers, selectMode); }
        }
        #endregion

        #region Login
        private static void UpdateLoginStatus()
		{
			if (loginStatusUpdatedEvent != null) { loginStatusUpdatedEvent(); }
        }
        /// <summary>
        /// Shows only a localized message. Any pending _nextAction stays set.
        /// </summary>
        private void OnLoginFailed(P31Error error)
		{
            Debug.LogErrorFormat("GameFacebookManager:OnLoginFailed - error={0}", error);

			Message loginFailedMessage = new Message();
			loginFailedMessage.title = LocalizeUtils.Localize(TermCategory.Message, "Login Failed");
			loginFailedMessage.content = LocalizeUtils.Localize(TermCategory.Message, "Please check your Internet connection and try again.");
			loginFailedMessage.Show();
        }
		private void OnSessionOpened()
		{
            if (_debugMode) { Debug.Log("GameFacebookManager:OnSessionOpened()"); }

            UpdateLoginStatus();
            
            // Get my ID
            Facebook.instance.getMe(OnGetMeCompleted);

            // Ask publish permission if need
            if (_askPublishPermissionOnLogin && !CheckPublishPermission())
            {
                // Confirming this message calls RequestPublishPermission. On this path the pending
                // action is not replayed and stays in _nextAction.
                Message askPublishPermissionMessage = new Message();
                askPublishPermissionMessage.title = LocalizeUtils.Localize(TermCategory.Social, _askPublishPermissionTitle);
                askPublishPermissionMessage.content = LocalizeUtils.Localize(TermCategory.Social, _askPublishPermissionSubtitle);
                askPublishPermissionMessage.confirmCallback = RequestPublishPermission;
                askPublishPermissionMessage.Show();
            } else
            {
                // Continue with next action
                if (_nextAction != NextAction.None)
                {
                    if (_debugMode) { Debug.LogFormat("GameFacebookManager:OnSessionOpened - nextAction={0}", _nextAction); }

                    // Each replayed call re-checks login and permission. PostScore and PostStory
                    // are replayed with loginIfNeeded false, so they cannot prompt again.
                    // Cleared before the switch, so a replayed call may queue itself again.
                    NextAction action = _nextAction;
                    _nextAction = NextAction.None;
                    switch (action)
                    {
                        case NextAction.PostScore:
                            PostScore(_tmpScore);
                            break;
                        case NextAction.PostScoreToWall:
                            PostScoreToWall(_tmpScore);
                            break;
                        case NextAction.PostStory:
                            // The three stored strings are passed back in the order they were
                            // saved: action, object, parameters.
                            PostStory(_tmpStrings[0], _tmpStrings[1], _tmpStrings[2]);
                            break;
                        case NextAction.PostImage:
                            // The stored callback is handed back, so the original caller still
                            // hears the result.
                            PostImage(_tmpStrings[0], _tmpStrings[1], _tmpAction);
                            break;
                        case NextAction.ShowSelectFriendsAskForRequestUI:
                            ShowSelectFriendsAskForRequestUI();
                            break;
                    }

                }
            }
		}
		/// <summary>
		/// Asks only for the user_friends read permission. publish_actions is requested separately
		/// through RequestPublishPermission.
		/// </summary>
		public static void Login()
		{
            if (exists && Instance._debugMode) { Debug.Log("GameFacebookManager:Login()"); }

            FacebookCombo.loginWithReadPermissions(new string[] { "user_friends" });
        }
        /// <summary>
        /// Deleting the fetch times makes the next login fetch the player's and friends' pictures
        /// at once, instead of waiting out the 72- and 120-hour windows.
        /// </summary>
        public static void Logout()
        {
            if (exists && Instance._debugMode) { Debug.Log("GameFacebookManager:Logout()"); }

            FacebookCombo.logout();
            GameFacebookState.Reset();
            UpdateLoginStatus();
            PlayerPrefs.DeleteKey(PREF_LAST_FETCH_MY_PROFILE_IMAGE_DATE_TIME);
            PlayerPrefs.DeleteKey(PREF_LAST_FETCH_FRIEND_PROFILE_IMAGES_DATE_TIME);
        }
		#endregion
		
		#region Permission
		/// <summary>
		/// Scans the session's permission list for publish_actions. It returns false when logged
		/// out or when the list is null or empty. With requestIfNeeded, a missing permission also
		/// starts the permission request, yet this call still returns false.
		/// </summary>
		private static bool CheckPublishPermission(bool requestIfNeeded = false)
		{
            if (exists && Instance._debugMode) { Debug.LogFormat("GameFacebookManager:CheckPermissions({0})", requestIfNeeded); }

            if (!isLoggedIn)
			{
				Debug.LogWarning("GameFacebookManager:CheckPermissions - Not logged in yet");
				return false;
			}

			bool hasPublishPermission = false;

			List<object> permissions = FacebookCombo.getSessionPermissions();
			if (permissions != null && permissions.Count > 0)
            {
                if (exists && Instance._debugMode) { DebugUtils.Log(permissions); }

                foreach (string permission in permissions)
                {
                    if (permission == "publish_actions")
                    {
                        hasPublishPermission = true;
                        break;
                    }
                }
            }

            if (!hasPublishPermission && requestIfNeeded)
            {
                RequestPublishPermission();
            }

            return hasPublishPermission;
		}
		/// <summary>
		/// Starts a login that asks for publish_actions. Callers set _nextAction before calling it
		/// when they want their work replayed.
		/// </summary>
		public static void RequestPublishPermission()
		{
            if (Instance._debugMode) { Debug.Log("GameFacebookManager:RequestPublishPermission()"); }

            string[] permissions = { "publish_actions" };
            FacebookCombo.loginWithPublishPermissions(permissions);
        }
        #endregion

        #region Me
        /// <summary>
        /// On an error or a null result, this only logs and stops, so friends, scores and requests
        /// are not fetched. On success it stores the id and name, then fetches the player's own
        /// picture regardless of the 72-hour window and reconciles friends.
        /// </summary>
        private void OnGetMeCompleted(string error, FacebookMeResult result)
		{
			if (error != null)
			{
				Debug.LogErrorFormat("GameFacebookManager:OnGetMeCompleted - Error={0}", error);
				return;
			}

            if (_debugMode)
            {
                Debug.LogFormat("GameFacebookManager:OnGetMeCompleted - Succeed: result=");
                DebugUtils.Log(result);
            }

            if (result == null)
            {
                Debug.LogError("GameFacebookManager:OnGetMeCompleted - No result returned.");
                return;
            }

            GameFacebookState.SetMyPlayer(result.id, result.name);
			FetchMyProfileImage();
			GetFriends();
        }
        private void FetchMyProfileImage()
        {
            FetchProfileImage(GameFacebookState.myId);
        }
        /// <summary>
        /// Each call runs its own coroutine on this component, so several downloads can be in
        /// flight at once.
        /// </summary>
        private void FetchProfileImage(string fbId)
        {
            StartCoroutine(FetchProfileImageCoroutine(fbId));
        }
        /// <summary>
        /// Saves fbId's square Graph picture as profile_pic_{fbId}.jpg under persistentDataPath.
        /// For example, id 42 gives profile_pic_42.jpg, the same name that CheckProfileImageExists,
        /// GetProfileImage and DeleteProfileImage build.
        /// </summary>
        private IEnumerator FetchProfileImageCoroutine(string fbId)
        {
            if (_debugMode) { Debug.LogFormat("GameFacebookManager:FetchProfileImageCoroutine({0})", fbId); }

            string imageUrl = "http://graph.facebook.com/" + fbId + "/picture?type=square";
            WWW www = new WWW(imageUrl);
            yield return www;

            // A 15-second budget, reduced by each frame's deltaTime. Once it drops below zero the
            // loop stops, and an unfinished download is treated as failed.
            float elapsedTime = 15f;
            while (!www.isDone)
            {
                elapsedTime -= Time.deltaTime;
                if (elapsedTime < 0f)
                {
                    Debug.LogFormat("GameFacebookManager:FetchProfileImageCoroutine - Timeout on: imageUrl={0}", imageUrl);
                    break;
                }
                yield return null;
            }

            // An unfinished or failed download writes nothing, so any earlier cached picture stays
            // in place.
            if (!www.isDone || !string.IsNullOrEmpty(www.error))
            {
                Debug.LogErrorFormat("GameFacebookManager:FetchProfileImageCoroutine - Failed on: imageUrl={0}, error={1}", imageUrl, www.error);
                yield break;
            }

            string filePath = System.IO.Path.Combine(Application.persistentDataPath, string.Format("profile_pic_{0}.jpg", fbId));
            // The texture is re-encoded as JPEG and overwrites any file of the same name.
            System.IO.File.WriteAllBytes(filePath, www.texture.EncodeToJPG());

            if (_debugMode) { Debug.LogFormat("GameFacebookManager:FetchProfileImageCoroutine - Profile image saved at: {0}", filePath); }
        }
        public static bool CheckProfileImageExists(string fbId)
        {
            return System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, string.Format("profile_pic_{0}.jpg", fbId)));
        }
        public static Texture2D GetProfileImage(string fbId)
        {
            return FileUtils.LoadPersistentDataImage(string.Format("profile_pic_{0}.jpg", fbId));
        }
        public static void DeleteProfileImage(string fbId)
        {
            string filePath = System.IO.Path.Combine(Application.persistentDataPath, string.Format("profile_pic_{0}.jpg", fbId));
            FileUtils.DeleteFile(filePath);
        }
        #endregion

        #region Friends
        /// <summary>
        /// Reconciles GameFacebookState.friendPlayers with the Graph friend list, then chains
        /// GetScores and GetRequests. On an error the local list is left untouched and the chain
        /// does not run.
        /// </summary>
        private void GetFriends()
        {
            Facebook.instance.getFriends(delegate (string error, FacebookFriendsResult result)
            {
                if (error != null)
                {
                    Debug.LogErrorFormat("GameFacebookManager:GetFriends - Error={0}", error);
                    return;
                }

                if (_debugMode)
                {
                    Debug.LogFormat("GameFacebookManager:GetFriends - Succeed: result=");
                    DebugUtils.Log(result);
                }

                List<FacebookFriend> fbFriends = result.data;

                // Known friends' pictures are refreshed only once 120 hours have passed since the
                // last refresh, while new friends always get theirs. The time is saved as soon as
                // a refresh is chosen, before any download finishes.
                bool isNeedToFetchProfileImage = false;
                DateTime lastFetchFriendProfileImagesDateTime = DateTimeUtils.GetPastPlayerPrefs(PREF_LAST_FETCH_FRIEND_PROFILE_IMAGES_DATE_TIME);
                if ((DateTime.Now - lastFetchFriendProfileImagesDateTime).TotalHours >= 120)
                {
                    isNeedToFetchProfileImage = true;
                    DateTimeUtils.SetPlayerPrefs(PREF_LAST_FETCH_FRIEND_PROFILE_IMAGES_DATE_TIME, DateTime.Now);
                }

                // Every current index starts as a deletion candidate. Each index whose id appears
                // in the Graph result is removed, so the ones left are friends no longer returned.
                List<int> indexesToDeletes = new List<int>();
				for (int i = 0; i < GameFacebookState.friendPlayers.Count; i++)
				{
					indexesToDeletes.Add(i);
				}
                
                for (int i = 0; i < fbFriends.Count; i++)
                {
                    string id = fbFriends[i].id;
					string name = fbFriends[i].name;

					// The player's own id is skipped, so it never becomes a friend entry.
					if (id == GameFacebookState.myId) { continue; }

					// Set when the id is already in the list, in which case only the name is
					// updated.
					bool isNewFriend = false;
					for (int j = 0, jCount = GameFacebookState.friendPlayers.Count; j < jCount; j++)
					{
						if (GameFacebookState.friendPlayers[j].id == id)
						{
							indexesToDeletes.Remove(j);
                            GameFacebookState.SetFriend(id, name);

                            if (isNeedToFetchProfileImage)
                            {
                                FetchProfileImage(id);
                            }

                            isNewFriend = true;
							break;
                        }
                    }

                    if (!isNewFriend)
                    {
                        Debug.LogFormat("GameFacebookManager:GetFriends - New friend, ID={0}, name={1}", id, name);

                        GameFacebookState.AddFriend(fbFriends[i]);
                        FetchProfileImage(id);
                    }
                }

                // Deletes from the highest index down, so removing one entry cannot shift the ones
                // still to be read. For example, with the list [A, B, C] and only B returned, the
                // candidates [0, 2] become [2, 0], and C is deleted before A.
                if (indexesToDeletes.Count > 0)
                {
                    indexesToDeletes.Reverse();
                    foreach (int index in indexesToDeletes)
                    {
                        GameFacebookState.DeleteFriend(GameFacebookState.friendPlayers[index].id);
                    }
                }

				GetScores();
				GetRequests();
			});
        }
        #endregion

        #region Post Score
        /// <summary>
        /// Reads the app's scores endpoint and stores each entry's user id and score in
        /// GameFacebookState, then fires both update notifications. An error or non-dictionary
        /// reply is only logged.
        /// </summary>
        private void GetScores()
		{
            if (_debugMode) { Debug.Log("GameFacebookManager:GetScores()"); }

            if (!isLoggedIn) { return; }

			Facebook.instance.graphRequest(
                string.Format("{0}/scores", _appId),
				(string error, object obj) => {
					if (error == null && obj != null && obj is IDictionary)
					{
                        if (_debugMode)
                        {
                            Debug.Log("GameFacebookManager:GetScores - obj=");
                            DebugUtils.Log(obj);
                        }

						IDictionary dict = obj as IDictionary;
						IList dataList = dict["data"] as IList;
						foreach (object dataItem in dataList)
						{
							IDictionary dataDict = dataItem as IDictionary;
							IDictionary userDict = dataDict["user"] as IDictionary;

							// The unboxing cast needs the parsed score to be a boxed long. Any
							// other boxed numeric type throws InvalidCastException.
							GameFacebookState.SetScore(userDict["id"] as string, (long)dataDict["score"]);
                        }

						GameFacebookState.OnMyPlayerUpdated();
						GameFacebookState.OnFriendPlayersUpdated();
					}
					else
					{
						Debug.LogErrorFormat("GameFacebookManager:GetScores - error={0}", error);
					}
				});
        }

		/// <summary>
		/// Records the score locally first, even when it cannot be posted. With loginIfNeeded, a
		/// missing session or permission queues a replay; without it the call just returns. For
		/// example, if posting 500 fails, 500 is cached and Start posts it again on the next launch
		/// that has a session.
		/// </summary>
		public static void PostScore(int score, bool loginIfNeeded = false)
		{
            if (exists && Instance._debugMode) { Debug.LogFormat("GameFacebookManager:PostScore({0})", score); }

			GameFacebookState.SetMyScore(score);

			if (!isLoggedIn)
			{
				Debug.LogWarning("GameFacebookManager:PostScore - Not logged in yet");
				if (loginIfNeeded)
				{
					_tmpScore = score;
					_nextAction = NextAction.PostScore;
					Login();
				}
				return;
			}

			if (!CheckPublishPermission())
			{
				Debug.LogWarning("GameFacebookManager:PostScore - No publish permission");
				if (loginIfNeeded)
				{
					_tmpScore = score;
					_nextAction = NextAction.PostScore;
					RequestPublishPermission();
				}
				return;
			}

            Facebook.instance.postScore(score, (bool succeed) =>
            {
                if (exists && Instance._debugMode) { Debug.LogFormat("GameFacebookManager:PostScore - succeed={0}", succeed); }
                if (succeed)
                {
                    PlayerPrefs.DeleteKey(PREF_CACHED_OFFLINE_SCORE);
                }
                else
                {
                    PlayerPrefs.SetInt(PREF_CACHED_OFFLINE_SCORE, score);
                }
            });
        }
        #endregion

        #region Game Request
        /// <summary>
        /// Public entry to the private poll. It does nothing before the singleton exists.
        /// </summary>
        public static void RefreshRequests()
        {
	        if (exists)
	            Instance.GetRequests();
        }
        /// <summary>
        /// Rebuilds the request list from scratch. The list is cleared only after a good response,
        /// so a failed poll keeps the previous requests.
        /// </summary>
        private void GetRequests()
		{
            if (_debugMode) { Debug.Log("GameFacebookManager:GetRequests()"); }

            if (!isLoggedIn) { return; }

			Facebook.instance.graphRequest("me/apprequests",
            (string error, object obj) => {
				if (error == null && obj is IDictionary)
				{
					GameFacebookState.requests.Clear();

                    if (_debugMode)
                    {
                        Debug.Log("GameFacebookManager:GetRequests - obj=");
                        DebugUtils.Log(obj);
                    }

                    IDictionary dict = obj as IDictionary;
					IList dataList = dict["data"] as IList;
					foreach (object dataItem in dataList)
					{
                        IDictionary dataDict = dataItem as IDictionary;
                        string requestId = dataDict["id"] as string;
                        IDictionary fromDict = dataDict["from"] as IDictionary;
                        string fromId = fromDict["id"] as string;

                        // The third argument is the request's data string. SendGameRequest sets
                        // that to the action type's integer as text.
                        GameFacebookState.AddRequest(requestId, fromId, dataDict["data"] as string);
                    }

					GameFacebookState.OnRequestsUpdated();
				} 
				else
				{
					Debug.LogErrorFormat("GameFacebookManager:GetRequests - error={0}", error);
				}
			});
		}

        public static void SendGameRequest(string title, string message, string recipient)
        {
            SendGameRequest(title, message, new List<string>() { recipient }, FacebookGameRequestActionType.SendInvite);
        }
		/// <summary>
		/// Localizes the title and message, tags the request with _gameRequestObjectId and the
		/// action type, and opens the plugin's dialog with frictionless requests on. A null
		/// recipients list leaves the content's own default in place.
		/// </summary>
		public static void SendGameRequest(string title, string message, List<string> recipients = null, FacebookGameRequestActionType requestActionType = FacebookGameRequestActionType.SendInvite)
		{
            if (exists && Instance._debugMode) { Debug.Log("GameFacebookManager:SendGameRequest()"); }

			FacebookGameRequestContent fbGameRequestContent = new FacebookGameRequestContent();
			fbGameRequestContent.title = LocalizeUtils.Localize(TermCategory.Social, title);
			fbGameRequestContent.message = LocalizeUtils.Localize(TermCategory.Social, message);
			if (recipients != null) { fbGameRequestContent.recipients = recipients; }
			fbGameRequestContent.requestActionType = requestActionType;
            fbGameRequestContent.objectId = Instance._gameRequestObjectId;
            // For example, a type with value 2 is sent as "2".
            fbGameRequestContent.data = ((int)requestActionType).ToString();
			fbGameRequestContent.frictionlessRequestsEnabled = true;
			FacebookCombo.showGameRequestDialog(fbGameRequestContent);
		}
		/// <summary>
		/// Removes the request locally straight away, without waiting for the DELETE reply. A
		/// failed or unsuccessful reply is only logged.
		/// </summary>
		public static void DeleteGameRequest(GameFacebookRequest request)
		{
			Facebook.instance.graphRequest(
				request.id, HTTPVerb.DELETE,
				(string error, object obj) =>
				{
					if (error == null && obj is IDictionary)
					{
						IDictionary dict = obj as IDictionary;
						if ((bool)dict["success"]) { return; }
					}
					Debug.LogErrorFormat("GameFacebookManager:DeleteGameRequest - error={0}", error);
				}
			);

			GameFacebookState.DeleteRequest(request.id);
		}
        #endregion
        
        #region Post Wall
        /// <summary>
        /// Unlike PostScore there is no flag, so a missing session or permission always queues this
        /// call and starts the login or permission request.
        /// </summary>
        public static void PostScoreToWall(int score)
        {
            if (exists && Instance._debugMode) { Debug.LogFormat("GameFacebookManager:PostScoreToWall({0})", score); }

            if (!isLoggedIn)
            {
                Debug.LogWarning("GameFacebookManager:PostScoreToWall - Not logged in yet");
                _tmpScore = score;
                _nextAction = NextAction.PostScoreToWall;
                Login();
                return;
            }
            if (!CheckPublishPermission())
            {
                Debug.LogWarning("GameFacebookManager:PostScoreToWall - No pubish permission");
                _tmpScore = score;
                _nextAction = NextAction.PostScoreToWall;
                RequestPublishPermission();
                return;
            }

            if (exists)
            {
                // For example, a score of 500 gives a localized "Beat my score of 500 points in"
                // followed by the product name. The icon, the product-name caption and the
                // localized description go with the link to _postUrl.
                Dictionary<string, object> dictionary = new Dictionary<string, object> {
                    { "link", Instance._postUrl },
                    { "name", LocalizeUtils.LocalizeFormat(TermCategory.Social, "Beat my score of {0} points in {1}!", score, Application.productName) },
                    { "picture", Instance._iconUrl },
                    { "caption", Application.productName },
                    { "description", Instance._postDescriptionLocalized }
                };
                Facebook.instance.graphRequest("me/feed", HTTPVerb.POST, dictionary, OnPostGraphCompleted);
            }
        }

        /// <summary>
        /// For example, PostPlayStory("p") posts to me/games.plays with game set to _storyObjectUrl
        /// + "p".
        /// </summary>
        public static void PostPlayStory(string objectParameters, bool loginIfNeeded = false)
        {
            PostStory("games.plays", "game", objectParameters, loginIfNeeded);
        }
        public static void PostAchieveStory(string objectParameters, bool loginIfNeeded = false)
        {
            PostStory("games.achieves", "achievement", objectParameters, loginIfNeeded);
        }
        /// <summary>
        /// Allows at most one post per 12 hours unless forcePost is set. For example, a last post 5
        /// hours ago returns early and stores nothing. Otherwise the current time is stored after
        /// the call.
        /// </summary>
        public static void PostCelebrateStory(string objectParameters, bool loginIfNeeded = false, bool forcePost = false)
        {
            if (!forcePost)
            {
                DateTime lastPost = DateTimeUtils.GetPastPlayerPrefs(PREF_LAST_POST_CELEBRATE_STORY_DATE_TIME);
                if (DateTimeUtils.GetHoursToNow(lastPost) < 12) { return; }
            }
            
            PostStory("games.celebrate", "victory", objectParameters, loginIfNeeded);

            DateTimeUtils.SetPlayerPrefsToNow(PREF_LAST_POST_CELEBRATE_STORY_DATE_TIME);
        }
        /// <summary>
        /// POSTs to me/{actionName} with a single field named objectName, holding _storyObjectUrl
        /// followed by objectParameters.
        /// </summary>
        public static void PostStory(string actionName, string objectName, string objectParameters, bool loginIfNeeded = false)
		{
			if (exists && Instance._debugMode) { Debug.LogFormat("GameFacebookManager:PostStory({0},{1},{2},{3})", actionName, objectName, objectParameters, loginIfNeeded); }

			if (!isLoggedIn)
			{
				Debug.LogWarning("GameFacebookManager:PostStory - Not logged in yet");
				if (loginIfNeeded)
				{
					_tmpStrings = new string[] { actionName, objectName, objectParameters };
					_nextAction = NextAction.PostStory;
					Login();
				}
				return;
			}
			if (!CheckPublishPermission())
			{
				Debug.LogWarning("GameFacebookManager:PostStory - No pubish permission");
				if (loginIfNeeded)
				{
					_tmpStrings = new string[] { actionName, objectName, objectParameters };
					_nextAction = NextAction.PostStory;
					RequestPublishPermission();
				}
				return;
			}

			if (exists)
			{
                Dictionary<string, object> dictionary = new Dictionary<string, object> {
                    {
                        objectName,
                        Instance._storyObjectUrl + objectParameters
                    }
                };

                Facebook.instance.graphRequest(
                    string.Format("me/{0}", actionName),
                    HTTPVerb.POST, dictionary, OnPostGraphCompleted);
			}
		}

        /// <summary>
        /// The description defaults to the localized _postDescription.
        /// </summary>
        public static void ShowShareDialog(string title)
        {
            if (exists)
            {
                ShowShareDialog(title, Instance._postDescriptionLocalized);
            }
        }
        public static void ShowShareDialog(string title, string description)
        {
            if (exists)
            {
                FacebookCombo.showFacebookShareDialog(new FacebookShareContent()
                {
                    title = title,
                    description = description,
                    contentURL = Instance._postUrl,
                    imageURL = Instance._iconUrl
                });
            }
        }

        /// <summary>
        /// Checks only for a session, not for publish permission. A missing file is logged and
        /// onComplete is never called. The whole file is read into memory before upload.
        /// </summary>
        public static void PostImage(string filePath, string title, Action<string, object> onComplete)
        {
            if (exists && Instance._debugMode) { Debug.LogFormat("GameFacebookManager:PostImage({0},{1})", filePath, title); }

            if (!isLoggedIn)
            {
                Debug.LogWarning("GameFacebookManager:PostImage - Not logged in yet");
                _nextAction = NextAction.PostImage;
                _tmpStrings = new string[] { filePath, title };
                _tmpAction = onComplete;
                Login();
                return;
            }


            if (!System.IO.File.Exists(filePath))
            {
                Debug.LogErrorFormat("GameFacebookManager:PostImage - Invalid filePath={0}", filePath);
                return;
            }

            byte[] imageData = System.IO.File.ReadAllBytes(filePath);
            Facebook.instance.postImage(imageData, title, onComplete);
        }

        /// <summary>
        /// These two post without any login or permission check, and their result is only logged.
        /// </summary>
        public static void PostMessage(string message)
        {
            Facebook.instance.postMessage(message, OnPostGraphCompleted);
        }
        public static void PostMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage)
        {
            Facebook.instance.postMessageWithLinkAndLinkToImage(message, link, linkName, linkToImage, Application.productName, OnPostGraphCompleted);
        }

        /// <summary>
        /// Shared completion for graph posts. It logs only in debug mode and otherwise discards the
        /// result.
        /// </summary>
        private static void OnPostGraphCompleted(string error, object result)
        {
            if (exists && Instance._debugMode)
            {
                if (error != null)
                {
                    Debug.LogWarningFormat("GameFacebookManager:OnPostGraphComplete - Error={0}", error);
                }
                else
                {
                    Debug.LogFormat("GameFacebookManager:OnPostGraphComplete - Succeed: result=");
                    DebugUtils.Log(result);
                }
            }
        }
        #endregion

        #region Utils
        /// <summary>
        /// Runs Start again, which re-initializes the plugin, repeats the launch refresh and
        /// schedules the GetRequests polling once more.
        /// </summary>
        public static void ReInitialize()
        {
            Instance.Start();
        }
        #endregion
    }
}
