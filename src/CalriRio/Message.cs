using System.Collections.Generic;
using UnityEngine.Events;

namespace CalriRio
{
	/// <summary>
	/// What the message box shows; Show hands it to MessageManager, which UIMessage listens to.
	/// </summary>
	public class Message
	{
		public MessageFormat format = MessageFormat.Confirm;

		public string title;
		public string content;
		public string confirmButtonText;
		public string extraButtonText;

		public UnityAction confirmCallback;
		public UnityAction cancelCallback;
		public UnityAction extraCallback;

		/// <summary>
		/// Set to show the message only once the UI has been enabled, not at once.
		/// </summary>
		public bool showOnEnableOnly;

		// QuickShop: the missing cost, or the item type and offers to buy
		public CurrencyItem cost;
		public ItemType buyingItemType = ItemType.None;
		public List<ShopData> buyingShopDatas;

		// ConfirmPurchase
		public ShopData shopData;

		// Reward
		public List<BaseItem> rewardBaseItems;

		public void Show()
		{
			MessageManager.Show(this);
		}
	}
}
