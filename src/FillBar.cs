/*
 * Sizes a fill sprite's width from a value out of a maximum, mapping it onto minWidth to maxWidth
 * pixels and hiding the sprite when nothing past minWidth would show.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillBar : MonoBehaviour
{
    [SerializeField] protected UISprite _fillSprite;

    [SerializeField] protected int maxWidth = 124;
    [SerializeField] protected int minWidth = 34;

    protected float _ratio;
    protected GameObject _spriteGO;

    public virtual void SetFill(int rawValue, int maxValue)
    {
        if (_fillSprite == null)
            return;

        var fillAmount = GetFillAmount(rawValue, maxValue);

        // At or below minWidth the bar counts as empty, so the sprite is zeroed and disabled
        // rather than drawn at its minimum.
        if (fillAmount <= minWidth)
        {
			_fillSprite.width = 0;
            _fillSprite.gameObject.SetActive(false);
        }
        
        else
        {
            _fillSprite.gameObject.SetActive(true);
            _fillSprite.width = fillAmount;
        }
    }

    protected int GetFillAmount(int rawValue, int maxValue)
    {
        // With the defaults 124 and 34 and maxValue 100, the ratio is 0.9, so rawValue 50 gives 45
        // + 34 = 79.
        _ratio = (float)(maxWidth-minWidth)/maxValue;
        int fillAmount = (int)(rawValue*_ratio) + minWidth;
        fillAmount = Mathf.Clamp(fillAmount,0,maxWidth);

        return fillAmount;
    }

	public virtual void SetToFull()
	{
		_fillSprite.width = maxWidth;
	}

}
