/*
 * A panel offering to watch a rewarded video now or later. DoInit stores the two callbacks and
 * shows the panel. A click runs its callback once, then clears both callbacks and hides the panel.
 * _instance is set in Awake, so DoInit does nothing until a panel exists.
 */
using UnityEngine;
using UnityEngine.Events;

// This UI is used when user wants to make video watching optional
public class UIVideoAdsConfirm : UIBase 
{
	private static UIVideoAdsConfirm _instance;
	
	[SerializeField]
	private GameObject _watchNowGO;

	[SerializeField]
	private GameObject _watchLaterGO;

	[SerializeField]
	private GameObject _watchNowMaskGO;

	[SerializeField]
	private GameObject _watchLaterMaskGO;

	private UnityAction _watchNowAction;
	private UnityAction _watchLaterAction;

	private void Awake()
	{
		_instance = this;
	}

	public static void DoInit(UnityAction watchNowAction, UnityAction watchLaterAction = null)
	{
		if (_instance != null)
		_instance.Init(watchNowAction, watchLaterAction);
	}

	private void Init(UnityAction watchNowAction, UnityAction watchLaterAction = null)
	{
		_watchNowAction = watchNowAction;
		_watchLaterAction = watchLaterAction;

		// A mask covers an option that has no callback; the click handlers also ignore null
		// callbacks.
		_watchNowMaskGO.SetActive(_watchNowAction == null);
		// The later option is also masked while the ads manager's watch-later count is above zero.
		_watchLaterMaskGO.SetActive(_watchLaterAction == null || CalriRio.AdsManager.watchRewardedVideoLaterCount > 0);
		Toggle(true);
	}

	public void OnWatchNowClick()
	{
		if (_watchNowAction == null) return;
		
		_watchNowAction();
		// Clearing the callbacks prevents a second click from running the same action again.
		Reset();
	}

	public void OnWatchLaterClick()
	{
		if (_watchLaterAction == null) return;
		
		_watchLaterAction();
		Reset();
	}

	private void Reset()
	{
		_watchNowAction = null;
		_watchLaterAction = null;
		Toggle(false);
	}
}
