/*
 * Sells one extra deck slot. A click opens a confirm-purchase message priced from a fixed cost
 * table. Confirming sends the buy request to the card manager. On success it adds the slot and
 * shows a reward message; on failure it shows an error or a quick shop. The price is worked out
 * again at each step from the current deck size.
 */
using UnityEngine;
using System;
using CalriRio;

/// <summary>
/// Collection of Deck Slot for Sale item
/// </summary>
public class UIDeckSlotForSale : MonoBehaviour {
	#region main
	/// <summary>
	/// Price of the next deck slot, or null once the deck has 8 or more slots. The last entries of
	/// Constants.DECK_SLOT_COST line up with deck sizes just under 8. Example with 3 entries: size
	/// 5 gives num 3 and index 0, size 7 gives index 2, and size 4 gives index -1, which returns
	/// null.
	/// </summary>
	CurrencyItem deckSlotDirectBuyCost {
		get {
			if(CardManager.deckSize >= 8)
				return null;

			int num = 8 - CardManager.deckSize;
			int index = Constants.DECK_SLOT_COST.Count - num;
			if(index < 0 || index >= Constants.DECK_SLOT_COST.Count)
				return null;

			return Constants.DECK_SLOT_COST[index];
		}
	}

	/// <summary>
	/// The same ShopData object carries the price to the confirm dialog.
	/// </summary>
	public void OnClick() {
		ShopData shopData = new ShopData();
		shopData.SetCost(deckSlotDirectBuyCost);
		new Message {
			format = MessageFormat.ConfirmPurchase,
			title = LocalizeUtils.Localize(TermCategory.Shop, "Deck Slot"),
			content = LocalizeUtils.Localize(TermCategory.Shop, "Buy extra deck slot?"),
			shopData = shopData,
			confirmCallback = OnDirectPurchase
		}.Show();
	}

	/// <summary>
	/// Runs from the confirm dialog's callback. The price is read again at this point, so it
	/// matches the deck size at confirmation time.
	/// </summary>
	void OnDirectPurchase() {
        CardManager.BuyCheckDeckSlot(deckSlotDirectBuyCost, OnSuccess, OnPurchaseFailed);
	}

	void OnOptionClick() {
		GameManager.CancelPrepareGame();
		CardUIManager.HideSelectorButtonsUI();
		ConsumableManager.ToggleUI(false);
		GadgetManager.ToggleUI(true);
    }

    /// <summary>
    /// The slot is added locally only after the purchase succeeds. After the reward message is
    /// shown, the last message is cancelled.
    /// </summary>
    void OnSuccess() {
    	CardManager.AddDeckSlot();
    	new CalriRio.Message {
			format = CalriRio.MessageFormat.Reward,
			title = LocalizeUtils.Localize(TermCategory.Shop, "Purchase Succeed"),
			content = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Received {0}.", LocalizeUtils.Localize(TermCategory.Shop, "Deck Slot"))
		}.Show();

		MessageManager.CancelLastMessage();
    }

    /// <summary>
    /// The price is rebuilt from the deck size to decide which kind of failure message to show.
    /// </summary>
    protected virtual void OnPurchaseFailed() {
		ShopData shopData = new ShopData();
		shopData.SetCost(deckSlotDirectBuyCost);

		//If value is money, don't show the quick shop
		if(shopData.cost.itemType == ItemType.Money) {
            // A real-money purchase can't be rescued by buying currency, so only a generic error
            // message is shown.
            new CalriRio.Message {
                title = LocalizeUtils.Localize(TermCategory.Shop, "Purchase Failed"),
                content = LocalizeUtils.Localize(TermCategory.Shop, "Please try again later, or contact us for assistance.")
            }.Show();
            return;
		}

        // For an in-game currency price, the quick shop opens so the missing currency can be
        // bought.
        new CalriRio.Message {
            format = CalriRio.MessageFormat.QuickShop,
            cost = shopData.cost
        }.Show();
    }
	#endregion
}
