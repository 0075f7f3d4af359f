// Stand-in for NGUI's UITexture (NGUI not available here): a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

    /// <summary>
    /// Takes the texture's own size.
    /// </summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (null != mTexture)
        {
            mWidth = mTexture.width;
            mHeight = mTexture.height;
        }
    }
}
