// Stand-in for NGUI's UILabel (NGUI not available here): a widget showing text.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

    /// <summary>
    /// The text; null becomes empty, as in NGUI.
    /// </summary>
    public string text { get { return mText; } set { mText = value ?? ""; } }

    public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }

    /// <summary>
    /// The [url=...] link under a world position. Nothing lays glyphs out here, so no character
    /// lies under any point and there is never a link.
    /// </summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        return null;
    }
}
