/*
 * Draws one card in the deck or collection grid in one of three looks: unlocked (price, placement,
 * rank stars, and a highlight when evolvable), locked (dimmed icon and lock), or empty. It also
 * provides shake, selection-scale and deck-select toggles. One static field records the deck slot
 * that is currently selected, and UnSelectDeckCard releases it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TweenRotation))]
public class UICardSlot : UIBaseSlot {
	/// <summary>
	/// Added to every child widget's depth while selected, so the enlarged card draws above its
	/// neighbours.
	/// </summary>
	const int ADDED_LAYER = 110;
	const float NORMAL_SCALE = 0.6f;
	const float SELECTED_SCALE = 0.95f;

	[SerializeField] UITexture _iconTexture;
	[SerializeField] UILabel _priceLabel;
	[SerializeField] UILabel _placementLabel;
	[SerializeField] UILabel _cardLockLabel;
	[SerializeField] GameObject _lockGO;
	[SerializeField] GameObject _cardHighlightGO;
	[SerializeField] UIGrid _starGrid;
	[SerializeField] List<GameObject> _starGOList = new List<GameObject>();

	public static UICardSlot selectedCardDeckSlot { get; private set; }

	public CalriRio.CardItem cardItem { 
		get {
			return (CalriRio.CardItem)_bItem;
		}
	}

	/// <summary>
	/// In the pre-game state a click selects the slot for the deck; in other states it opens the
	/// card info view.
	/// </summary>
	void OnClick() {
		if (StateManager.Compare(State.PreGame)) {
			CalriRio.CardUIManager.SelectSlot(this);
		} else {
			CalriRio.CardUIManager.ShowCardInfo(this.cardItem, false, true);
		}
	}

	public override void InitSlot(BaseItem item) {
		base.InitSlot(item);
		this.UpdateSlotInfo();
	}

	/// <summary>
	/// The highlight is left on only when an unlocked card can evolve, because that branch returns
	/// before the final line turns it off.
	/// </summary>
	private void UpdateSlotInfo() {
		if (this.cardItem != null) {
			_iconTexture.mainTexture = this.cardItem.cardData.iconTexture;
			if (CardManager.IsCardIdUnlocked(this.cardItem.data.id)) {
				_iconTexture.gameObject.SetActive(true);
				this.ToggleCardIconTint(false);
				_priceLabel.gameObject.SetActive(true);
				_priceLabel.text = this.cardItem.cardData.buildGoldsBase.ToString();
				_placementLabel.gameObject.SetActive(true);
				_placementLabel.text = this.cardItem.cardData.placement.ToString();
				this.ToggleLock(false);
				this.SetStars(this.cardItem.rank, this.cardItem.cardData.GetMaxRank());
				if (this.cardItem.isEvolvable) {
					_cardHighlightGO.SetActive(true);
					return;
				}
			} else {
				_iconTexture.gameObject.SetActive(true);
				this.ToggleCardIconTint(true);
				_cardLockLabel.text = LocalizeUtils.Localize(TermCategory.Card, "Locked");
				_priceLabel.gameObject.SetActive(false);
				_placementLabel.gameObject.SetActive(false);
				this.ToggleLock(true);
				this.SetStars(0);
			}
		} else {
			_iconTexture.gameObject.SetActive(false);
			_cardLockLabel.text = LocalizeUtils.Localize(TermCategory.Card, "Empty");
			_priceLabel.gameObject.SetActive(false);
			_placementLabel.gameObject.SetActive(false);
			this.ToggleLock(true);
			this.SetStars(0);
		}
		_cardHighlightGO.SetActive(false);
	}

	/// <summary>
	/// Shows stars below maxRank and paints those below rank white, the rest dark grey. For rank 2
	/// and maxRank 3, stars 0 and 1 are white, star 2 is grey and the rest are hidden. With the
	/// default maxRank of 0, every star is hidden.
	/// </summary>
	private void SetStars(int rank, int maxRank = 0) {
		for (int i = 0; i < _starGOList.Count; i++) {
			var starGO = _starGOList[i];
			if (starGO == null) {
				continue;
			}

			starGO.SetActive(i < maxRank);

			var sprite = starGO.GetComponent<UISprite>();
			if (sprite == null) {
				continue;
			}

			sprite.color = i < rank ? Color.white : new Color(0.2f, 0.2f, 0.2f);
		}
		_starGrid.repositionNow = true;
	}

	/// <summary>
	/// Tweens the z rotation from +4 to -4 degrees; stopping also resets the rotation to zero.
	/// </summary>
	public void ToggleShake(bool shake = true) {
		TweenRotation tweenRotation = GetComponent<TweenRotation>();
		if (tweenRotation == null) {
			return;
		}

		if (shake) {
			tweenRotation.enabled = true;
			tweenRotation.from = Vector3.forward * 4;
			tweenRotation.ResetToBeginning();
			tweenRotation.to = Vector3.back * 4;
			tweenRotation.PlayForward();
		} else {
			tweenRotation.enabled = false;
			transform.eulerAngles = Vector3.zero;
		}
	}

	/// <summary>
	/// Has no effect on locked cards. Selecting hides price and placement and shows the lock
	/// overlay as a selection mark. Deselecting does not clear selectedCardDeckSlot;
	/// UnSelectDeckCard does that.
	/// </summary>
	public void ToggleDeckSelect(bool isSelected) {
		if (!CardManager.IsCardIdUnlocked(this.cardItem.data.id)) {
			return;
		}
		 
		_priceLabel.gameObject.SetActive(!isSelected);
		_placementLabel.gameObject.SetActive(!isSelected);
		if (isSelected) {
			selectedCardDeckSlot = this;
			this.ToggleLock(true);
		} else {
			this.ToggleLock(false);
		}
	}

	public void ShowAvailable() {
		_lockGO.SetActive(false);
		this.ToggleCardIconTint(false);
	}

	public void ToggleLock(bool isLocked = true) {
		_lockGO.SetActive(isLocked);
	}

	public void ToggleCardIconTint(bool isLocked = true) {
		_iconTexture.color = isLocked ? new Color(60.0f / 255, 60.0f / 255, 60.0f / 255) : Color.white;
	}

	public void SetToEmpty() {
		_bItem = null;
		this.UpdateSlotInfo();
	}

	/// <summary>
	/// Scales to 0.95 when selected or 0.6 otherwise, and shifts widget depths by 110. When
	/// unselecting, it stops at the first widget whose depth would go below zero, and widgets after
	/// it keep their depth.
	/// </summary>
	public void ToggleSelected(bool selected = true) {
		this.transform.localScale = Vector3.one * (selected ? SELECTED_SCALE : NORMAL_SCALE);
		UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets) {
			int newDepth = widget.depth + (selected ? ADDED_LAYER : -ADDED_LAYER);
			if (newDepth < 0 && !selected) {
				return;
			}
			widget.depth = newDepth;
		}
	}

	public static void UnSelectDeckCard() {
		if (selectedCardDeckSlot == null) {
			return;
		}

		selectedCardDeckSlot.ToggleDeckSelect(false);
		selectedCardDeckSlot = null;
	}
}
