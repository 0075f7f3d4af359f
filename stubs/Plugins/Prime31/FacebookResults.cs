// Stand-in for Prime31's Facebook result, content and request types (plug-in not available here): plain data holders.
using System.Collections.Generic;

namespace Prime31
{
    public enum HTTPVerb { GET, POST, DELETE = 3 }

    public class FacebookBaseDTO
    {
    }

    public class FacebookFriend : FacebookBaseDTO
    {
        public string id;
        public string name;
    }

    public class FacebookMeResult : FacebookBaseDTO
    {
        public string id;
        public string name;
    }

    public class FacebookFriendsResult : FacebookBaseDTO
    {
        public List<FacebookFriend> data = new List<FacebookFriend>();
    }

    public class FacebookShareContent
    {
        public string title;
        public string description;
        public string contentURL;
        public string imageURL;
    }

    public class FacebookGameRequestContent
    {
        public string title;
        public string message;
        public List<string> recipients;
        public FacebookGameRequestActionType requestActionType;
        public string objectId;
        public string data;
        public bool frictionlessRequestsEnabled;
    }
}

/// <summary>What a game request asks for; UIFacebookRequests names it without the Prime31 namespace.</summary>
public enum FacebookGameRequestActionType
{
    SendInvite,
    SendEnergy,
    AskEnergy
}
