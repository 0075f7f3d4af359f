// Stand-in for NGUI's UIRect (NGUI not available here): alpha and the four edge anchors.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>
    /// One edge anchor: the target it follows, the relative point on the target (0 left/bottom,
    /// 1 right/top) and an offset in pixels.
    /// </summary>
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    /// <summary>
    /// Anchors all four edges to the same edges of the target, with no offset.
    /// </summary>
    public void SetAnchor(Transform t)
    {
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        leftAnchor.relative = bottomAnchor.relative = 0f;
        rightAnchor.relative = topAnchor.relative = 1f;
        leftAnchor.absolute = rightAnchor.absolute = bottomAnchor.absolute = topAnchor.absolute = 0;
    }
}
