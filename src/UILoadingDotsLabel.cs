/*
 * While enabled, rewrites its UILabel every half second as the localized "Loading" followed by
 * one, two or three dots, cycling back to one.
 */
using UnityEngine;
using CalriRio;

[RequireComponent(typeof(UILabel))]
public class UILoadingDotsLabel : MonoBehaviour
{
	private UILabel _label;
	private int _dotCount = 1;

	private void Awake()
	{
		_label = GetComponent<UILabel>();
	}

	private void OnEnable()
	{
		InvokeRepeating("UpdateText", 0f, 0.5f);
	}

	private void OnDisable()
	{
		CancelInvoke();
	}
	
	private void UpdateText()
	{
		_label.text = LocalizeUtils.Localize("Loading") + new string('.', _dotCount);
		_dotCount++;
		if (_dotCount > 3)
		{
			_dotCount = 1;
		}
	}
}
