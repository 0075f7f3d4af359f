/*
 * Drives one in-game build card. It prices the card from its base cost, a group buff and how many
 * of its towers stand, and it darkens the icon and fills a mask while gold is short. A click
 * passes through gold, placement and lineage checks before the slot is selected and its tower
 * previewed; a second click on the selected slot confirms the build, spends gold and raises the
 * usage. Every instance shares one selected slot through a static property, and despawns of this
 * card's towers lower the usage again.
 */
using System.Collections.Generic;
using UnityEngine;
using CalriRio;

public class UICardInGameSlot : UIBaseSlot
{
    /// <summary>
    /// Raised after each confirmed build with the card id and the new usage count.
    /// </summary>
    public static event UnityEngine.Events.UnityAction<int, int> confirmBuiltEvent;

    /// <summary>
    /// Backing field for the single selection shared by all slots.
    /// </summary>
    private static UICardInGameSlot _selectedCard;

    /// <summary>
    /// One-shot hook run after the next confirmed build, then cleared.
    /// </summary>
    public UnityEngine.Events.UnityAction tutorialAction;

    [SerializeField]
    protected UITexture _icon;

    [SerializeField]
    protected UILabel _priceLabel;

    [SerializeField]
    protected UISprite _cooldownMask;
	
    [SerializeField]
    private UIGrid _starGrid;

    [SerializeField]
    protected GameObject _tickIconGO;

    [SerializeField]
    protected GameObject _cardHolderGO;

    [SerializeField]
    protected GameObject _cooldownGO;

    protected TweenRotation _tweenRotation;

    protected bool _isLightUp = true;
    protected bool _isAvailable = true;

    protected bool _canBuild;

    // Slot goldsbase 10
    protected int _requiredGoldsBase = 10;
    protected float _requiredGoldsIncrement = 0.3f;

    protected bool _hasGoldToBuild
    {
		// Gold is truncated to an int before it is compared with the price.
		get { return (int)BuildingGoldManager.goldCount >= actualPrice; }
    }

    private int actualPrice
    {
		// Price grows linearly with usage; for example, base 10, increment 0.3 and usage 2 give
		// round(10 × 1.6) = 16.
		get { return Mathf.RoundToInt(_requiredGoldsBase * (1.0f + _usage * _requiredGoldsIncrement)); }
    }

    protected GameObject _towerPrefab;

    public static UICardInGameSlot selectedCardSlot
    {
        get { return _selectedCard; }
        // The previous slot is unselected before the new one is selected. Assigning the
        // already-selected slot unselects and reselects it, and null just clears the selection.
        set
        {
            if (_selectedCard != null)
            {
                _selectedCard.SetUnselect();
            }

            _selectedCard = value;

            if (_selectedCard != null)
            {
                _selectedCard.SetSelect();
            }
        }
    }

    /// <summary>
    /// Count of towers from this card: raised on confirm, lowered on despawn, never below zero.
    /// </summary>
    protected int _usage = 0;

    [SerializeField]
    private List<GameObject> _starGOList = new List<GameObject>();

    public CalriRio.CardItem cardItem
    {
        get { return (CalriRio.CardItem)_bItem; }
    }


    //----------------------------------------------------------------------
    // PRIVATE METHODS
    //----------------------------------------------------------------------

    private void Awake()
    {
        BuildingGoldManager.goldChangedEvent += SetAvailable;

        Tower.towerDespawnedEvent += DecreaseUsage;
    }

    private void Update()
    {
		if (_cooldownGO != null)
		{
			// Checked every frame so the mask and icon follow gold changes.
			SetCooldown();
		}
    }

    private void OnDestroy()
    {
        BuildingGoldManager.goldChangedEvent -= SetAvailable;

        Tower.towerDespawnedEvent -= DecreaseUsage;
    }

    //----------------------------------------------------------------------
    // PUBLIC METHODS
    //----------------------------------------------------------------------

    public override void InitSlot(BaseItem item)
    {
        base.InitSlot(item);

        if (cardItem == null) { return; }

		CardData cardData = cardItem.cardData;

		float buffPercentage = MasterCardManager.GetBuffAmount(cardData.@group);
		// A positive buff percent becomes a cost multiplier; for example, buff 25 gives 0.75, so
		// buildGoldsBase 10 becomes floor(7.5) = 7 and the increment is scaled by 0.75 too. A buff
		// of zero or less keeps the full cost.
		buffPercentage = buffPercentage > 0 ? (1.0f - buffPercentage / 100.0f) : 1.0f;
		_requiredGoldsBase = Mathf.FloorToInt(cardData.buildGoldsBase * buffPercentage);
		_requiredGoldsIncrement = cardData.buildCostDelta * buffPercentage;

        _towerPrefab = cardData.towerPrefab;

		_icon.mainTexture = cardData.iconTexture;

        SetStars(cardData.rank, cardData.GetMaxRank());

		// The SetUsage call below overwrites this with the price for usage zero, so reinitialising
		// forgets towers already built from this slot.
		_priceLabel.text = _requiredGoldsBase.ToString();

        _tweenRotation = _tickIconGO.GetComponent<TweenRotation>();

		// Set usage to refresh price
		SetUsage();
    }

	//----------------------------------------------------------------------
	// BUTTON HANDLERS
	//----------------------------------------------------------------------

