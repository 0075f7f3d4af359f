/*
 * Shows the card info popup around one UICardDetails instance created under a holder. A list of
 * cards arriving by event is queued and shown one at a time with the reveal animation and rarity
 * text but no evolve button. Each back click first skips a running reveal, then advances to the
 * next card, then closes the popup and the card machine UI. The evolve button shows its cost, plus
 * a mask and hint while the owned amount is below the required experience, and its click opens a
 * quick shop when currency is short.
 */
using System.Collections.Generic;
using CalriRio;
using UnityEngine;

public class UICardInfo : UIBase
{
	[SerializeField]
	private GameObject _cardDetailHolderGO = null;

	[SerializeField]
	private GameObject _cardDetailPrefab = null;

    [SerializeField]
    private GameObject _newCardGO = null;

    [SerializeField]
    private GameObject _evolveButtonGO = null;

    [SerializeField]
    private GameObject _evolveMaxGO = null;

    [SerializeField]
    private GameObject _evolveButtonMaskGO = null;

    [SerializeField]
    private UILabel _evolveUnavailableHintLabel = null;

    [SerializeField]
    private UICostLabel _evolveCostLabel = null;

    [SerializeField]
    private GameObject _rarityGO = null;

    [SerializeField]
    private GameObject _commonTextGO = null;

    [SerializeField]
    private GameObject _rareTextGO = null;

    [SerializeField]
    private GameObject _epicTextGO = null;

    [SerializeField]
    private GameObject _legendaryTextGO = null;

    private CalriRio.CardItem _cardItem;
	private UICardDetails _cardDetail;
    /// <summary>
    /// True while the reveal runs; the details panel clears it through AnimEndCallBack, so back
    /// clicks skip the reveal before they advance.
    /// </summary>
    private bool _stillAnimating = false;

    /// <summary>
    /// Queue of cards to show; the head is the one on screen.
    /// </summary>
    private List<CalriRio.CardItem> _cardItems = new List<CalriRio.CardItem>();


	//----------------------------------------------------------------------
	// MEMBER VARIABLE
	//----------------------------------------------------------------------

	public static bool isShowing { get; private set; }


	//----------------------------------------------------------------------
	// PRIVATE METHODS
	//----------------------------------------------------------------------

	private void Awake()
	{
		GenerateCardDetail();

        CardUIManager.cardInfoToggledEvent += Toggle;
        CardUIManager.cardInfoShownEvent += Init;

        PackManager.packCardsShownEvent += Init;
    }

    private void OnDestroy()
    {
        CardUIManager.cardInfoToggledEvent -= Toggle;
        CardUIManager.cardInfoShownEvent -= Init;

        PackManager.packCardsShownEvent -= Init;
    }

	private void GenerateCardDetail()
	{
		// Keeps a single details instance; Init calls this again, creating the instance if Awake
		// did not.
		if (_cardDetail != null) { return; }

		GameObject detailGO = NGUITools.AddChild(_cardDetailHolderGO, _cardDetailPrefab);

		if (detailGO == null) { return; }

		UICardDetails detail = detailGO.GetComponent<UICardDetails>();

		if (detail == null) { return; }

		_cardDetail = detail;
	}

    private void Init(List<CalriRio.CardItem> cardItems)
    {
        CalriRio.CardUIManager.ToggleCardInfo(true);

        // The list is kept by reference, so removing shown cards in OnBackClick shrinks the
        // caller's list too.
        _cardItems = cardItems;
        ShowNextCard();
    }

    private void ShowNextCard()
    {
        if (_cardItems == null || _cardItems.Count <= 0)
        {
            OnBackClick();

            return;
        }

        // Queued cards animate, hide the evolve button and show their rarity text.
        Init(_cardItems[0], true, false);
    }
    
