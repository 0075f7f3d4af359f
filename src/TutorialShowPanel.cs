using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial step that shows the shared panel with hand, text and background mask.
/// </summary>
public class TutorialShowPanel : TutorialAssistant
{
    public UITutorialPanel  tutorialPanel;
    public bool             showHand = true;
    public Vector3          handLocalPosition;
    public Vector3          handLocalRotation;
    public Vector3          handLocalScale = Vector3.one;
    public Vector3          textLocalPosition;
    public Vector3          textLocalRotation;
    public string           text;
    public Color            textColor = Color.black;
    public NGUIText.Alignment alignment;
    public bool             showBackgroundMask = true;
    public int              alpha = 168;    // 0.66 * 256 
    public float            autoHidePanelWaitSeconds = 0f;
    public bool             doNotResetPanelOnComplete = false;

    // Check whether the panel has a text.
    protected bool showText
    {
        get
        {
            return !string.IsNullOrEmpty(text);
        }
    }

    public override bool Init()
    {
        // Init fails and logs when no panel instance can be obtained.
        tutorialPanel = UITutorialPanel.GetTutorialPanel();
        if (tutorialPanel == null)
        {
            Debug.LogError(string.Format("{0}:{1}:Init - Can't get TutorialPanel instance", this.name, this.GetType()));
            return false;
        }

        // HACK: Somehow the screen will keep semitransparent if not disable it right when tutorial begins.
        tutorialPanel.Reset(!showBackgroundMask);
        return true;
    }

    // Show the panel and set panel infomations (position, image, color, hand animation, etc.)
    public override bool DoStart()
    {
        if (!base.DoStart())
            return false;
        SetTutorialPanel();
        if (completeTrigger == CompleteTrigger.AUTO)
        {
            // Only an exact 0 completes at once. Any other value completes after a real-time wait.
            if (autoHidePanelWaitSeconds == 0.0f)
                DoComplete();
            else
                StartCoroutine(WaitAndHidePanelCoroutine());
        }
        return true;
    }

    /// <summary>
    /// Sets the tutorial panel.
    /// </summary>
    public virtual void SetTutorialPanel()
    {
        tutorialPanel.Show();
        tutorialPanel.ToggleHand(showHand);
        if (showHand)
            tutorialPanel.SetHandTransform(handLocalPosition, handLocalRotation, handLocalScale);
        // The text transform is set only for non-empty text, but SetText still runs, so an empty
        // text also reaches the panel.
        if (showText)
            tutorialPanel.SetTextTransform(textLocalPosition, textLocalRotation);

        tutorialPanel.SetText(text, textColor, alignment);

        SetBackgroundMask();
    }
    

    /// <summary>
    /// Sets the background mask.
    /// </summary>
    protected virtual void SetBackgroundMask()
    {
        tutorialPanel.ToggleBackgroundMask(showBackgroundMask, alpha);
    }
    
    /// <summary>
    /// Resets the tutorial mask(Virtual Data) when the panel completed or destroy.
    /// </summary>
    public virtual void ResetTutorialMask()
    {
        // Do nothing.
    }

    /// <summary>
    /// Reset the panel.
    /// </summary>
    public override void Reset()
    {
        if (tutorialPanel == null)
            return;

        // The mask reset runs even when doNotResetPanelOnComplete keeps the panel shown.
        ResetTutorialMask();

        // With the flag set, the panel stays visible and unreset for the next step.
        if (!doNotResetPanelOnComplete)
        {
            tutorialPanel.Reset(true);
            tutorialPanel.Hide();
        }
    }

    public void DestroyTutorialPanel()
    {
        // This destroys the shared panel immediately. Afterwards tutorialPanel compares equal to
        // null in Unity, so Reset returns early.
        DestroyImmediate(tutorialPanel.gameObject);
    }


    private System.Collections.IEnumerator WaitAndHidePanelCoroutine()
    {
        // Real-time wait, so a timeScale of 0 does not hold it back.
        yield return new WaitForSecondsRealtime(autoHidePanelWaitSeconds);
        if (!doNotResetPanelOnComplete)
            tutorialPanel.Hide();
        if (completeTrigger == CompleteTrigger.AUTO)
            DoComplete();
    }
}
