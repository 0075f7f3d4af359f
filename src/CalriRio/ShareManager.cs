/*
 * Shares an image file from the app's persistent data folder through the Android native share
 * intent, then reports completion to the caller. Share keeps the callbacks in static fields, so a
 * second call replaces the callbacks of the first. The completion callback runs from a delayed
 * invoke, not from a result returned by the share sheet.
 */
using UnityEngine;
using System.IO;
using Prime31;

namespace CalriRio
{
public static class ShareManager
{

    // Private properties
    static UnityEngine.Events.UnityAction _completedAction;
    static UnityEngine.Events.UnityAction _cancelledAction;

    public static void Share(string filename,
                                      string title,
                                      string context,
                                      string link,
                                      string hashTags,
                                      UnityEngine.Events.UnityAction onComplete,
                                      UnityEngine.Events.UnityAction onCancel =null)
    {
        string path = Path.Combine(Application.persistentDataPath, filename);

        _completedAction = onComplete;
        _cancelledAction = onCancel;

        // When the file is missing, the method logs and returns, so neither stored callback is
        // invoked for that call.
        if(!File.Exists(path))
        {
            Debug.LogErrorFormat("ShareManager:Show - There is no screenshot available at path={0}", path);
            return;
        }

        string bareMessage = context;

        // The link and hash tags are appended on their own lines, so "Hi", "L" and "#t" give
        // "Hi\nL\n#t", while bareMessage keeps the plain text.
        if(!string.IsNullOrEmpty(link))
        {
            context = context + "\n" + link;
        }

        if (!string.IsNullOrEmpty(hashTags))
        {
            context = context + "\n" + hashTags;
        }

        EtceteraAndroid.shareWithNativeShareIntent(context,
                                                   title,
                                                   bareMessage,
                                                   path);



        TimeManager.Invoke(OnCompleted, 0.5f);
        GameAnalyticsManager.ShareSocial(string.Empty);
   
    }

    static void OnCompleted()
    {
        if (_completedAction != null)
        {
            _completedAction.Invoke();
        }
    }

    static void OnCancelled()
    {
        if (_cancelledAction != null)
        {
            _cancelledAction.Invoke();
        }
    }
}
}
