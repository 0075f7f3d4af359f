/*
 * Tracks whether the player is subscribed, using an expiring date kept in PlayerPrefs, and raises
 * events when that flag or the info UI should change. Awake derives the flag from the saved date.
 * Purchase keeps the caller's callbacks and passes the serialized product id to BillingManager. On
 * success, the expiring date is pushed out a month and saved before the flag is set and the
 * caller's action runs.
 */
using UnityEngine;
using UnityEngine.Events;
using CalriRio;

public class SubscriptionManager : Singleton<SubscriptionManager>
{
	/// <summary>
	/// Carries the show flag and both callbacks to listeners; showing the UI is left entirely to
	/// them.
	/// </summary>
	public static event UnityAction<bool, UnityAction, UnityAction> subscribeInfoToggledEvent;
	public static event UnityAction<bool> subscribeStateUpdatedEvent;
	public static bool isSubscribed { get; private set; }

	[SerializeField]
	private string _subscriptionProductId = null;

	private const string PREF_EXPIRING_DATE_TIME = "SubscriptionExpiringDateTime";

	/// <summary>
	/// Only one set of callbacks is held, so a second Purchase before the first finishes replaces
	/// the earlier caller's actions.
	/// </summary>
	private static UnityAction _subscribeSucceedAction;
	private static UnityAction _subscribeFailedAction;

	private static ShopData _shopData;

	public static void ToggleSubscriptionInfoUI(bool doShow, UnityAction onSubscribed = null, UnityAction onCancel = null)
	{
		if (subscribeInfoToggledEvent != null)
			subscribeInfoToggledEvent(doShow, onSubscribed, onCancel);
	}
	
	/// <summary>
	/// Subscribed while the saved expiring date is still ahead.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Runs SetSubscribed, so listeners already registered also receive the starting state
		// here.
		SetSubscribed(!DateTimeUtils.IsPast(DateTimeUtils.GetPastPlayerPrefs(PREF_EXPIRING_DATE_TIME)));
	}

	public static void Purchase(UnityAction onSuccess = null, UnityAction onFailed = null)
	{
		_subscribeSucceedAction = onSuccess;
		_subscribeFailedAction = onFailed;
		BillingManager.Purchase(s_Instance._subscriptionProductId, OnPurchaseSucceed, OnPurchaseFailed);
	}

	/// <summary>
	/// A paid subscription runs one month from now.
	/// </summary>
	private static void OnPurchaseSucceed()
	{
		DateTimeUtils.SetPlayerPrefs(PREF_EXPIRING_DATE_TIME, DateTimeUtils.Now().AddMonths(1));
		// Saved at once so the new date persists even if the app exits before PlayerPrefs are
		// otherwise written.
		PlayerPrefs.Save();
		SetSubscribed(true);
		if (_subscribeSucceedAction != null)
			_subscribeSucceedAction();
	}

	private static void OnPurchaseFailed()
	{
		if (_subscribeFailedAction != null)
			_subscribeFailedAction();
	}

	/// <summary>
	/// Raises subscribeStateUpdatedEvent on every call, even when the flag does not change.
	/// </summary>
	private static void SetSubscribed(bool subscribed)
	{
		isSubscribed = subscribed;
		if (subscribeStateUpdatedEvent != null)
			subscribeStateUpdatedEvent(subscribed);
	}
}
