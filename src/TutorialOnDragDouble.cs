/*
 * Completes a tutorial step once a two-finger drag goes far enough. Each frame it tracks the
 * midpoint of the first two touches and measures how far that midpoint has moved, either along a
 * set direction or as a plain distance. It then compares the result against the inherited
 * threshold.
 */
using UnityEngine;

public class TutorialOnDragDouble : TutorialOnDrag
{
    override public bool DoStart()
    {
        if (!base.DoStart())
            return false;

        if (Input.touchCount == 2)
        {
            // If two fingers are already down when the step starts, the drag is measured from
            // their midpoint.
            _dragStartPosition = (Input.GetTouch(0).position + Input.GetTouch(1).position) / 2;
        }

        return true;
    }

	public override void SetTutorialPanel()
	{
		base.SetTutorialPanel ();
		tutorialPanel.SetHandAnimation ("HandDragDouble");
	}

    override protected void DoUpdate()
    {
        // Calculate absolute distance
        float absoluteDistance = 0;
        if (Input.touchCount >= 2)
        {
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);

            // For first touch of dragging, store first cursor position
            if (touch1.phase == TouchPhase.Began)
            {
                // The origin is reset to the midpoint on the frame the second touch begins.
                _dragStartPosition = (touch0.position + touch1.position) / 2f;
            }

            // Update absolute distance when there are move touches
            if ((accumulateDistance && (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)) || (touch0.phase == TouchPhase.Stationary || touch1.phase == TouchPhase.Stationary))
            {
                // The condition counts moved touches only when accumulating, but counts a
                // stationary touch in either mode.
                Vector2 dragCurrentPosition = (touch0.position + touch1.position) / 2f;
                Vector2 dragDelta = dragCurrentPosition - _dragStartPosition;
                // If enable accumulating distance, stored last cursor position for next frame
                if (accumulateDistance)
                {
                    // Moving the origin each frame makes dragDelta only this frame's step, which
                    // is then summed below.
                    _dragStartPosition = dragCurrentPosition;
                }

                // If user set direction to drag, calculate the distance to the direction
                if (constraintDirection)
                {
                    // The projection is signed. For example, delta (0,-30) against direction (0,1)
                    // gives -30, and inverseDirection turns it into 30.
                    absoluteDistance = Vector2.Dot(dragDelta, _dragDirection);
                    if (inverseDirection)
                        absoluteDistance = Mathf.Abs(absoluteDistance);
                }
                else
                {
                    absoluteDistance = dragDelta.magnitude;
                }
            }
        }        

        // Zero means no counted movement this frame. A negative projection still passes and, when
        // accumulating, lowers the total.
        if (absoluteDistance == 0)
            return;

        if (accumulateDistance)
        {
            _accumulatedDistance += absoluteDistance;
        }
        else
        {
            _accumulatedDistance = absoluteDistance;
        }

        if (_accumulatedDistance >= _dragThreshold)
           DoComplete();
    }       
}
