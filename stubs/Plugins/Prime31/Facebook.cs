// Stand-in for Prime31's Facebook Graph client (Facebook not available here): with no session, every request answers an error on a later frame.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public class Facebook
    {
        const string NOT_LOGGED_IN = "Not logged in: no valid Facebook session";

        static Facebook s_Instance;

        public static Facebook instance
        {
            get { return s_Instance ?? (s_Instance = new Facebook()); }
        }

        public bool debugRequests;

        public void getMe(Action<string, FacebookMeResult> completionHandler)
        {
            P31Dispatcher.Later(() => completionHandler(NOT_LOGGED_IN, null));
        }

        public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
        {
            P31Dispatcher.Later(() => completionHandler(NOT_LOGGED_IN, null));
        }

        public void graphRequest(string path, Action<string, object> completionHandler)
        {
            graphRequest(path, HTTPVerb.GET, null, completionHandler);
        }

        public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
        {
            graphRequest(path, verb, null, completionHandler);
        }

        /// <summary>
        /// The verb and parameters go unused: where Prime31's client sends the request to the Graph
        /// API, this stub sends nothing and answers not-logged-in.
        /// </summary>
        public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            Fail(completionHandler);
        }

        /// <summary>
        /// Nothing is posted here, and the handler always gets false.
        /// </summary>
        public void postScore(int score, Action<bool> completionHandler)
        {
            P31Dispatcher.Later(() => { if (null != completionHandler) completionHandler(false); });
        }

        public void postImage(byte[] image, string message, Action<string, object> completionHandler)
        {
            Fail(completionHandler);
        }

        public void postMessage(string message, Action<string, object> completionHandler)
        {
            Fail(completionHandler);
        }

        public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
        {
            Fail(completionHandler);
        }

        static void Fail(Action<string, object> completionHandler)
        {
            P31Dispatcher.Later(() => { if (null != completionHandler) completionHandler(NOT_LOGGED_IN, null); });
        }
    }
}
