/*
 * Sets a shop separator's title and scales it, by default to 0.8 on each axis.
 */
using UnityEngine;

public class UIShopSlotSeparator : UIBase
{
	[SerializeField]
	private UILabel _seperatorTitle;
	[SerializeField]
	private Vector3 _slotScale = new Vector3(0.8f, 0.8f, 0.8f);

	public void Init(string text)
	{
		_seperatorTitle.text = text;
		transform.localScale = _slotScale;
	}
}
