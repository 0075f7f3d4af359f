/*
 * One stat row of the upgrade popup. Init sets the icon, the type label and the from/to values for
 * the number lerper, and fills the added-value label but hides it. Toggle(true) shows the row and
 * plays the lerper. The added label appears only when the lerper calls back on completion.
 */
using UnityEngine;

public class UIUpgradeStatPopup : MonoBehaviour 
{
	[SerializeField]
	private UISprite _iconSprite;

	[SerializeField]
	private LabelIntegerLerper _lerper; 

	[SerializeField]
	private UILabel _upgradeTypeLabel;

	[SerializeField]
	private UILabel _addedStatLabel;

	/// <summary>
	/// Filled on first Toggle and reused after that.
	/// </summary>
	private GameObject _myGO;
	public void Init(UpgradeManager.UpgradeType upgradeType, int from, int to, int added)
	{
		ToggleAddedStatLabel(false);
		SetIcon(upgradeType);
		// Shows the enum name as written, without localisation.
		_upgradeTypeLabel.text = upgradeType.ToString();
		_lerper.Init(from, to);
		// For example, an added value of 5 reads "+5".
		_addedStatLabel.text = string.Format("+{0}", added);
	}

	public void Init(UpgradeManager.UpgradeType upgradeType, float from, float to, float added)
	{
		ToggleAddedStatLabel(false);
		if (upgradeType == UpgradeManager.UpgradeType.IncrementalCost)
		_addedStatLabel.text = string.Format("-{0}%", added * 100f);
		else _addedStatLabel.text = string.Format("+{0}%", added * 100f);

		SetIcon(upgradeType);
		_upgradeTypeLabel.text = upgradeType.ToString();
		_lerper.Init(from, to);
	}

	private void SetIcon(UpgradeManager.UpgradeType upgradeType)
	{
		string spriteName = string.Empty;
		// Types not listed leave the name empty, which hides the icon. Damage uses a 39-pixel
		// icon; the others use 48.
		switch (upgradeType)
		{
			case UpgradeManager.UpgradeType.Damage:
				spriteName = "attack";
				_iconSprite.width = 39;
				_iconSprite.height = 39;
				break;
			case UpgradeManager.UpgradeType.HP:
				spriteName = "heart";
				_iconSprite.width = 48;
				_iconSprite.height = 48;
				break;
			case UpgradeManager.UpgradeType.IncrementalCost:
				spriteName = "coin";
				_iconSprite.width = 48;
				_iconSprite.height = 48;
				break;
		}

		if (!string.IsNullOrEmpty(spriteName))
		{
			_iconSprite.gameObject.SetActive(true);
			_iconSprite.spriteName = spriteName;
		}
		else
		{
			_iconSprite.gameObject.SetActive(false);
		}
	}

	public void Toggle(bool shown = true)
	{
		if (_myGO == null)
			_myGO = gameObject;
		
		_myGO.SetActive(shown);
		if (shown)
		{
			// The added-stat label is shown only after the count animation finishes.
			_lerper.Play(ShowAddedStatLabel);
			
		}

	}

	private void ShowAddedStatLabel()
	{
		ToggleAddedStatLabel();
	}
	
	private void ToggleAddedStatLabel(bool shown = true)
	{
		_addedStatLabel.gameObject.SetActive(shown);
	}
}
