// Stand-in for NGUI's UIWidget (NGUI not available here): colour, alpha, depth and size of a UI element.
using UnityEngine;

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public int width { get { return mWidth; } set { mWidth = value; } }

    public int height { get { return mHeight; } set { mHeight = value; } }

    /// <summary>
    /// Snaps the position to whole pixels and the scale to 1 (keeping its sign), as NGUI does.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(scale.x), Mathf.Sign(scale.y), 1f);
    }

    /// <summary>
    /// An anchored widget takes its size from the anchor target: the target's widget, or the
    /// screen when the target has none (a full-screen panel).
    /// </summary>
    protected virtual void Update()
    {
        if (null == leftAnchor.target || null == bottomAnchor.target)
        {
            return;
        }
        UIWidget targetW = leftAnchor.target.GetComponent<UIWidget>();
        UIWidget targetH = bottomAnchor.target.GetComponent<UIWidget>();
        float w = null != targetW ? targetW.width : Screen.width;
        float h = null != targetH ? targetH.height : Screen.height;
        mWidth = Mathf.RoundToInt(w * (rightAnchor.relative - leftAnchor.relative)) + rightAnchor.absolute - leftAnchor.absolute;
        mHeight = Mathf.RoundToInt(h * (topAnchor.relative - bottomAnchor.relative)) + topAnchor.absolute - bottomAnchor.absolute;
    }
}
