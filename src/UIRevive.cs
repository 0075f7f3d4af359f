/*
 * Runs the revive prompt that ReviveManager toggles. Showing it pauses the game, shows the gem
 * button with its cost, and starts a ten-second real-time countdown that ends by refusing the
 * revive and ending the game. Gem and subscribe actions stop the countdown and pass
 * EnableCountdown as a callback, which resumes the count from its current value. Hiding the prompt
 * resumes the game, closes subscription info and stops the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRevive : UIBase
{
	#region VARIABLES
	private const int SECONDS_REVIVE_COUNTDOWN = 10;
	[SerializeField]
	private GameObject _gemReviveButtonGO;
	[SerializeField]
	private GameObject _freeReviveButtonGO;
	[SerializeField]
	private GameObject _subscribeButtonGO;
	[SerializeField]
	private UIGrid _buttonGrid;
	[SerializeField]
	private UICostLabel _reviveCostLabel;
	[SerializeField]
	private UILabel _countdownLabel;

	private IEnumerator _countdownIEnumerator;
	private int _countdown;
	#endregion

	private void OnEnable()
	{
		ReviveManager.askReviveToggledEvent += Toggle;
	}

	private void OnDisable()
	{
		ReviveManager.askReviveToggledEvent -= Toggle;
	}

	protected override void Toggle(bool doShow)
	{
		base.Toggle(doShow);
		if (doShow)
		{
			var isSubscribed = SubscriptionManager.isSubscribed;
			_gemReviveButtonGO.SetActive(true);
			_freeReviveButtonGO.SetActive(false);
			_subscribeButtonGO.SetActive(false);
			// Button visibility just changed, so the grid is asked to lay out again.
			_buttonGrid.repositionNow = true;
			_reviveCostLabel.Set(ReviveManager.reviveGemCost);
			GameSpeedManager.Pause();
			// The count is reset only when the prompt is shown; EnableCountdown continues from
			// wherever it stopped.
			_countdown = SECONDS_REVIVE_COUNTDOWN;
			ToggleCountdown(true);
		}
		else
		{
			GameSpeedManager.Resume();
			ToggleSubscribe(false);
			SetCountdownLabel(SECONDS_REVIVE_COUNTDOWN);
			ToggleCountdown(false);
		}
	}

	private void SetCountdownLabel(int count)
	{
		if(_countdownLabel != null)
		{
			_countdownLabel.text = count.ToString();
		}
	}

	private void ToggleSubscribe(bool doShow = true)
	{
		SubscriptionManager.ToggleSubscriptionInfoUI(doShow, ReviveManager.ReviveWithSubscription, EnableCountdown);
	}

	private void EnableCountdown()
	{
		ToggleCountdown(true);
	}

	private void ToggleCountdown(bool doCountdown)
	{
		// Stopping the previous coroutine first keeps two countdowns from running at once and
		// decrementing twice per second.
		if (_countdownIEnumerator != null)
		{
			StopCoroutine(_countdownIEnumerator);
		}

		if (doCountdown)
		{
			_countdownIEnumerator = CountdownCoroutine();
			StartCoroutine(_countdownIEnumerator);
		}
	}

	private IEnumerator CountdownCoroutine()
	{
		// The loop includes zero, so starting from 10 the label shows 10 down to 0 and the revive
		// is cancelled after about eleven seconds.
		while(_countdown >= 0)
		{
			SetCountdownLabel(_countdown);
			// This realtime wait is not scaled by Time.timeScale, so the countdown keeps running
			// while the game is paused.
			yield return new WaitForSecondsRealtime(1f);
			_countdown--;
		}

		CancelRevive();
	}

	private void CancelRevive()
	{
		ReviveManager.ToggleAskRevive(false);
		GameManager.EndGame();
	}

	public void OnGemReviveClick()
	{
		ToggleCountdown(false);
		ReviveManager.ReviveWithGems(EnableCountdown);
	}

	public void OnFreeReviveClick()
	{
		if (SubscriptionManager.isSubscribed)
		{
			ReviveManager.ReviveWithSubscription();
		}
	}

	public void OnSubscribeClick()
	{
		ToggleCountdown(false);
		ToggleSubscribe(true);
	}

	public override void OnBackClick()
	{
		CancelRevive();
	}
}
