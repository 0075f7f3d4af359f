using UnityEngine;

/// <summary>
/// NGUI helpers.
/// </summary>
public static class UIUtils
{
    public static float screenRatio
    {
        get { return (float)Screen.width / Screen.height; }
    }

    /// <summary>
    /// Sizes the widget to its texture, then scales it to the given height keeping its aspect.
    /// </summary>
    public static void MakePixelPerfectFixHeight(this UIWidget widget, int height)
    {
        widget.MakePixelPerfect();
        if (widget.height > 0)
        {
            widget.width = Mathf.RoundToInt(widget.width * (float)height / widget.height);
        }
        widget.height = height;
    }

    /// <summary>
    /// Sizes the widget to its texture, then scales it to the given width keeping its aspect.
    /// </summary>
    public static void MakePixelPerfectFixWidth(this UIWidget widget, int width)
    {
        widget.MakePixelPerfect();
        if (widget.width > 0)
        {
            widget.height = Mathf.RoundToInt(widget.height * (float)width / widget.width);
        }
        widget.width = width;
    }

    /// <summary>
    /// Raises the depth of every widget under the transform, inactive ones included.
    /// </summary>
    public static void AddDepth(Transform transform, int depth)
    {
        foreach (UIWidget widget in transform.GetComponentsInChildren<UIWidget>(true))
        {
            widget.depth += depth;
        }
    }

    public static void SetAllWidgetsColor(GameObject go, Color color)
    {
        foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            widget.color = color;
        }
    }

    /// <summary>
    /// The point of the UI camera's world that covers a point of the game world on screen (z 0).
    /// The position is returned as it is when either camera is missing.
    /// </summary>
    public static Vector3 WorldToUIPosition(Vector3 worldPosition)
    {
        Camera worldCamera = Camera.main;
        Camera uiCamera = UICamera.mainCamera;
        if (worldCamera == null || uiCamera == null)
        {
            return worldPosition;
        }

        Vector3 position = uiCamera.ViewportToWorldPoint(worldCamera.WorldToViewportPoint(worldPosition));
        position.z = 0f;
        return position;
    }
}
