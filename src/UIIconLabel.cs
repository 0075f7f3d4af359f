using UnityEngine;

/// <summary>
/// A label with an icon sprite beside it. Subclasses fill them in Set.
/// </summary>
public class UIIconLabel : MonoBehaviour
{
    protected UILabel _label;
    [SerializeField]
    protected UISprite _iconSprite;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Finds the label on this object.
    /// </summary>
    protected virtual void Init()
    {
        if (null == _label)
        {
            _label = GetComponent<UILabel>();
        }
    }

    protected virtual void Set()
    {
        Init();
    }

    protected void SetLabel(string text)
    {
        _label.text = text;
    }

    /// <summary>
    /// An empty sprite name hides the icon.
    /// </summary>
    protected void SetIcon(string spriteName)
    {
        if (null == _iconSprite)
        {
            return;
        }
        _iconSprite.enabled = !string.IsNullOrEmpty(spriteName);
        _iconSprite.spriteName = spriteName;
    }
}
