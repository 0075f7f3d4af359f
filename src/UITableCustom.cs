using UnityEngine;

/// <summary>
/// A one-column table: active children are stacked downwards in sibling order, each as tall as its
/// widget, so rows of different heights follow each other. Setting repositionNow lays it out at
/// the end of the frame.
/// </summary>
public class UITableCustom : MonoBehaviour
{
    public Vector2 padding = Vector2.zero;
    public bool repositionNow = false;

    private void LateUpdate()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    public void Reposition()
    {
        repositionNow = false;

        float y = -padding.y;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform row = transform.GetChild(i);
            if (!row.gameObject.activeSelf)
            {
                continue;
            }
            row.localPosition = new Vector3(padding.x, y, row.localPosition.z);
            UIWidget widget = row.GetComponent<UIWidget>();
            y -= (null != widget ? widget.height : 0) + padding.y * 2f;
        }
    }
}
