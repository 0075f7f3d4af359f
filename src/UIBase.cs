using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every screen. Toggle shows or hides the panel (the screen's own object when no panel
/// is set). Shown screens are kept in show order, and the back button goes to the topmost one.
/// </summary>
public class UIBase : MonoBehaviour
{
    /// <summary>
    /// Shown screens, oldest first; the last one is the topmost.
    /// </summary>
    private static readonly List<UIBase> _shownUIs = new List<UIBase>();
    private static int _lastBackFrame = -1;

    [SerializeField]
    protected GameObject _panelGO;

    public bool isShown { get; private set; }

    /// <summary>
    /// True while a screen of type T is shown.
    /// </summary>
    public static bool IsUIShown<T>() where T : UIBase
    {
        foreach (UIBase ui in _shownUIs)
        {
            if (null != ui && ui is T)
            {
                return true;
            }
        }
        return false;
    }

    public virtual void Show()
    {
        Toggle(true);
    }

    public virtual void Hide()
    {
        Toggle(false);
    }

    protected virtual void Toggle(bool doShow = true)
    {
        isShown = doShow;

        _shownUIs.Remove(this);
        if (doShow)
        {
            _shownUIs.Add(this);
        }

        GameObject go = null != _panelGO ? _panelGO : gameObject;
        go.SetActive(doShow);
    }

    /// <summary>
    /// The back button: closes the screen unless a subclass does otherwise.
    /// </summary>
    public virtual void OnBackClick()
    {
        Hide();
    }

    /// <summary>
    /// The topmost shown screen that is not part of another shown screen, or null.
    /// </summary>
    public static UIBase GetTopmostUI()
    {
        _shownUIs.RemoveAll(ui => null == ui);
        for (int i = _shownUIs.Count - 1; i >= 0; i--)
        {
            UIBase ui = _shownUIs[i];
            bool isInner = false;
            for (Transform parent = ui.transform.parent; null != parent && !isInner; parent = parent.parent)
            {
                UIBase outer = parent.GetComponent<UIBase>();
                isInner = null != outer && outer.isShown;
            }
            if (!isInner)
            {
                return ui;
            }
        }
        return null;
    }

    /// <summary>
    /// The device back button (Escape) goes to the topmost shown screen, once per frame.
    /// </summary>
    private void Update()
    {
        if (_lastBackFrame == Time.frameCount || !Input.GetKeyUp(KeyCode.Escape))
        {
            return;
        }
        _lastBackFrame = Time.frameCount;

        UIBase topmost = GetTopmostUI();
        if (null != topmost)
        {
            topmost.OnBackClick();
        }
    }
}
