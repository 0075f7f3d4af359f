/*
 * Shows a popup for the card slot chosen in the collection. Each selection fills in the card's
 * icon, text and stats, chooses between buying and "not for sale", and places one of two button
 * sets at the slot. Use starts swap mode: the next selected slot becomes the swap target,
 * CardManager.SwapToDeck is called with both ids, and the mode ends. An upgrade reselects the same
 * slot to refresh it, while OnEnable and the swap-ended event clear the selection.
 */
using UnityEngine;
using UnityEngine.Events;
using CalriRio;

public class UICardSelector : UIBase
{
    /// <summary>
    /// Raised with true when swap mode starts and with false when a target slot is picked.
    /// </summary>
    public static event UnityAction<bool> cardSwappedEvent;

    [SerializeField]
    private UITexture _cardIconTexture;
    [SerializeField]
    private UILabel _cardNameLabel;
    [SerializeField]
    private UILabel _cardDescriptionLabel;

    [SerializeField]
    private GameObject _buyNowButtonGO;
    [SerializeField]
    private UILabel _buyNowAmountLabel;
    [SerializeField]
    private GameObject _notForSaleGO;

    [SerializeField]
    private GameObject _damageGO;
    [SerializeField]
    private UILabel _damageLabel;
    [SerializeField]
    private GameObject _rangeGO;
    [SerializeField]
    private UILabel _rangeLabel;
    [SerializeField]
    private GameObject _goldRateGO;
    [SerializeField]
    private UILabel _goldRateLabel;

    [SerializeField]
    private GameObject _slideDownButtonsGO;
    [SerializeField]
    private GameObject _slideUpButtonsGO;
    [SerializeField]
    private GameObject _slideDownInfoButtonGO;
    [SerializeField]
    private GameObject _slideDownEvolveButtonGO;
    [SerializeField]
    private GameObject _slideDownUseButtonGO;
    [SerializeField]
    private GameObject _slideUpInfoButtonGO;
    [SerializeField]
    private GameObject _slideUpEvolveButtonGO;
    [SerializeField]
    private GameObject _slideUpUseButtonGO;
    [SerializeField]
    private UICostLabel _slideDownEvolveCostLabel;
    [SerializeField]
    private UICostLabel _slideUpEvolveCostLabel;

    /// <summary>
    /// World-space y of the slot above which the slide-down buttons are used; at or below it the
    /// slide-up buttons are used.
    /// </summary>
    [SerializeField]
    private float buttonsSlideUpThresholdY = -20;

	private UICardSlot _selectedSlot;
	private bool _isSwapping;

	#region Life Cycle
	void Awake()
	{
		CardUIManager.selectorButtonsUIToggledEvent += HideButtons;
		CardUIManager.slotSelectedEvent += SelectSlot;
		CardUIManager.selectorSwapEndedEvent += EndSwap;

		UpgradeManager.cardUpgradeSuccessEvent += Refresh;
		// Both button sets start hidden until a slot is selected.
		HideButtons();
	}

	void OnEnable ()
	{
		EndSwap();
	}

    void OnDestroy()
    {
        CardUIManager.selectorButtonsUIToggledEvent -= HideButtons;
        CardUIManager.slotSelectedEvent -= SelectSlot;
        CardUIManager.selectorSwapEndedEvent -= EndSwap;

        UpgradeManager.cardUpgradeSuccessEvent -= Refresh;
    }
    #endregion

    private void HideButtons()
    {
        _slideDownButtonsGO.SetActive(false);
        _slideUpButtonsGO.SetActive(false);
    }

