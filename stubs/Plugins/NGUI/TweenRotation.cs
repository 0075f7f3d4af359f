// Stand-in for NGUI's TweenRotation (NGUI not available here): tweens the local rotation between two sets of Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    /// <summary>
    /// Each Euler angle is blended on its own, so 0 to 360 makes a full turn.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(new Vector3(
            Mathf.Lerp(from.x, to.x, factor),
            Mathf.Lerp(from.y, to.y, factor),
            Mathf.Lerp(from.z, to.z, factor)));
    }

    public override void SetStartToCurrentValue() { from = value.eulerAngles; }
}
