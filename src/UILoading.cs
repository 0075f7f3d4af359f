/*
 * View that listens to Loading.uiToggledEvent and shows or hides itself through UIBase. It shows
 * optional content text with cycling trailing dots, and a cancel button only when a cancel
 * callback was passed. With _isCrossScene set, the first instance persists across scene loads.
 */
using UnityEngine;
using CalriRio;

public class UILoading : UIBase
{
	private static UILoading _instance;

	[SerializeField]
	private UILabel _contentLabel;
	[SerializeField]
	private GameObject _cancelButtonGO;

	// variables that are set internally during preparation for UI representation
	private UnityEngine.Events.UnityAction _cancelAction;

	[SerializeField]
	private bool _isCrossScene = true;

	private void Awake()
	{
		// cross scene instance
		if (_isCrossScene)
		{
			if (_instance != null)
			{
				// This removes only this component, not its GameObject; the return keeps the
				// duplicate from subscribing to Loading.
				Destroy(this);
				return;
			}

			DontDestroyOnLoad(gameObject);
		}

		// instance
		_instance = this;

		// assign listeners
		Loading.uiToggledEvent += Toggle;
	}

	private void OnDisable()
	{
		// Stops the dot animation while disabled.
		CancelInvoke();
	}

	private void OnDestroy()
	{
		Loading.uiToggledEvent -= Toggle;
	}

	private void Toggle(bool doShow, string content, UnityEngine.Events.UnityAction onCancel)
	{
		base.Toggle(doShow);

		// shown
		if (doShow)
		{
			if (string.IsNullOrEmpty(content))
			{
				_contentLabel.enabled = false;
			}
			else
			{
				_contentLabel.enabled = true;
				_contentLabel.text = content;
				// Starts the dot cycle at once and advances it every 0.5 s.
				InvokeRepeating("UpdateText", 0f, 0.5f);
			}

			// hide cancel button if not needed, but reset state first
			_cancelAction = onCancel;
			_cancelButtonGO.SetActive(_cancelAction != null);
		}
		// hide
		else
		{
			CancelInvoke();
		}
	}

	private void UpdateText()
	{
		string oldText = _contentLabel.text;
		string textWithoutDots = oldText.Trim('.');
		// Trim removes dots at both ends, so n counts them: "Loading..." gives n=3, which resets
		// to "Loading.", and "Loading." becomes "Loading..".
		int n = oldText.Length - textWithoutDots.Length;
		if (n >= 3)
		{
			n = 0;
		}
		_contentLabel.text = textWithoutDots + new string('.', n + 1);
	}

	public void OnCancelClick()
	{
		if (_cancelAction != null)
		{
			_cancelAction();
		}
		// The cancel callback runs before the indicator is hidden.
		Hide();
	}
}
