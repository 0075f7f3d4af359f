using UnityEngine;
using CalriRio;

/// <summary>
/// Single input dialog driven by the static InputBox events; whichever instance ran Awake last
/// becomes _instance.
/// </summary>
public class UIInputBox : UIBase
{
	private static UIInputBox _instance;

	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private UILabel _contentLabel;
	[SerializeField]
	private UILabel _textLabel;
	[SerializeField]
	private UIInput _textInput;
	[SerializeField]
	private GameObject _confirmButtonGO;

	// variables that are set internally during preparation for UI representation
	private InputBox _inputBox;

	public static bool isInstanceShown
	{
		get { return _instance.isShown; }
	}

	private void Awake()
	{
		_instance = this;

		InputBox.shownEvent += Show;
		InputBox.forceHidEvent += ForceHide;
		InputBox.inputTextSetEvent += SetInputText;
		InputBox.confirmButtonToggledEvent += ToggleConfirmButton;
	}

	private void OnDestroy()
	{
		InputBox.shownEvent -= Show;
		InputBox.forceHidEvent -= ForceHide;
		InputBox.inputTextSetEvent -= SetInputText;
		InputBox.confirmButtonToggledEvent -= ToggleConfirmButton;
	}

	/// <summary>
	/// Showing always goes through, but hiding only happens while _inputBox.allowHide is true;
	/// otherwise Hide() is ignored and hiddenAction does not run.
	/// </summary>
	protected override void Toggle(bool doShow = true)
	{
		if (doShow)
		{
			base.Toggle(doShow);

			// shown
			// apply visual settings
			_textInput.keyboardType = _inputBox.keyboardType;

			// Empty title, content or inputText leaves whatever the label showed last time.
			if (!string.IsNullOrEmpty(_inputBox.title))
			{
				_titleLabel.text = _inputBox.title;
			}

			if (!string.IsNullOrEmpty(_inputBox.content))
			{
				_contentLabel.text = _inputBox.content;
			}

			if (!string.IsNullOrEmpty(_inputBox.inputText))
			{
				_textLabel.text = _inputBox.inputText;
			}

			// if we want to use the label's text as the initial value, or an empty string otherwise
			_textInput.value = _inputBox.isInputSameAsLabel ? _inputBox.inputText : string.Empty;

			// grey out the confirm button
			ToggleConfirmButton(false);
		}
		else
		{
			// hid
			// ephemeral UI, do some cleanup
			if (_inputBox.allowHide)
			{
				base.Toggle(doShow);

				if (_inputBox.hiddenAction != null)
				{
					_inputBox.hiddenAction();
				}
			}
		}
	}

	private void Show(InputBox inputBox)
	{
		_inputBox = inputBox;
		Show();
	}

	/// <summary>
	/// Sets allowHide on this InputBox so the Toggle(false) check passes even for a dialog that
	/// normally cannot be hidden.
	/// </summary>
	private void ForceHide()
	{
		_inputBox.allowHide = true;
		Hide();
	}

	/// <summary>
	/// Shows new input text on the label that Show fills from inputText.
	/// </summary>
	private void SetInputText(string inputText)
	{
		_textLabel.text = inputText;
	}

	private void ToggleConfirmButton(bool doShow = true)
	{
		_confirmButtonGO.GetComponent<UISprite>().color = doShow ? Color.white : Color.grey;
	}

	/// <summary>
	/// A value containing a newline only has its newlines removed on this click; the confirm callback
	/// runs on a later click.
	/// </summary>
	public void OnConfirmClick()
	{
		// trim for illegal characters
		if (_textInput.value.Contains("\n"))
		{
			_textInput.value = _textInput.value.Replace("\n", string.Empty);
		}
		else
		{
			if (_inputBox.confirmClickedAction != null)
			{
				_inputBox.confirmClickedAction(_textInput.value);
			}

			if (_inputBox.allowHide)
			{
				Hide();
			}
		}
	}

	/// <summary>
	/// Tabs are trimmed at the ends only, then the value is capped: with allowedCharacters 10, a
	/// 14-character value keeps its first 10. textChangedAction gets the adjusted value, and is
	/// also called when the value is empty.
	/// </summary>
	public void OnInputChange()
	{
		if (_textInput.value.Length > 0)
		{
			// trim for illegal characters
			if (_textInput.value.Contains("\t"))
			{
				_textInput.value = _textInput.value.Trim('\t');
			}

			// trim for illegal length
			string newString = _textInput.value;
			if (_inputBox.allowedCharacters > 0 && newString.Length > _inputBox.allowedCharacters)
			{
				newString = newString.Remove(_inputBox.allowedCharacters);
			}
			_textInput.value = newString;
		}

		if (_inputBox.textChangedAction != null)
		{
			_inputBox.textChangedAction(_textInput.value);
		}
	}
}
