/*
 * Fills a reward preview from an item. Coins, gems and energy use named atlas sprites, resources
 * use their own texture, and every type shows its amount. Types without a case only set the amount
 * and keep whatever icon state the slot had before.
 */
using UnityEngine;
using CalriRio;

public class UIRewardPreviewSlot : UIBaseSlot
{
	#region VARIABLES
	[SerializeField]
	private UISprite _iconSprite;
	[SerializeField]
	private UITexture _iconTexture;
	[SerializeField]
	private UILabel _rewardAmount;
	#endregion

	public override void InitSlot(BaseItem bItem)
	{
		base.InitSlot(bItem);
		switch (bItem.itemType)
		{
		case ItemType.Coin:
			_iconSprite.enabled = true;
			_iconTexture.enabled = false;
			_iconSprite.spriteName = "coin";
			_rewardAmount.text = bItem.amount.ToString();
			break;
		case ItemType.Gem:
			_iconSprite.enabled = true;
			_iconTexture.enabled = false;
			_iconSprite.spriteName = "diamond";
			_rewardAmount.text = bItem.amount.ToString();
			break;
		case ItemType.Energy:
			_iconSprite.enabled = true;
			_iconTexture.enabled = false;
			_iconSprite.spriteName = "Coffee";
			_rewardAmount.text = bItem.amount.ToString();
			break;
		case ItemType.Resource:
			_iconSprite.enabled = false;
			_iconTexture.enabled = true;
			// Items typed as Resource must be ResourceItem instances, or this cast throws.
			var resourceItem = (ResourceItem)bItem;
			_iconTexture.mainTexture = resourceItem.resourceData.texture;
			_rewardAmount.text = bItem.amount.ToString();
			break;
		default:
			_rewardAmount.text = bItem.amount.ToString();
			break;
		}
	}
}
