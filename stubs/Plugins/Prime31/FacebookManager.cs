// Stand-in for Prime31's FacebookManager (plug-in not available here): the session events the Facebook stand-in raises.
using System;

namespace Prime31
{
    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;

        internal static void OnLoginFailed(P31Error error)
        {
            if (null != loginFailedEvent) loginFailedEvent(error);
        }
    }
}
