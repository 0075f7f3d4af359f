using UnityEngine;

/// <summary>
/// A short text that floats over the game for a while, such as "Cannot build here": a label made
/// from the FloatingText prefab under the UI camera, at the top, middle or bottom, gone after its
/// duration.
/// </summary>
public class FloatingText
{
    // Height of the label for each FloatingTextPosition.
    static readonly float[] POSITION_Y = { 250f, 0f, -250f };

    public string text;
    public FloatingTextPosition position = FloatingTextPosition.Middle;
    public float duration = 1.5f;
    public Color gradientTopColor = Color.white;

    public void Show()
    {
        Debug.LogFormat("FloatingText:Show - {0} ({1}, {2}s)", text, position, duration);
        GameObject go = NGUITools.AddChild(UICamera.mainCamera.gameObject, Resources.Load<GameObject>("FloatingText"));
        go.transform.localPosition = new Vector3(0f, POSITION_Y[(int)position], 0f);
        UILabel label = go.GetComponent<UILabel>();
        label.text = text;
        label.color = gradientTopColor;
        Object.Destroy(go, duration);
    }

    public void ShowOnTop()
    {
        position = FloatingTextPosition.Top;
        Show();
    }
}