    private void Init(CalriRio.CardItem cardItem, bool doAnimate = false, bool showUpgradeButton = true)
    {
        if (cardItem == null) { return; }

        GenerateCardDetail();

        if (_cardDetail == null) { return; }

        _cardItem = cardItem;

		CardData data = _cardItem.cardData;
		
        _stillAnimating = doAnimate;

        _cardDetail.Init(cardItem, doAnimate, AnimEndCallBack);

        bool isMaxLevel = cardItem.isMaxLevel;
        int expRequired = cardItem.expRequired;
        CurrencyItem currencyItem = cardItem.evolveCost;

        int currentAmount = 0;

        int cardId = data.id;

		// The owned amount stays 0 for a locked card, so the hint asks for the full requirement.
		if (CardManager.IsCardIdUnlocked(cardId))
		{
            CalriRio.CardItem unlockedCardItem = CardManager.GetUnlockedCardItem(cardId);

            if (unlockedCardItem != null)
            {
                currentAmount = unlockedCardItem.amount;
            }
		}

		_evolveButtonGO.SetActive(false);
        _evolveMaxGO.SetActive(false);

        if (showUpgradeButton)
        {
            _evolveButtonGO.SetActive(!isMaxLevel);
            _evolveMaxGO.SetActive(isMaxLevel);

            if (!isMaxLevel)
            {
                _evolveCostLabel.Set(currencyItem);

                // Being short of the requirement shows the mask and hint; for example, required 20
                // with 12 owned reads "Collect 8 more to evolve!".
                _evolveButtonMaskGO.SetActive(expRequired > currentAmount);

				_evolveUnavailableHintLabel.text = (expRequired > currentAmount)
                    ? LocalizeUtils.LocalizeFormat(TermCategory.Card, "Collect {0} more to evolve!", expRequired - currentAmount)
                    : string.Empty;

            }
        }

        ToggleNewCard(false);

        HideRarityIndicators();

        if (!showUpgradeButton)
        {
            SetRarityIndicator(data.rarity);
		}
    }

    private void AnimEndCallBack()
    {
        _stillAnimating = false;
    }

    private void SetRarityIndicator(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.Common:
                _commonTextGO.SetActive(true);
                break;
            case Rarity.Rare:
                _rareTextGO.SetActive(true);
                break;
            case Rarity.Epic:
                _epicTextGO.SetActive(true);
                break;
            case Rarity.Legendary:
                _legendaryTextGO.SetActive(true);
                break;
        }
    }

    private void HideRarityIndicators()
    {
        _commonTextGO.SetActive(false);
        _rareTextGO.SetActive(false);
        _epicTextGO.SetActive(false);
        _legendaryTextGO.SetActive(false);
    }

    private void ToggleNewCard(bool isShown)
    {
        _newCardGO.SetActive(isShown);
    }


    //----------------------------------------------------------------------
    // PUBLIC METHODS
    //----------------------------------------------------------------------

    protected override void Toggle(bool isShown = true)
    {
        isShowing = isShown;

        base.Toggle(isShown);
    }

    public override void OnBackClick()
    {
        if (_stillAnimating)
        {
            // SkipAnimation ends with the callback that clears _stillAnimating, so the next click
            // advances.
            _cardDetail.SkipAnimation();

            return;
        }

        // With one card left it is not removed; the popup simply closes.
        if (_cardItems != null && _cardItems.Count > 1)
        {
            _cardItems.Remove(_cardItems[0]);

            ShowNextCard();

            return;
        }

        CalriRio.CardUIManager.ToggleCardInfo(false);
        CalriRio.CardMachineManager.ToggleUI(false);
	}

    public void OnUpgradeClick()
    {
        // Short of currency, a quick shop opens for the evolve cost; otherwise evolution uses the
        // unlocked item for this id rather than the displayed one.
        if (!CurrencyManager.CheckCurrency(_cardItem.evolveCost))
        {
			CalriRio.Message msg = new CalriRio.Message()
			{
				format = CalriRio.MessageFormat.QuickShop,
				cost = _cardItem.evolveCost
			};

            msg.Show();

            return;
        }

        UpgradeManager.EvolveCard(CardManager.GetUnlockedCardItem(_cardItem.data.id));
    }
}
