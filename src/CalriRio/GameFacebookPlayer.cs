/*
 * Holds a Facebook friend's game data and an incoming game request. GameFacebookPlayer adds a
 * score and the time a request was last sent, can be saved to and rebuilt from a comma-separated
 * string, and reads its cached picture through GameFacebookManager by id. GameFacebookRequest
 * pairs a request id with its sender and action type.
 */
using System;
using UnityEngine;
using Prime31;

namespace CalriRio
{
	public class GameFacebookPlayer : FacebookFriend
    {
        public int score;
        public DateTime lastSendRequestDateTime;
        
        /// <summary>
        /// Parses the playerPrefs format. With fewer than three parts every field keeps its
        /// default, and the fourth part is optional. For example, "42,Ann,300" gives id 42, name
        /// Ann, score 300 and a default lastSendRequestDateTime.
        /// </summary>
        public GameFacebookPlayer(string rawData)
        {
            string[] parts = rawData.Split(',');
            if (parts.Length > 2)
            {
                id = parts[0];
                name = parts[1];
                score = DataUtils.GetInt(parts[2]);
                if (parts.Length > 3)
                {
                    lastSendRequestDateTime = DateTimeUtils.GetDataTimeFromBinaryString(parts[3]);
                }
            }
        }
        public GameFacebookPlayer(string id, string name, int score)
        {
            this.id = id;
            this.name = name;
            this.score = score;
        }
        public GameFacebookPlayer(FacebookFriend fbFriend) : this(fbFriend, 0) {}
        public GameFacebookPlayer(FacebookFriend fbFriend, int score) : this(fbFriend.id, fbFriend.name, score) {}

        public Texture2D profileImage { get { return GameFacebookManager.GetProfileImage(id); } }
        public bool profileImageExists { get { return GameFacebookManager.CheckProfileImageExists(id); } }
        /// <summary>
        /// Joins id, name, score and the date's ToBinary value with commas, which is the format the
        /// string constructor reads back.
        /// </summary>
        public string playerPrefs { get { return string.Format("{0},{1},{2},{3}", id, name, score, lastSendRequestDateTime.ToBinary()); } }
        
        public override string ToString()
        {
            return string.Format("[GameFacebookInfo: id={0}, name={1}, score={2}, lastSendRequestDateTime={3}, profileImageExists={4}]", id, name, score, lastSendRequestDateTime, profileImageExists);
        }
    }

    public class GameFacebookRequest
	{
		public string id;
		public GameFacebookPlayer fromInfo;
		public FacebookGameRequestActionType requestActionType;

		public GameFacebookRequest(string id, GameFacebookPlayer fromInfo, FacebookGameRequestActionType requestActionType)
		{
			this.id = id;
			this.fromInfo = fromInfo;
			this.requestActionType = requestActionType;
		}

		/// <summary>
		/// Falls back to a localized "Someone" when the sender is unknown.
		/// </summary>
		public string fromName { get { return fromInfo != null ? fromInfo.name : LocalizeUtils.Localize(TermCategory.Social, "Someone"); } }

		public override string ToString()
		{
			return string.Format("[GameFacebookRequest: id={0}, fromInfo.id={1}, requestActionType={2}]", id, fromInfo != null ? fromInfo.id : null, requestActionType);
		}
	}
}
