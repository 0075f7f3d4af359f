/*
 * A single consumable button that shows the count or infinity, passes clicks to ConsumableManager
 * with its cooldown flag, and runs a radial cooldown mask after each use of its own item. On
 * unlimited maps the cooldown is halved.
 */
using UnityEngine;
using System.Collections;
using CalriRio;

public class UIConsumableSlot : UIBaseSlot {
	const int ICON_WIDTH = 73;

	[SerializeField] UITexture _iconTexture;
	[SerializeField] UILabel _amountLabel;
	[SerializeField] UISprite _fillSprite;

	bool _onCooldown = false;
	/// <summary>
	/// Read on every coroutine step, so a change of map mode during a cooldown changes its
	/// remaining length.
	/// </summary>
	float _cooldown {
		get { return ConsumableManager.isUnlimitedConsumableMap ? _maxCooldown / 2.0f : _maxCooldown; }
	}
	float _maxCooldown = 0f;
	IEnumerator _cooldownCoroutine;

	void OnEnable() {
		ConsumableManager.consumableUsedEvent += Consume;
		ConsumableManager.consumableAmountChangedEvent += UpdateAmount;
	}

	void OnDisable() {
		ConsumableManager.consumableUsedEvent -= Consume;
		ConsumableManager.consumableAmountChangedEvent -= UpdateAmount;
	}

	/// <summary>
	/// Resets cooldown state and the mask so a reused slot does not inherit the previous item's
	/// timer.
	/// </summary>
	public override void InitSlot(BaseItem item) {
		base.InitSlot(item);
		_onCooldown = false;
		_amountLabel.gameObject.SetActive(false);

		var consumableItem = (ConsumableItem)_bItem;
		if (consumableItem != null) {
			var consumableData = consumableItem.consumableData;

			this.UpdateAmount(consumableItem);

			_maxCooldown = consumableData.cooldown;

			this.name = consumableData.consumableType.ToString();
			SetIcon();
		}

		if (_cooldownCoroutine != null) {
			StopCoroutine(_cooldownCoroutine);
		}
		ToggleLockMask(false);
	}

	/// <summary>
	/// Ticks once per second and sets the fill after each tick. A cooldown of 4 runs t=0..3, waits
	/// 4 seconds, shows fills of 1, 0.75, 0.5 and 0.25, then hides the mask. A cooldown of 2.5
	/// takes 3 ticks.
	/// </summary>
	IEnumerator CooldownCoroutine() {
		for (int t = 0; t < _cooldown; t++) {
			yield return new WaitForSeconds(1.0f);
			_fillSprite.fillAmount = (1.0f - (t / _cooldown));
		}
		_onCooldown = false;
		ToggleLockMask(false);
	}

	/// <summary>
	/// Ignores use events for other slots' items. When the item has run out on a limited map, the
	/// mask stays shown with no timer; an inactive slot also skips the timer, since Unity cannot
	/// start coroutines on it.
	/// </summary>
	void Consume(BaseItem item) {
		if (_bItem != item) {
			return;
		}

		ToggleLockMask();

		if (!gameObject.activeInHierarchy) {
			return;
		}

		if (item.amount > 0 || ConsumableManager.isUnlimitedConsumableMap) {
			_onCooldown = true;
			if (_cooldownCoroutine != null) {
				StopCoroutine(_cooldownCoroutine);
			}
			_cooldownCoroutine = CooldownCoroutine();
			StartCoroutine(_cooldownCoroutine);
		}
		UpdateAmount(item);
	}

	/// <summary>
	/// Limited maps show "xN" when N is at least 1 and hide the label at 0; unlimited maps always
	/// show infinity.
	/// </summary>
	private void UpdateAmount(BaseItem item) {
		if (_bItem != item) {
			return;
		}

		int amount = item.amount;
		bool isUnlimitedConsumableMap = ConsumableManager.isUnlimitedConsumableMap;
		if (amount >= 1 && !isUnlimitedConsumableMap) {
			_amountLabel.gameObject.SetActive(true);
			_amountLabel.text = string.Format("x{0}", amount);
		} else if (isUnlimitedConsumableMap) {
			_amountLabel.gameObject.SetActive(true);
			_amountLabel.text = "∞";
		} else {
			_amountLabel.gameObject.SetActive(false);
		}
	}

	private void SetIcon() {
		var consumableItem = (ConsumableItem)_bItem;
		if (consumableItem == null) {
			return;
		}

		_iconTexture.gameObject.SetActive(true);
		_iconTexture.enabled = true;
		_iconTexture.mainTexture = consumableItem.consumableData.texture;
		_iconTexture.width = ICON_WIDTH;
	}

	private void ToggleLockMask(bool show = true) {
		_fillSprite.fillAmount = 0f;
		_fillSprite.gameObject.SetActive(show);
	}

	public void OnClick() {
		ConsumableManager.UseConsumable((ConsumableItem)_bItem, _onCooldown);
	}
}
