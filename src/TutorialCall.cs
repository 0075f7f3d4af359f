/*
 * Calls TutorialManager.CallMethod with methodToCall on this GameObject when the message chosen by
 * callOnFunction arrives. Each message handler passes its own Function to TryToCallMethod, which
 * acts only when that Function matches. Start records the starting time and frame. Update also
 * polls the two timer paths, CallAfterSeconds and CallAfterFrames. After a match, the timers are
 * disarmed, so the timer paths fire at most once. Message paths such as Update or OnTriggerStay
 * fire on every matching message.
 */
using UnityEngine;

public class TutorialCall : MonoBehaviour
{
	/// <summary>
	/// Values are explicit because Unity stores enum fields by their integer value, so renumbering
	/// would remap choices already set on components.
	/// </summary>
	public enum Function
	{
		CallAfterSeconds = 0,
		CallAfterFrames = 1,
		Start = 2,
		Update = 3,
		FixedUpdate = 4,
		LateUpdate = 5,
		OnDestroy = 6,
		OnEnable = 7,
		OnDisable = 8,
		OnControllerColliderHit = 9,
		OnParticleCollision = 10,
		OnJointBreak = 11,
		OnBecameInvisible = 12,
		OnBecameVisible = 13,
		OnTriggerEnter = 14,
		OnTriggerExit = 15,
		OnTriggerStay = 16,
		OnCollisionEnter = 17,
		OnCollisionExit = 18,
		OnCollisionStay = 19,
		OnTriggerEnter2D = 20,
		OnTriggerExit2D = 21,
		OnTriggerStay2D = 22,
		OnCollisionEnter2D = 23,
		OnCollisionExit2D = 24,
		OnCollisionStay2D = 25,
		OnClick = 26,
		OnPress = 27,
		OnRelease = 28,
	}

	public enum Method
	{
		Start = 0,
		Skip = 1,
		Complete = 2,
	}

	public Function callOnFunction = Function.Start;
	/// <summary>
	/// Passed unchanged to TutorialManager.CallMethod.
	/// </summary>
	public Method methodToCall;

	/// <summary>
	/// Zero turns the frame timer off, since CallAfterFrames requires a positive count.
	/// </summary>
	public int afterFrames = 0;
	public float afterSeconds = 0f;

	private int _startFrame = 0;
	private float _startTime = 0f;


	private void TryToCallMethod(Function invokingMethod)
	{
		if (invokingMethod == callOnFunction)
		{
			TutorialManager.CallMethod(gameObject, methodToCall);
			afterFrames = 0;
			afterSeconds = 0f;
			// Infinity keeps the seconds check false from now on, and afterFrames at 0 already
			// blocks the frame check.
			_startTime = float.PositiveInfinity;
			_startFrame = int.MinValue;
		}
	}

	public void Start()
	{
		// OnEnable runs before Start, so a call made on enable happens before these starting
		// values are recorded.
		_startTime = Time.unscaledTime;
		_startFrame = Time.frameCount;
		TryToCallMethod(Function.Start);
	}

	public void Update()
	{
		// Checked before the timers, so with callOnFunction set to Update the method is called
		// every frame.
		TryToCallMethod(Function.Update);
		CallAfterSeconds();
		CallAfterFrames();
	}

	private void CallAfterFrames()
	{
		// Example: Start at frame 100 with afterFrames 3 fires in the Update of frame 103.
		if (afterFrames > 0 &&  _startFrame + afterFrames <= Time.frameCount)
		{
			TryToCallMethod(Function.CallAfterFrames);
		}
	}

	private void CallAfterSeconds()
	{
		// Example: Start at 2.0 with afterSeconds 1.5 fires at the first Update at or after 3.5.
		// With the default of 0 it fires on the first Update.
		if (_startTime + afterSeconds <= Time.unscaledTime)
		{
			TryToCallMethod(Function.CallAfterSeconds);
		}
	}

	public void OnDisable()
	{
		TryToCallMethod(Function.OnDisable);
	}

	public void OnEnable()
	{
		TryToCallMethod(Function.OnEnable);
	}

	public void OnDestroy()
	{
		TryToCallMethod(Function.OnDestroy);
	}

	public void FixedUpdate()
	{
		TryToCallMethod(Function.FixedUpdate);
	}

	public void LateUpdate()
	{
		TryToCallMethod(Function.LateUpdate);
	}

	public void OnControllerColliderHit()
	{
		TryToCallMethod(Function.OnControllerColliderHit);
	}

	public void OnParticleCollision()
	{
		TryToCallMethod(Function.OnParticleCollision);
	}

	public void OnJointBreak()
	{
		TryToCallMethod(Function.OnJointBreak);
	}

	public void OnBecameInvisible()
	{
		TryToCallMethod(Function.OnBecameInvisible);
	}

	public void OnBecameVisible()
	{
		TryToCallMethod(Function.OnBecameVisible);
	}

	public void OnTriggerEnter()
	{
		TryToCallMethod(Function.OnTriggerEnter);
	}

	public void OnTriggerExit()
	{
		TryToCallMethod(Function.OnTriggerExit);
	}

	public void OnTriggerStay()
	{
		TryToCallMethod(Function.OnTriggerStay);
	}

	public void OnCollisionEnter()
	{
		TryToCallMethod(Function.OnCollisionEnter);
	}

	public void OnCollisionExit()
	{
		TryToCallMethod(Function.OnCollisionExit);
	}

	public void OnCollisionStay()
	{
		TryToCallMethod(Function.OnCollisionStay);
	}

	public void OnTriggerEnter2D()
	{
		TryToCallMethod(Function.OnTriggerEnter2D);
	}

	public void OnTriggerExit2D()
	{
		TryToCallMethod(Function.OnTriggerExit2D);
	}

	public void OnTriggerStay2D()
	{
		TryToCallMethod(Function.OnTriggerStay2D);
	}

	public void OnCollisionEnter2D()
	{
		TryToCallMethod(Function.OnCollisionEnter2D);
	}

	public void OnCollisionExit2D()
	{
		TryToCallMethod(Function.OnCollisionExit2D);
	}

	public void OnCollisionStay2D()
	{
		TryToCallMethod(Function.OnCollisionStay2D);
	}

	/// <summary>
	/// OnClick, OnPress and OnRelease are not Unity engine messages, so they fire only when other
	/// code sends them.
	/// </summary>
	public void OnClick()
	{
		TryToCallMethod(Function.OnClick);
	}

	public void OnPress()
	{
		TryToCallMethod(Function.OnPress);
	}

	public void OnRelease()
	{
		TryToCallMethod(Function.OnRelease);
	}
}