	public void OnClick()
    {
		// Checks run in this order: gold, card data, placement, confirm on a second click, block
		// lineage, then select.
		if (!_hasGoldToBuild)
		{
            var ft = new FloatingText
            {
                text = LocalizeUtils.Localize(TermCategory.Game, "No enough golds"),
                position = FloatingTextPosition.Middle,
                duration = 1.5f
            };

			ft.Show();
			return;
		}

        if (cardItem == null || cardItem.cardData == null) { return; }

        // _canBuild is set from outside through SetCanBuild; while it is false, the message names
        // the kind of surface this card's placement needs.
        if (!_canBuild)
        {
            string message = string.Empty;

			switch (cardItem.cardData.placement)
            {
                case CardData.PlacementType.TopBlock:
                    message = "Select a top surface to build";
                    break;
                case CardData.PlacementType.SideBlock:
                    message = "Select a wall to build";
                    break;
                case CardData.PlacementType.Path:
                    message = "Select a path to build";
                    break;
                case CardData.PlacementType.AnyBlock:
                    message = "Select any surface to build";
                    break;
                default:
                    message = "Select an available slot to build";
                    break;
            }

            FloatingText ft = new FloatingText
            {
                text = LocalizeUtils.Localize(TermCategory.Game, message),
                position = FloatingTextPosition.Middle,
                duration = 1.5f
            };

            ft.Show();

            return;
        }
        
        if (selectedCardSlot == this)
        {
            ConfirmBuildTower();

			return;
        }
        
        // Cards whose name contains "Block" are refused when the last clicked object has reached
        // its maximum lineage.
        if (cardItem.cardData.name.Contains("Block") &&
		(ClickDetection.lastHitClickDetection != null && Tower.IsMaximumLineage(ClickDetection.lastHitClickDetection.transform)))
        {
            FloatingText errorMessage = new FloatingText
            {
				text = LocalizeUtils.Localize(TermCategory.Game, "Cannot build here")
				        + ", "
				        + LocalizeUtils.Localize(TermCategory.Game, "Maximum block connection reached"),
				position = FloatingTextPosition.Middle,
				duration = 1.5f
            };

			errorMessage.Show();

			return;
        }

        selectedCardSlot = this;
        
        // Preview the tower when the card is clicked
		if (_towerPrefab != null)
        {
            TowerConstructor.PreviewTower(_towerPrefab.transform);
        }
    }

    public void SetSelect()
    {
        ToggleSelect(true);
    }

    public void SetUnselect()
    {
        ToggleSelect(false);
    }

    public void SetCanBuild(bool toggle)
    {
        _canBuild = toggle;
    }

    public void ToggleLightUp(bool toggle)
    {
        _isLightUp = toggle;
    }

    public void ToggleSelect(bool isSelect)
    {
        // A selected slot hides the card holder and shows the tick, whose rotation tween restarts
        // from its from value; unselecting stops the tween and zeroes the rotation.
        _cardHolderGO.SetActive(!isSelect);
        _tickIconGO.SetActive(isSelect);

		if (_tweenRotation == null) { return; }

        _tweenRotation.enabled = isSelect;
        _tweenRotation.transform.eulerAngles = isSelect ? _tweenRotation.from : Vector3.zero;

		if (isSelect)
        {
            _tweenRotation.SetStartToCurrentValue();
            _tweenRotation.PlayForward();
        }
    }

    public virtual void ConfirmBuildTower()
    {
        if (!TowerConstructor.ConfirmBuildTower()) { return; }

        // Gold is spent at the price for the current usage before the usage is raised, so with
        // base 10 and increment 0.3 the first build costs 10 and the next 13.
        selectedCardSlot = null;

        BuildingGoldManager.SpendGold(actualPrice);

        UpdateUsage();

        if (tutorialAction != null)
        {
            tutorialAction();
            tutorialAction = null;
        }

        if (confirmBuiltEvent != null)
        {
            confirmBuiltEvent(cardItem.data.id, _usage);
        }
    }

    private void DecreaseUsage(Tower tower)
    {
        // Only despawns of towers from this card's id lower the price.
        if (tower.cardId != cardItem.data.id) { return; }

        UpdateUsage(-1);
    }
        
	private void UpdateUsage(int amount = 1)
    {
        int usage = _usage + amount;

        // Clamping with usage as its own max only floors it at zero; one despawn at usage 0 gives
        // -1, which is clamped to 0.
        SetUsage(Mathf.Clamp(usage, 0, usage));
    }

    protected virtual void SetUsage(int amount = 0)
    {
        _usage = amount;

        _priceLabel.text = actualPrice.ToString();

        SetAvailable();
    }

    public static void ClearSelect()
    {
        selectedCardSlot = null;
    }

    /// <summary>
    /// Empty hook for subclasses, called on each gold change and after each usage change.
    /// </summary>
    public virtual void SetAvailable() { }

    protected void SetStars(int rank, int maxRank = 0)
    {
        for (int i = 0; i < _starGOList.Count; i++)
        {
            GameObject go = _starGOList[i];

            if (go == null) { continue; }

            go.SetActive(i < maxRank);

            UISprite starSprite = go.GetComponent<UISprite>();

            if (starSprite == null) { continue; }

            starSprite.color = i < rank ? Color.white : new Color(0.6f, 0.6f, 0.6f);
        }

        _starGrid.repositionNow = true;
    }

    protected void SetCooldown()
    {
        // Toggles only when the state differs, keeping the cooldown object active while gold is
        // short.
        if (_cooldownGO.activeSelf == _hasGoldToBuild)
        {
			_cooldownGO.SetActive(!_hasGoldToBuild);
        }
        
		if (!_hasGoldToBuild)
        {
            // Mask fill is the share of the price still missing; for example, gold 6 against price
            // 10 gives 0.4.
            _cooldownMask.fillAmount = 1.0f - (int)BuildingGoldManager.goldCount / (float)actualPrice;
			_icon.color = new Color(0.15f, 0.15f, 0.15f);
        }
        else
        {
            _icon.color = Color.white;
        }
    }
}
