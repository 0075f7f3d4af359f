// Stand-in for NGUI's UIBasicSprite (NGUI not available here): flip and fill shared by sprites and textures.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Vertically = 2,
        Both,
    }

    [SerializeField] protected Flip mFlip = Flip.Nothing;
    [SerializeField] protected float mFillAmount = 1f;

    public Flip flip { get { return mFlip; } set { mFlip = value; } }

    /// <summary>
    /// Part of the sprite shown, 0 to 1.
    /// </summary>
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
