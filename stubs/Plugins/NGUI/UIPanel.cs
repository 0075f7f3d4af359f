// Stand-in for NGUI's UIPanel (NGUI not available here): a group of widgets with its own alpha, depth and sorting.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth = 0;

    /// <summary>Sorts by the renderer sorting layer and order rather than by depth alone.</summary>
    public bool useSortingOrder = false;
    public string sortingLayerName;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public int depth { get { return mDepth; } set { mDepth = value; } }
}
