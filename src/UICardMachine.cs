/*
 * Runs a card-draw screen where the player drags a card out of a machine to reveal it.
 * CardMachineManager events feed cards in through DrawCard and show or hide the screen through
 * Toggle. Each show resets state in Init. Update then drives a state machine: Idle waits for
 * OnPress, Drawing moves the card with the pointer, PreReveal slides it out by itself, and
 * Revealing leaves the rest to a coroutine. Hiding drops the finished card from the queue and
 * starts the next queued card instead of closing. A PlayerPrefs counter decides whether the drag
 * hint appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CalriRio;

public class UICardMachine : UIBase
{
    /// <summary>
    /// Once the dragged card's local y is at or below this value, DoDrawing switches to PreReveal.
    /// </summary>
    public const float CARD_PULL_OUT_LIMIT = 24;

    /// <summary>
    /// PlayerPrefs key for the lifetime draw count. Changing the string makes existing players'
    /// counts start again from zero.
    /// </summary>
    private const string PREF_TOTAL_DRAW_COUNT = "CardMachineTotoalDrawCount";
    /// <summary>
    /// The count is incremented before this check, so draws 1 to 5 show the hint and the 6th and
    /// later draws hide it.
    /// </summary>
    private const int MAX_DRAW_COUNT_SHOW_HINT = 5;
    /// <summary>
    /// While dragging, a local y at or below 160 reveals the drawn card's rarity overlay.
    /// </summary>
    private const float REVEAL_RARITY_Y_POS = 160;
    private const float DRAW_CARD_Y_POS = 65;
    /// <summary>
    /// World units per second that the card slides along its negative right axis during PreReveal.
    /// </summary>
    private const float DRAWN_SPEED = 2;

    private enum Status
    {
        Idle = 0,
        Drawing = 1,
        PreReveal = 2,
        Revealing = 3,
    }

    [SerializeField]
    private float _rotationSpeed = 1000;
    [SerializeField]
    private float _revealCardSFXDelay = 0.5f;
    [SerializeField]
    private float _drawCardSFXDelay = 0.25f;

    [SerializeField]
    private Transform _cardTF;
	[SerializeField]
	private GameObject _cardDragHintGO;
    [SerializeField]
    private GameObject _commonCardGO;
    [SerializeField]
    private GameObject _rareCardGO;
    [SerializeField]
    private GameObject _epicCardGO;
    [SerializeField]
    private GameObject _legendaryCardGO;
    [SerializeField]
    private GameObject _coverGO;
    [SerializeField]
    private ParticleSystem _backGearPS;
    [SerializeField]
    private Transform _cardCogTF;
    [SerializeField]
    private TweenPosition _positionTweener;

    /// <summary>
    /// Only the y of this point is read: PreReveal keeps sliding the card until its local y is at
    /// or below -326.
    /// </summary>
    private static readonly Vector3 PULLED_OUT_POS = new Vector3(26, -326, -400);
    /// <summary>
    /// The card is placed at PRE_INIT_CARD_POS and tweened down to INIT_CARD_POS; releasing a drag
    /// snaps it back to INIT_CARD_POS.
    /// </summary>
    private static readonly Vector3 PRE_INIT_CARD_POS = new Vector3(-18, 390, 58);
    private static readonly Vector3 INIT_CARD_POS = new Vector3(0, 210, -58);

    /// <summary>
    /// A null source means that sound hasn't started yet in the current draw. Init clears both so
    /// the sounds play again on the next show.
    /// </summary>
    private static AudioSource _cardDrawingAS;
    private static AudioSource _cardDrawnAS;

    /// <summary>
    /// Pointer position from the last frame the card moved; an equal value means the pointer hasn't
    /// moved since.
    /// </summary>
    private Vector3 _deltaDragPosition = Vector3.zero;

    private GameObject _cardGO;
    private CardItem _drawnCardItem;
    /// <summary>
    /// Queue of cards to show: index 0 is the card on screen and is removed when the screen is
    /// hidden.
    /// </summary>
    private List<CardItem> _drawingCardItemList = new List<CardItem>();
    private Status _currentStatus;

    private static UICardMachine _instance;
    private bool _showShopOnComplete;
    private bool _isRarityRevealed;
    /// <summary>
    /// Pointer-to-card distance at press time. Subtracting it from later distances keeps the card
    /// from jumping to the pointer.
    /// </summary>
    private float _offset;

    /// <summary>
    /// Each access reads or writes PlayerPrefs, so the ++ in DrawCard is a read followed by a
    /// write.
    /// </summary>
    private int _totalDrawCount
    {
        get { return PlayerPrefs.GetInt(PREF_TOTAL_DRAW_COUNT); }
        set { PlayerPrefs.SetInt(PREF_TOTAL_DRAW_COUNT, value); }
    }

    public static Transform cardTF
    {
        get
        {
            // Reads the instance set in Awake; before any Awake runs, _instance is null and this
            // throws.
            return _instance._cardTF;
        }
    }

    void Awake()
    {
        _instance = this;

        _cardGO = _cardTF.gameObject;

        // The same two handlers are removed in OnDestroy, so the static events don't keep a
        // destroyed screen alive.
        CardMachineManager.drawnCardItemEvent += DrawCard;
        CardMachineManager.uiToggledEvent += Toggle;
    }
	
	void Update ()
    {
        // While hidden nothing advances, so a state set elsewhere waits until the screen is shown.
        if (isShown == false)
            return;

        switch (_currentStatus)
        {
            case Status.Idle:
                return;

            case Status.Drawing:
                DoDrawing();
                break;

            case Status.PreReveal:
                DoPreReveal();
                break;

            case Status.Revealing:
                // Nothing runs per frame here: DrawCardCoroutine, started on entry to this state,
                // does the remaining work.
                break;
        }
    }

    void OnDestroy()
    {
        CardMachineManager.drawnCardItemEvent -= DrawCard;
        CardMachineManager.uiToggledEvent -= Toggle;
    }
	
    protected override void Toggle(bool doShow)
    {
        // Showing resets the machine. Hiding first removes the finished card. If others are still
        // queued, the next one is drawn without calling base.Toggle(false), so the screen stays
        // up; for example, a queue of [A, B] becomes [B] and B is drawn.
        if (doShow)
        {
            base.Toggle(doShow);
            // The currency UI stays hidden for the whole queue and comes back only when the last
            // card is done.
            CurrencyManager.ToggleUI(false);

            Init();
        }
        else
        {
            // Remove the last card drawed from the list
            if (_drawingCardItemList.Count > 0)
            {
                _drawingCardItemList.RemoveAt(0);
            }

            // If there are cards awaiting, draw it now
            if (_drawingCardItemList.Count > 0)
            {
                // Passes the flag stored by the latest DrawCard call, so the last caller's choice
                // about opening the shop wins.
                DrawCard(_drawingCardItemList[0], _showShopOnComplete);
            }
            else
            {
                base.Toggle(doShow);

                if (_showShopOnComplete)
                {
                    CardShopManager.ToggleUI(true);
                }

                _showShopOnComplete = false;

                CurrencyManager.ToggleUI(true);

                // Cancels the pending 15-second CheckDraw so it can't fire on a closed screen.
                CancelInvoke();
            }
        }
    }

    /// <summary>
    /// Adds the card to the queue unless it is already there, and starts it only if it is at the
    /// front. For example, with A on screen, B arriving gives [A, B] and returns. When A is hidden,
    /// DrawCard(B) finds B already queued and now at index 0, so it proceeds.
    /// </summary>
    private void DrawCard(CardItem cardItem, bool showShopOnComplete)
    {
        if (cardItem == null)
        {
            return;
        }

        // Put the cardItem into the queue
        if (_drawingCardItemList.Contains(cardItem) == false)
        {
            _drawingCardItemList.Add(cardItem);
        }

        // If still drawing, ignore
        if (_drawingCardItemList.Count > 1 && _drawingCardItemList[0] != cardItem)
        {
            return;
        }

        _drawnCardItem = cardItem;

        // Counted once per card that actually starts, not when a card is only queued.
        _totalDrawCount++;

        _cardDragHintGO.SetActive(_totalDrawCount <= MAX_DRAW_COUNT_SHOW_HINT);
        // If the player hasn't pulled after 15 seconds, CheckDraw moves an idle, shown machine
        // straight to the automatic slide-out.
        Invoke("CheckDraw", 15);
        _showShopOnComplete = showShopOnComplete;

        Show();

        GameAnalyticsManager.CardDrawStart(cardItem.cardData.name);
    }

    /// <summary>
    /// Shared by the timer and the back button: it skips the drag only when the screen is shown and
    /// still Idle.
    /// </summary>
    private void CheckDraw()
    {
        if (isShown == false)
            return;
        if (_currentStatus != Status.Idle)
            return;

        _currentStatus = Status.PreReveal;
    }

    /// <summary>
    /// Collects the data of every card of each listed rank, in list order. Ranks the database lacks
    /// are skipped, a repeated rank adds its cards again, and an empty list returns an empty list.
    /// </summary>
    private static List<CardData> GetCardDataByRank(List<int> rankList)
    {
        var dataList = new List<CardData>();

        foreach (int rank in rankList)
        {
            if (CardDatabase.ContainsRank(rank) == false)
                continue;

            var cards = CardDatabase.GetDatasByRank(rank);
            if (cards != null && cards.Count > 0)
                dataList.AddRange(cards);
        }

        return dataList;
    }

    private void Init()
    {
        _cardDrawingAS = null;
        _cardDrawnAS = null;

        _currentStatus = Status.Idle;

        _deltaDragPosition = Vector3.zero;

        ToggleCardRarity(false);
        ToggleShake(false);
        ToggleCard();

        // Must come after ToggleCard so the card object is active before its tween starts.
        PrepareCardToDraw();

        // ToggleCard() above calls ToggleCardRarity(true) and sets this flag. Clearing it here
        // lets the drag threshold in DoDrawing still show the drawn card's real rarity.
        _isRarityRevealed = false;
    }

    private void PrepareCardToDraw()
    {
        _cardTF.localPosition = PRE_INIT_CARD_POS;
        // Cancelled in OnPress, so a pull that starts during the 0.3 s delay or the 1 s move
        // continues from wherever the card is.
        LeanTween.moveLocal(_cardGO, INIT_CARD_POS, 1).setEase(LeanTweenType.easeOutCubic).setDelay(0.3f);
    }

    /// <summary>
    /// Runs each frame while the card is held. The pointer's distance from the card, minus the
    /// press offset, moves the card back along its right axis and turns the cog in proportion. For
    /// example, with an offset of 0.2 and a current distance of 0.5, the card moves 0.3 and the cog
    /// turns 0.3 × 1000 = 300 degrees.
    /// </summary>
    private void DoDrawing()
    {
        // Card SE
        if (_cardDrawingAS == null)
        {
            _cardDrawingAS = SoundManager.PlaySFX("CHARGE_Complex_Wet_12_Semi_Up_2000ms_stereo");
        }

        // A pointer that hasn't moved, or a UICamera world position of exactly zero, stops the
        // particles and the shake until movement resumes.
        if (_deltaDragPosition == Input.mousePosition || UICamera.lastWorldPosition == Vector3.zero)
        {
            ToggleParticle(false);
            ToggleShake(false);

            return;
        }

        _deltaDragPosition = Input.mousePosition; 

        float distance = Vector3.Distance(UICamera.lastWorldPosition, _cardTF.position);
        // When the distance equals the offset within 0.001, the card has nothing to move, so the
        // shake and particles are left as they are.
        if (Mathf.Abs(distance - _offset) <= 0.001f)
            return;

        ToggleShake();
        // The distance is never negative, but after the offset is subtracted it can be; the card
        // then moves forward along its right axis.
        distance -= _offset;
        Vector3 deltaPos = _cardTF.right * distance;

        _cardTF.position -= deltaPos;
        _cardCogTF.Rotate(Vector3.up * _rotationSpeed * distance);

        ToggleParticle();
        
        if (_cardTF.localPosition.y <= REVEAL_RARITY_Y_POS)
        {
            // ToggleCardRarity ignores show requests once a rarity is revealed, so this fires
            // effectively once per draw; it falls back to Common if no card is set.
            ToggleCardRarity(true, _drawnCardItem != null? _drawnCardItem.cardData.rarity: Rarity.Common);
        }

        if (_cardTF.localPosition.y <= CARD_PULL_OUT_LIMIT)
        {
            _currentStatus = Status.PreReveal;
        }
    }

    /// <summary>
    /// Runs every frame until the card passes PULLED_OUT_POS.y. The slide is scaled by
    /// Time.deltaTime, while the cog turns _rotationSpeed degrees each frame. The charge sound
    /// stops, and the flyby sound starts once because _cardDrawnAS stays set.
    /// </summary>
    private void DoPreReveal()
    {
		_cardDragHintGO.SetActive(false);
        _cardCogTF.Rotate(Vector3.up * _rotationSpeed);
        _cardTF.position -= _cardTF.right * DRAWN_SPEED * Time.deltaTime;

        if (_cardDrawingAS != null)
        {
            SoundManager.StopSFXObject(_cardDrawingAS);
        }
        _cardDrawingAS = null;

        if (_cardDrawnAS == null)
        {
            _cardDrawnAS = SoundManager.PlaySFX("FLYBY_Missile", delay: _drawCardSFXDelay);
        }

        if (_cardTF.localPosition.y > PULLED_OUT_POS.y)
            return;

        SetModeToReveal();
    }

    /// <summary>
    /// Leaving PreReveal here means DoPreReveal stops running, so the coroutine is started only
    /// once per draw.
    /// </summary>
    private void SetModeToReveal()
    {
        ToggleShake(false);
        ToggleCard(false);

        StartCoroutine(DrawCardCoroutine());

        _currentStatus = Status.Revealing;
    }

    private IEnumerator DrawCardCoroutine()
    {
        // Real-time wait, so a changed Time.timeScale doesn't delay the reveal.
        yield return new WaitForSecondsRealtime(0.5f);

        if (_drawnCardItem != null)
        {
            _cardDrawnAS = null;
            SoundManager.PlaySFX("SFX_Bell", delay: _revealCardSFXDelay);

            // Shows a new CardItem built from the drawn card's data with an amount of 1, not the
            // queued item itself.
            CardUIManager.ShowCardInfo(new CardItem(_drawnCardItem.data, 1), true, false);

            GameAnalyticsManager.CardDrawComplete(_drawnCardItem.cardData.name);
        }
    }

    void ToggleParticle(bool doShow = true)
    {
        if (_backGearPS != null)
        {
            if (doShow)
            {
                _backGearPS.Play();
            }
            else
            {
                _backGearPS.Stop();
            }
        }
    }

    void ToggleShake(bool doShow = true)
    {
        // Returning early when the state already matches lets DoDrawing call this every frame
        // without restarting the tween.
        if (_positionTweener.enabled == doShow)
            return;

        _positionTweener.enabled = doShow;

        // Both turning on and turning off put the shaken transform back at its local origin.
        _positionTweener.cachedTransform.localPosition = Vector3.zero;
        if (doShow)
        {
            _positionTweener.PlayForward();
        }
    }

    private void ToggleCard(bool doShow = true)
    {
        _cardGO.SetActive(doShow);
        ToggleParticle(false);
        // Hiding the card also clears every rarity overlay; showing it turns on the Common
        // overlay.
        ToggleCardRarity(doShow);
    }

    private void ToggleCardRarity(bool doShow = true, Rarity rarity = Rarity.Common)
    {
        // After a reveal, further show requests are ignored until a hide call clears the flag.
        if (_isRarityRevealed && doShow)
            return;
        
        _commonCardGO.SetActive(false);
        _rareCardGO.SetActive(false);
        _epicCardGO.SetActive(false);
        _legendaryCardGO.SetActive(false);

        _isRarityRevealed = doShow;
        
        if (_isRarityRevealed)
        {
            // The cover fades from alpha 1 to 0 over 0.3 s; this is restarted from the beginning
            // on each reveal.
            TweenAlpha tweener = _coverGO.GetComponent<TweenAlpha>();
            if (tweener != null)
            {
                tweener.enabled = true;
                tweener.from = 1;
                tweener.to = 0;
                tweener.duration = 0.3f;
                tweener.delay = 0;
                
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }

        if (doShow == false)
            return;

        // A rarity outside these four leaves every overlay hidden.
        switch (rarity)
        {
            case Rarity.Common:
                _commonCardGO.SetActive(true);
                break;

            case Rarity.Rare:
                _rareCardGO.SetActive(true);
                break;

            case Rarity.Epic:
                _epicCardGO.SetActive(true);
                break;

            case Rarity.Legendary:
                _legendaryCardGO.SetActive(true);
                break;
        }
    }

    public void OnPress()
    {
        // Presses count only from Idle, so a press during PreReveal or Revealing does nothing.
        if (_currentStatus != Status.Idle)
            return;

        LeanTween.cancel(_cardGO);

        _currentStatus = Status.Drawing;

        _offset = Vector3.Distance(UICamera.lastWorldPosition, _cardTF.position);
    }

    public void OnRelease()
    {
        // The charge sound stops on any release. The card snaps back only if a drag was in
        // progress, so releasing during PreReveal lets the slide continue.
        if (_cardDrawingAS != null)
        {
            SoundManager.StopSFXObject(_cardDrawingAS);
        }
        _cardDrawingAS = null;

        if (_currentStatus != Status.Drawing)
            return;

        _offset = 0;
        _currentStatus = Status.Idle;
        LeanTween.cancel(_cardGO);
        // Snaps back within 0.1 s to the rest position. The card must then travel the whole way
        // again on the next press.
        LeanTween.moveLocal(_cardGO, INIT_CARD_POS, 0.1f);

        ToggleParticle(false);
        ToggleShake(false);
    }

    public override void OnBackClick()
    {
        // The back button doesn't close the screen: from Idle it starts the automatic slide-out.
        CheckDraw();
    }
}
