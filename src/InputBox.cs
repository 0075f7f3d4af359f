using UnityEngine;
using UnityEngine.Events;

// InputBox is a class holding all the configurations of Input box.
// There are two delegate function, please assign function to each of them for handling specific events.

public class InputBox
{
    /// <summary>
    /// Static events link requests to the input box UI. A request with no listener does nothing.
    /// </summary>
    public static event UnityAction<InputBox> shownEvent;
    public static event UnityAction forceHidEvent;
    public static event UnityAction<string> inputTextSetEvent;
    public static event UnityAction<bool> confirmButtonToggledEvent;

    // Force hide currently active inputBox
    public static void ForceHide()
    {
        // Hides whichever input box is currently shown, if any listener exists.
        if(forceHidEvent != null)
            forceHidEvent();
    }

    public static void SetInputText( string inputText)
    {
        // Replaces the text of the shown input box.
        if (inputTextSetEvent != null)
            inputTextSetEvent(inputText);
    }

    public static void ToggleConfirmButton(bool doShow=true)
    {
        // Shows or hides the confirm button of the shown box.
        if (confirmButtonToggledEvent != null)
            confirmButtonToggledEvent(doShow);
    }

    /// <summary>
    /// The callbacks and settings should be assigned before Show, since listeners receive this
    /// object.
    /// </summary>
    public void Show()
    {
        if (shownEvent != null)
            shownEvent.Invoke(this);
    }

    /// <summary>
    /// Title of the tipbox window
    /// </summary>
    /// <value>The title.</value>
    public string title { get; set; }

    /// <summary>
    /// Content of the tipbox window
    /// </summary>
    /// <value>The content.</value>
    public string content { get; set; }

    public string inputText { get; set; }

    public bool isInputSameAsLabel {get;set;}

    /// <summary>
    /// Raised when text changed.
    /// This event is called when value of the input box is changed.
    /// </summary>
    /// <value>The text changed action.</value>
    public UnityAction<string> textChangedAction { get; set; }

    /// <summary>
    /// Raised when click to confirm.
    /// This event is called when one of the button is clicked.
    /// </summary>
    /// <value>The confirm clicked action.</value>
    public UnityAction<string> confirmClickedAction { get; set; }

    /// <summary>
    /// Raised when inputbox hidden.
    /// This event is called when the inbox is hidden.
    /// </summary>
    /// <value>The hidden action.</value>
    public UnityAction hiddenAction { get; set; }

    /// <summary>
    /// Same as hide animation can disable
    /// </summary>
    /// <value><c>true</c> if allow hide; otherwise, <c>false</c>.</value>
    public bool allowHide { get; set; }

    /// <summary>
    /// Max characters allowed in this InputBox.
    /// 
    /// Pass 0 to disable this limit
    /// </summary>
    /// <value>The allowed characters.</value>
    public int allowedCharacters { get; set; }

    /// <summary>
    /// Set the keyboard type.
    /// </summary>
    public UIInput.KeyboardType keyboardType { get; set; }


    public override string ToString()
    {
        // Title, content and inputText are not included.
        return string.Format("[InputBox: textChangedAction={0}, confirmClickedAction={1}, hiddenAction={2}, allowHide={3}, allowedCharacters={4}, keyboardType={5}]", textChangedAction , confirmClickedAction , hiddenAction , allowHide , allowedCharacters , keyboardType );
    }
}
