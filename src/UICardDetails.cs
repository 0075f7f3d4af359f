/*
 * Fills a card detail panel from a card item and can play a reveal. The card starts face-down
 * below its rest position, slides up and turns edge-on, then swaps the back for the face and
 * stars. It turns to the front, shows the stats one by one and counts experience from the amount
 * held before this card up to the owned total. SkipAnimation jumps straight to that end state.
 * _currentAmount and _totalAmount are set in Init and read by SkipAnimation and ToggleStats, and
 * the completion callback is cleared after its first call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICardDetails : UIBaseSlot
{
	[SerializeField]
	private UILabel _cardNameLabel = null;

	[SerializeField]
	private UITexture _cardTexture = null;

	[SerializeField]
	private UILabel _baseCostLabel = null;

	[SerializeField]
	private UILabel _damageLabel = null;

	[SerializeField]
	private UILabel _damageIncrementLabel = null;

	[SerializeField]
	private UILabel _hpLabel = null;

	[SerializeField]
	private UILabel _hpIncrementLabel = null;

    [SerializeField]
    private UILabel _incrementalCostLabel = null;

    [SerializeField]
    private UILabel _decrementCostLabel = null;

    [SerializeField]
    private LabelIntegerLerper _expLerper = null;

    [SerializeField]
    private UILabel _reqExpLabel = null;

    [SerializeField]
    private UILabel _cardDescriptionLabel = null;

    [SerializeField]
    private GameObject _cardBackGO = null;

    [SerializeField]
    private GameObject _commonBackGO = null;

    [SerializeField]
    private GameObject _rareBackGO = null;

    [SerializeField]
    private GameObject _epicBackGO = null;

    [SerializeField]
    private GameObject _legendaryBackGO = null;

    [SerializeField]
    private ExpBar _fillBar = null;

    [SerializeField]
    private UIGrid _starGrid = null;

    //----------------------------------------------------------------------
    // MEMBER VARIABLE
    //----------------------------------------------------------------------

    public static bool isShowing { get; private set; }

    /// <summary>
    /// Completion callback from the latest Init; it is nulled once called, so it runs at most once
    /// per Init.
    /// </summary>
    private UnityEngine.Events.UnityAction _animCompleteAction = null;

    private GameObject _cardGO;
    private Transform _cardTF;

    private CalriRio.CardItem _cardItem;
    /// <summary>
    /// Rest position captured on the first Init; the slide-in and SkipAnimation both return the
    /// card here.
    /// </summary>
    private Vector3 _originalPosition;

    private bool _isAnimating = false;
    private bool _hasInit = false;

    private int _currentAmount;
    private int _expRequired;
    private int _totalAmount;

    [SerializeField]
    private List<GameObject> _starGOList = new List<GameObject>();

    [SerializeField]
    private List<GameObject> _statGOList = new List<GameObject>();

    //----------------------------------------------------------------------
    // PUBLIC METHODS
    //----------------------------------------------------------------------

    public override void InitSlot(BaseItem item)
    {
        if (!(item is CalriRio.CardItem))
        {
            return;
        }

		base.InitSlot(item);
    
        Init((CalriRio.CardItem)item);
    }

    public void Init(CalriRio.CardItem cardItem, bool doAnimate = false, UnityEngine.Events.UnityAction _animCompleteCallBack = null)
    {
		// Only the first call records the transform and rest position, so a later Init made while
		// the card is displaced does not move its rest point.
		if (!_hasInit)
		{
            if (_cardGO == null)
            {
                _cardGO = gameObject;
            }

            _cardTF = _cardGO.transform;

            _originalPosition = _cardTF.localPosition;

            _hasInit = true;
        }

        if (cardItem == null) { return; }

        _cardItem = cardItem;

        var cardData = _cardItem.cardData;

        _cardNameLabel.text = cardData.localizedName;

        _cardTexture.mainTexture = cardData.highIconTexture;

        _baseCostLabel.text = cardData.buildGoldsBase.ToString();

        _damageLabel.text = cardData.damage > 0 ? cardData.damage.ToString() : "-";

        // Names containing "Laser" replace the damage text; for example, damage 5 becomes
        // "5+10/s".
        if (cardData.name.Contains("Laser"))
        {
            _damageLabel.text = string.Format("{0}+10/s", cardData.damage);
        }
		
        _damageIncrementLabel.gameObject.SetActive(false);

		_hpLabel.text = cardData.hp > 0 ? cardData.hp.ToString() : "-";
		
        _hpIncrementLabel.gameObject.SetActive(false);

        // Cost fractions become percent text; for example, buildCostDelta 0.5 shows "%50".
        _incrementalCostLabel.text = string.Format("%{0}", cardData.buildCostDelta * 100.0f);

        _decrementCostLabel.gameObject.SetActive(cardData.buildGoldsDecrement > 0);
        _decrementCostLabel.text = string.Format("-%{0}", cardData.buildGoldsDecrement * 100.0f);

        _cardDescriptionLabel.text = cardData.localizedDescription;

        _animCompleteAction = _animCompleteCallBack;

        bool isMaxLevel = cardItem.isMaxLevel;
        _expRequired = cardItem.expRequired;

		Toggle(true);

		// The bar starts from the amount held before this card: owning 12 with this item worth 3
		// starts at 9 and counts to 12. If the card is not unlocked, both values start at zero.
		_totalAmount = 0;
		_currentAmount = 0;

		if (CardManager.IsCardIdUnlocked(cardData.id))
		{
            CalriRio.CardItem unlockedCardItem = CardManager.GetUnlockedCardItem(cardData.id);

            if (unlockedCardItem != null)
            {
                _totalAmount = unlockedCardItem.amount;
                _currentAmount = _totalAmount - cardItem.amount;
            }
		}

        _isAnimating = doAnimate;

		// Floored at zero in case the owned total is below this item's amount.
		_currentAmount = Mathf.Max(0, _currentAmount);

		_reqExpLabel.gameObject.SetActive(true);
		_reqExpLabel.text = string.Format("/{0}", _expRequired);

		_expLerper.gameObject.SetActive(true);

		if (_isAnimating)
		{
            // Face-down (turned 180 degrees about Y) and 190 units below the rest position before
            // the slide-in.
            _cardTF.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			// Moving outside view first from below
            _cardTF.localPosition = _originalPosition + Vector3.down * 190.0f;

            _expLerper.Init(_currentAmount, _totalAmount);
            _fillBar.SetFill(_currentAmount, _expRequired);

			ToggleBack();

			ToggleStars(false);

			// With animate false, ToggleStats has no yield, so it runs to completion here, hiding
			// the stats and setting the counter and bar to the starting amount. The callback is
			// kept because show is false.
			StartCoroutine(ToggleStats(false, false));

            MoveToCenter();
		}
		else
		{
			SkipAnimation();
		}
    }

    public void SkipAnimation()
    {
        StopAllCoroutines();

        _expLerper.Init(_totalAmount, _totalAmount);
        _fillBar.SetFill(_totalAmount, _expRequired);

        // _cardGO is this gameObject, so this cancels the whole move and rotate chain.
        LeanTween.cancel(gameObject);

        _cardTF.localEulerAngles = Vector3.zero;
        _cardTF.localPosition = _originalPosition;

        _currentAmount = _totalAmount;

        ToggleBack(false);

        ToggleStars(true);

        StartCoroutine(ToggleStats(true, false));

        // When the stats pass above ran to its end, it has already called and cleared the
        // callback, so this finds it null.
        if (_animCompleteAction != null)
        {
            _animCompleteAction();

            _animCompleteAction = null;
        }
    }

    //----------------------------------------------------------------------
    // PRIVATE METHOD
    //----------------------------------------------------------------------

    private void MoveToCenter()
    {
        // First link of the reveal chain: a 0.25 s ease-out slide to the rest height, then
        // RotateHalfway.
        LeanTween.moveLocalY(_cardGO, _originalPosition.y, 0.25f).
            setOnComplete(RotateHalfway).setEase(LeanTweenType.easeOutExpo);
    }

    private void RotateHalfway()
    {
        // After a 0.5 s pause, turns to 90 degrees, so RotateLastHalf swaps back for face while
        // the card is edge-on.
        LeanTween.rotateLocal(_cardGO, new Vector3(0.0f, 90.0f, 0.0f), 0.25f).
            setOnComplete(RotateLastHalf).setDelay(0.5f);
    }

    private void RotateLastHalf()
    {
        ToggleBack(false);

        ToggleStars();

        LeanTween.rotateLocal(_cardGO, Vector3.zero, 0.25f).setOnComplete(RotationComplete);
    }

    private void RotationComplete()
    {
        // Unity cannot start a coroutine on an inactive object, so a panel hidden mid-reveal stops
        // before the stats and the callback.
        if (!gameObject.activeInHierarchy) { return; }

        StartCoroutine(ToggleStats(true));
    }

    private void ToggleBack(bool show = true)
    {
        // The card back shows when show is true, plus the back matching the rarity; for example,
        // Rare lights the card back and the rare back. With show false, all of them are off.
        _cardBackGO.SetActive(show);

        _commonBackGO.SetActive(false);
        _rareBackGO.SetActive(false);
        _epicBackGO.SetActive(false);
        _legendaryBackGO.SetActive(false);

        if (!show || _cardItem == null) { return; }

        switch (_cardItem.cardData.rarity)
        {
            case Rarity.Common:
                _commonBackGO.SetActive(true);
                break;
            case Rarity.Rare:
                _rareBackGO.SetActive(true);
                break;
            case Rarity.Epic:
                _epicBackGO.SetActive(true);
                break;
            case Rarity.Legendary:
                _legendaryBackGO.SetActive(true);
                break;
        }
    }

    private void ToggleStars(bool show = true)
    {
        if (_cardItem == null) { return; }

        // Stars up to maxRank are active, the first rank of them white and the rest grey; for
        // example, rank 2 of max 5 gives two white and three grey.
        int rank = _cardItem.cardData.rank;
        int maxRank = _cardItem.cardData.GetMaxRank();

        for (int i = 0; i < _starGOList.Count; i++)
        {
            GameObject go = _starGOList[i];

            if (go == null) { continue; }

            go.SetActive(i < maxRank);

            UISprite starSprite = go.GetComponent<UISprite>();

            if (starSprite == null) { continue; }

            starSprite.color = i < rank ? Color.white : new Color(0.6f, 0.6f, 0.6f);
        }

        // Asks the grid to lay out again now that the number of active stars may have changed.
        _starGrid.repositionNow = true;
    }

    /// <summary>
    /// When animating, waits interval seconds of real time before each stat object and once more
    /// before the counter, so Time.timeScale does not slow the reveal.
    /// </summary>
    private IEnumerator ToggleStats(bool show = true, bool animate = true, float interval = 0.25f)
    {
		foreach(GameObject statGO in _statGOList)
		{
            if (animate)
            {
                yield return new WaitForSecondsRealtime(interval);
            }

			statGO.SetActive(show);
		}

        if (animate)
        {
            yield return new WaitForSecondsRealtime(interval);
        }

        int cardId = _cardItem.data.id;
        CalriRio.CardItem item = CardManager.IsCardIdUnlocked(cardId)
            ? CardManager.GetUnlockedCardItem(cardId)
            : CardManager.GetLockedCardItem(cardId);

        int newExp = item.amount;

        // Animated, the counter plays from the starting amount to the owned total and the bar
        // fills to the total with animation, which ends the reveal state; otherwise both show the
        // starting amount.
        if (animate)
        {
            _expLerper.Init(_currentAmount, _totalAmount);
            _expLerper.Play();

            _fillBar.SetFill(_totalAmount, _expRequired, true);

            _isAnimating = false;
		}
		else
		{
			_expLerper.Init(_currentAmount, _totalAmount);

            _fillBar.SetFill(_currentAmount, _expRequired);
        }

        // The callback fires only when stats are shown, so the hiding pass in Init leaves it for
        // the end of the reveal.
        if (_animCompleteAction != null && show)
        {
            _animCompleteAction();

            _animCompleteAction = null;
        }
	}
}
