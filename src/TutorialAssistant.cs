using UnityEngine;
using System.Collections;
using UnityEngine.Events;

/// <summary>
/// Runs one tutorial step through a started, then completed or failed, lifecycle that subclasses
/// extend through the virtual hooks. Start checks Init and starts at once when no start trigger is
/// set; otherwise it waits for ReceiveStartTrigger. While started, Update forwards to DoUpdate
/// until completion. Completion can come from the complete trigger, a skip, the optional timeout or
/// the skipState check. It is held back until minEnabledSeconds of unscaled time have passed since
/// starting.
/// </summary>
[RequireComponent(typeof(TutorialInstance))]
public class TutorialAssistant : MonoBehaviour
{
	public State skipState;
	public TutorialTrigger startTrigger;
	public TutorialTrigger skipTrigger;
	public TutorialTrigger completeTrigger;
	public float timeoutSeconds;

	public float minEnabledSeconds = 0.5f;

	public event UnityAction completeEvent;
	public event UnityAction failEvent;
	
	protected bool isStarted;
	protected bool isCompleted;

	protected float startedTime;

	private void Start()
	{
		if (!Init())
			DoFail();
		else if (startTrigger == TutorialTrigger.None)
			DoStart();

		// Runs even after a failed Init; DoComplete then returns early because DoFail already set
		// isCompleted.
		if (skipState != State.None && StateManager.Compare(skipState))
			DoComplete();
	}

	protected virtual void Update()
	{
		if (isCompleted)
			return;

		if (isStarted)
			DoUpdate();
	}

	private void OnComplete()
	{
		if (completeEvent != null)
			completeEvent();
	}

	private void OnFail()
	{
		if (failEvent != null)
			failEvent();
	}

	public virtual bool Init()
	{
		return true;
	}

	public virtual bool DoStart()
	{
		if (isStarted)
			return false;

		isStarted = true;
		startedTime = Time.unscaledTime;

		// A zero timeout means no timeout, so the step waits for a trigger.
		if (timeoutSeconds != 0f)
			StartCoroutine(CheckTimeoutCoroutine());

		return true;
	}

	protected IEnumerator CheckTimeoutCoroutine()
	{
		// Uses real time so a zero Time.timeScale does not stall it; running out completes the
		// step rather than failing it.
		yield return new WaitForSecondsRealtime(timeoutSeconds);
		DoComplete();
	}

	protected virtual void DoUpdate()
	{
	}

	public virtual void DoSkip()
	{
		DoComplete();
	}

	public virtual void DoComplete()
	{
		if (isCompleted)
			return;

		// Example: started at 10.0 with minEnabledSeconds 0.5, a call at 10.2 waits 0.3 s and
		// retries. Repeated calls during the wait each start a coroutine, and the later ones
		// return at the isCompleted check.
		if (minEnabledSeconds > 0 && (Time.unscaledTime < startedTime + minEnabledSeconds))
		{
			StartCoroutine(WaitDoCompleteCoroutine());
			return;
		}

		isCompleted = true;
		// Stops Update and so DoUpdate, but a running coroutine can still call DoComplete, which
		// then returns early.
		enabled = false;
		OnComplete();
	}

	protected IEnumerator WaitDoCompleteCoroutine()
	{
		yield return new WaitForSecondsRealtime(startedTime + minEnabledSeconds - Time.unscaledTime);
		DoComplete();
	}

	protected virtual void DoFail()
	{
		isCompleted = true;
		enabled = false;
		OnFail();
	}

	public virtual void ReceiveStartTrigger(TutorialTrigger trigger)
	{
		if (trigger == startTrigger)
			DoStart();
	}

	public virtual void ReceiveSkipTrigger(TutorialTrigger trigger)
	{
		if (trigger == skipTrigger)
			DoSkip();
	}

	public virtual void ReceiveCompleteTrigger(TutorialTrigger trigger)
	{
		if (trigger == completeTrigger)
			DoComplete();
	}

	public virtual void Reset()
	{
	}
}
