// Stand-in for NGUI's UIGrid (NGUI not available here): lays its active children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    /// <summary>Cells per row (or column); 0 puts all on one line.</summary>
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    bool mReposition = false;

    /// <summary>
    /// Set to lay the children out again on the next Update.
    /// </summary>
    public bool repositionNow { get { return mReposition; } set { mReposition = value; } }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (mReposition)
        {
            Reposition();
        }
    }

    /// <summary>
    /// Places the active children in sibling order, row by row from the top left, keeping
    /// each child's z.
    /// </summary>
    public void Reposition()
    {
        mReposition = false;
        int x = 0;
        int y = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 pos = t.localPosition;
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, pos.z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
