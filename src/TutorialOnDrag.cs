/*
 * A tutorial step that completes when one touch drags far enough. DoStart fixes the normalized
 * direction, the threshold and a start point; DoUpdate then measures each Moved touch from that
 * point and calls DoComplete once the distance reaches the threshold.
 */
using UnityEngine;

/// <summary>
/// One-finger drag step: completes once the finger has dragged dragDistance pixels (along
/// dragDirection when constraintDirection is set).
/// </summary>
public class TutorialOnDrag : TutorialShowPanel
{
    public float dragDistance = 100f;
    public bool accumulateDistance;
    public bool constraintDirection;
    public bool inverseDirection;
    public Vector2 dragDirection = Vector2.right;

    protected Vector2 _dragStartPosition;
    protected Vector2 _dragDirection;
    protected float _dragThreshold;
    protected float _accumulatedDistance;

    public override bool DoStart()
    {
        if (!base.DoStart())
            return false;

        _dragDirection = dragDirection.normalized;
        _dragThreshold = dragDistance;
        _accumulatedDistance = 0f;
        _dragStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        return true;
    }

    public override void SetTutorialPanel()
    {
        base.SetTutorialPanel();
        tutorialPanel.SetHandAnimation("HandDrag");
    }

    protected override void DoUpdate()
    {
        // Frames with no touch or several touches are ignored; a new touch resets the start point.
        if (Input.touchCount != 1)
            return;

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            _dragStartPosition = touch.position;
            return;
        }
        if (touch.phase != TouchPhase.Moved)
            return;

        Vector2 dragDelta = touch.position - _dragStartPosition;
        // Moving the start point on each move turns dragDelta into a per-move step, which the
        // running total below adds up.
        if (accumulateDistance)
            _dragStartPosition = touch.position;

        float distance = dragDelta.magnitude;
        if (constraintDirection)
        {
            // Signed length along the direction: with Vector2.right, a drag of (120, 0) gives 120
            // and (-120, 0) gives -120; inverseDirection takes the absolute value, so either way
            // counts.
            distance = Vector2.Dot(dragDelta, _dragDirection);
            if (inverseDirection)
                distance = Mathf.Abs(distance);
        }
        if (distance == 0)
            return;

        _accumulatedDistance = accumulateDistance ? _accumulatedDistance + distance : distance;
        if (_accumulatedDistance >= _dragThreshold)
            DoComplete();
    }
}
