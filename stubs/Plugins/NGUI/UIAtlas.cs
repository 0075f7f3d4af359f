// Stand-in for NGUI's UIAtlas and UISpriteData (NGUI not available here): the named sprites of an atlas.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : ScriptableObject
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    /// <summary>
    /// The sprite of that name, or null when the atlas has none.
    /// </summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        return spriteList.Find(s => s.name == name);
    }
}

[System.Serializable]
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}
