/*
 * Keeps a UILabel showing the current gold, rewriting it on each goldChangedEvent, and removes
 * itself when the object has no UILabel.
 */
using UnityEngine;

public class UICoinLabel : MonoBehaviour
{
	UILabel _label;

	void Awake()
	{
		if (_label == null)
		{
			_label = GetComponent<UILabel>();
		}

		if (_label == null)
		{
			Destroy(this);
		}

		BuildingGoldManager.goldChangedEvent += UpdateText;
	}

	void OnDestroy()
	{
		BuildingGoldManager.goldChangedEvent -= UpdateText;
	}

	void UpdateText()
	{
		// Counts at or above UNLIMITED_GOLDS_AMOUNT show the localized "Unlimited" term instead of
		// a number.
		var str = (BuildingGoldManager.goldCount >= BuildingGoldManager.UNLIMITED_GOLDS_AMOUNT) ? LocalizeUtils.Localize(TermCategory.Default, "Unlimited") : BuildingGoldManager.goldCount.ToString();
		_label.text = LocalizeUtils.LocalizeFormat(TermCategory.Game, "Golds: {0}", str);
	}
}
