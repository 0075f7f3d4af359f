// Stand-in for NGUI's EventDelegate (NGUI not available here): a callback kept in a list such as a tween's onFinished.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public void Execute()
    {
        if (null != mCallback)
        {
            mCallback();
        }
    }

    /// <summary>
    /// Calls each delegate of the list in order.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (null == list)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            del.Execute();
        }
    }
}
