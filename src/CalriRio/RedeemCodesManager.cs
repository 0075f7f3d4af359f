using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalriRio
{
	/// <summary>
	/// Redeem codes: the player types a code, the game server answers with the items it gives, and
	/// they are obtained.
	/// </summary>
	public static class RedeemCodesManager
	{
		/// <summary>
		/// Taps on the hidden entry needed before the box opens.
		/// </summary>
		private const int HIDDEN_ENTRY_TAP_COUNT = 5;

		private static int _tapCount;

		/// <summary>
		/// The hidden entry: every fifth call opens the box, so a stray tap does not.
		/// </summary>
		public static void CheckShow()
		{
			_tapCount++;
			if (_tapCount >= HIDDEN_ENTRY_TAP_COUNT)
			{
				_tapCount = 0;
				Show();
			}
		}

		public static void Show()
		{
			new InputBox
			{
				title = LocalizeUtils.Localize(TermCategory.Setting, "Redeem"),
				content = LocalizeUtils.Localize(TermCategory.Setting, "Code:"),
				inputText = string.Empty,
				confirmClickedAction = Redeem,
				allowHide = true
			}.Show();
		}

		private static void Redeem(string code)
		{
			if (string.IsNullOrEmpty(code)) { return; }

			ServerPlayerManager.CheckRegistered(() =>
			{
				ServerManager.Post("redeem/[gameId]/[playerId]", new Dictionary<string, string> { { "code", code.Trim() } }, OnRedeemCompleted, OnRedeemFailed);
			}, OnRedeemFailed);
		}

		private static void OnRedeemCompleted(Hashtable result)
		{
			List<BaseItem> baseItems = new List<BaseItem>();
			foreach (Hashtable itemData in (ArrayList)result["items"])
			{
				Item item = new Item(System.Convert.ToInt32(itemData["id"]), (ItemType)System.Enum.Parse(typeof(ItemType), (string)itemData["itemType"]), System.Convert.ToInt32(itemData["amount"]));
				item.Obtain();
				baseItems.Add(item.ToBaseItem());
			}

			new Message
			{
				format = MessageFormat.Reward,
				title = LocalizeUtils.Localize(TermCategory.Setting, "Redeem"),
				rewardBaseItems = baseItems
			}.Show();
		}

		private static void OnRedeemFailed(string error)
		{
			Debug.LogWarningFormat("RedeemCodesManager:Redeem - Failed: error={0}", error);
			new Message
			{
				title = LocalizeUtils.Localize(TermCategory.Setting, "Redeem"),
				content = LocalizeUtils.Localize(TermCategory.Setting, "Invalid code.")
			}.Show();
		}
	}
}