    /// <summary>
    /// In swap mode, the slot passed in is the swap target. Otherwise, it becomes the new selection
    /// and the popup is rebuilt for it.
    /// </summary>
    private void SelectSlot(UICardSlot cardSlot)
	{
        if (_isSwapping)
        {
            if (cardSwappedEvent != null)
            {
                cardSwappedEvent(false);
            }

            // Check if id can be saved in the deck

            CardItem newItem = cardSlot.cardItem;
            int newCardId = 0;
            // The target id is 0 for an empty slot, the target card's id if that card is on the
            // deck and IsCardIdUnlocked is true, and -1 otherwise.
            if (newItem != null)
            {
                newCardId = (CardManager.IsOnDeck(newItem.data.id) && CardManager.IsCardIdUnlocked(newItem.data.id)) ? newItem.data.id : -1;
            }

            // Relies on _selectedSlot holding the card chosen before Use was pressed.
            CardManager.SwapToDeck(_selectedSlot.cardItem.data.id, newCardId);

            EndSwap();

            HideButtons();
        }
        else
        {
            if (_selectedSlot != null)
            {
                _selectedSlot = null;

                HideButtons();
            }
            _selectedSlot = cardSlot;

            CardItem cardItem = _selectedSlot.cardItem;

            if (cardItem == null)
            {
                return;
            }

            bool isOnDeck = CardManager.IsOnDeck(cardItem.data.id);
            bool isEvolvable = cardItem.isEvolvable;
            // Holds the result of IsCardIdUnlocked, and the code below branches on it in that
            // sense: true means the call returned true.
            bool isLocked = CardManager.IsCardIdUnlocked(cardItem.data.id);

            if (isLocked)
            {
                _buyNowButtonGO.SetActive(false);
                _notForSaleGO.SetActive(false);
            }
            else
            {
                // Direct purchase is offered only for ranks below 6 that have a shop entry. For
                // example, rank 3 with an entry shows its cost, while rank 6 always shows "not for
                // sale".
                if (cardItem.rank < 6 && CardShopManager.directPurchaseShopDataDict.ContainsKey(cardItem.rank))
                {
                    ShopData data = CardShopManager.directPurchaseShopDataDict[cardItem.rank];

                    _buyNowAmountLabel.text = data.costFullString;

                    _buyNowButtonGO.SetActive(true);
                    _notForSaleGO.SetActive(false);
                }
                else
                {
                    _buyNowButtonGO.SetActive(false);
                    _notForSaleGO.SetActive(true);
                }
            }

            CardData cardData = cardItem.cardData;

            _cardIconTexture.mainTexture = cardData.highIconTexture;
            _cardDescriptionLabel.text = cardData.localizedDescription;
            _cardNameLabel.text = cardData.localizedName;

            _damageGO.SetActive(cardData.damage > 0);
            _damageLabel.text = cardData.damage.ToString();

            // A card whose name contains "Laser" shows a rate suffix, so a damage of 25 appears as
            // "25+10/s".
            if (cardData.name.Contains("Laser"))
            {
                _damageLabel.text = string.Format("{0}+10/s", cardData.damage);
            }

            _rangeGO.SetActive(cardData.range > 0);
            _rangeLabel.text = cardData.range.ToString();

            _goldRateGO.SetActive(false);
            // GoldMaker cards reuse range as a gold rate: the range row is hidden and a range of 4
            // shows as "4/s".
            if (cardData.group == CardData.Group.GoldMaker)
            {
                _rangeGO.SetActive(false);
                _goldRateGO.SetActive(true);
                _goldRateLabel.text = string.Format("{0}/s", cardData.range);
            }

            HideButtons();

            Vector3 slotPos = cardSlot.transform.position;

            GameObject infoButtonGO;
            GameObject evolveButtonGO;
            GameObject useButtonGO;
            UICostLabel costLabel;

            if (slotPos.y > buttonsSlideUpThresholdY)
            {
                _slideDownButtonsGO.SetActive(true);
                _slideDownButtonsGO.transform.position = slotPos;

                infoButtonGO = _slideDownInfoButtonGO;
                evolveButtonGO = _slideDownEvolveButtonGO;
                useButtonGO = _slideDownUseButtonGO;
                costLabel = _slideDownEvolveCostLabel;
            }
            else
            {
                _slideUpButtonsGO.SetActive(true);
                _slideUpButtonsGO.transform.position = slotPos;

                infoButtonGO = _slideUpInfoButtonGO;
                evolveButtonGO = _slideUpEvolveButtonGO;
                useButtonGO = _slideUpUseButtonGO;
                costLabel = _slideUpEvolveCostLabel;
            }

            // Show buttons
            if (isEvolvable && isLocked)
            {
                infoButtonGO.SetActive(false);
                evolveButtonGO.SetActive(true);

                costLabel.Set(cardItem.evolveCost);

                useButtonGO.SetActive(!isOnDeck);
            }
            else
            {
                infoButtonGO.SetActive(true);
                evolveButtonGO.SetActive(false);

                useButtonGO.SetActive(!isOnDeck && isLocked);
            }
        }
    }

    private void EndSwap()
    {
        _isSwapping = false;
        _selectedSlot = null;
    }

    private void Refresh()
    {
        if (_selectedSlot == null)
        {
            return;
        }

        // Rebuilds the popup for the same slot, so labels and costs match the upgraded card.
        SelectSlot(_selectedSlot);
    }

    public void OnViewInfoClick()
    {
        CardUIManager.ShowCardInfo(_selectedSlot.cardItem, false, true);
    }

	public void OnUseClick()
	{
        // The next SelectSlot call is treated as the swap target; the buttons are hidden until
        // then.
        _isSwapping = true;

        if (cardSwappedEvent != null)
        {
            cardSwappedEvent(true);
        }

        HideButtons();
	}

    public void OnBuyNowClick()
    {
        if (_selectedSlot == null || _selectedSlot.cardItem == null)
            return;

        // The indexer throws if the rank has no entry; the button is shown only for ranks that
        // have one.
        ShopData shopData = CardShopManager.directPurchaseShopDataDict[_selectedSlot.cardItem.rank];
        var item = new ShopItem(shopData);

        // Ties the generic direct-purchase entry for this rank to the selected card's id.
        item.SetId(_selectedSlot.cardItem.data.id);

        ShopManager.TryPurchase(item, OnDirectBuySuccess);
    }

    private void OnDirectBuySuccess()
    {
        if (_selectedSlot == null || _selectedSlot.cardItem == null)
            return;

        ShopData shopData = CardShopManager.directPurchaseShopDataDict[_selectedSlot.cardItem.rank];

        // Notifies listeners that the collection changed, then calls GameManager.StartPrepareGame.
        CardManager.InvokeCollectionUpdated();
        GameManager.StartPrepareGame();

        _buyNowButtonGO.SetActive(false);

        HideButtons();
    }
}
