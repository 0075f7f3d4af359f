// Stand-in for NGUI's UIScrollView (NGUI not available here): content that scrolls by moving the view's transform.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    /// <summary>Called when the player starts and stops dragging the view.</summary>
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;

    Vector3 mStartPosition;

    protected virtual void Awake()
    {
        mStartPosition = transform.localPosition;
    }

    /// <summary>
    /// Scrolls back to the start: the position the view had when it woke.
    /// </summary>
    public void ResetPosition()
    {
        transform.localPosition = mStartPosition;
    }

    /// <summary>
    /// Scrolls the content by this offset.
    /// </summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
    }
}
