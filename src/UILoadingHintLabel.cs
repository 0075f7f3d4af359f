/*
 * While enabled, refreshes its UILabel every 1.5 seconds with the localized
 * LoadingHintManager.hint, so a new hint appears within that interval.
 */
using UnityEngine;
using CalriRio;

[RequireComponent(typeof(UILabel))]
public class UILoadingHintLabel : MonoBehaviour
{
	private UILabel _label;

	private void Awake()
	{
		_label = GetComponent<UILabel>();
	}

	private void OnEnable()
	{
		InvokeRepeating("UpdateText", 0f, 1.5f);
	}

	private void OnDisable()
	{
		CancelInvoke();
	}
	
	private void UpdateText()
	{
		_label.text = LocalizeUtils.Localize(TermCategory.Loading, LoadingHintManager.hint);
	}
}
