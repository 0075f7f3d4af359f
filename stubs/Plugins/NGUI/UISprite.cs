// Stand-in for NGUI's UISprite (NGUI not available here): a widget showing a named sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    /// <summary>
    /// The sprite's atlas. A sprite whose atlas art is missing gets an empty atlas.
    /// </summary>
    public UIAtlas atlas
    {
        get
        {
            if (null == mAtlas)
            {
                mAtlas = ScriptableObject.CreateInstance<UIAtlas>();
            }
            return mAtlas;
        }
        set { mAtlas = value; }
    }

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

    /// <summary>
    /// Takes the size of the sprite's entry in the atlas, when the atlas has it.
    /// </summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sprite = atlas.GetSprite(mSpriteName);
        if (null != sprite)
        {
            mWidth = sprite.width;
            mHeight = sprite.height;
        }
    }
}
