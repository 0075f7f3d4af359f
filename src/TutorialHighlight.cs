/*
 * Points the tutorial overlay at one object found by path. It places the hand, the text and an
 * optional spotlight relative to that target, draws the target above the background mask, and
 * turns off chosen colliders while the step is shown. Init resolves the target and colliders
 * first, and fails the step if the target is missing or, when required, inactive. SetTutorialPanel
 * and SetBackgroundMask then apply the layout and the highlight, and DoUpdate keeps follow-enabled
 * elements tracking the target. ResetTutorialMask restores or removes the target's panel and
 * re-enables the colliders, using the panel references and saved depth left by setup.
 */
using UnityEngine;

public class TutorialHighlight : TutorialShowPanel
{
    public string targetPath;
    public bool checkTargetActive;

    public bool handFollowTarget = true;
    public bool handFollowOnUpdate;
    public bool textFollowTarget = true;
    public bool textFollowOnUpdate;

    public string[] disableColliderPaths = new string[] { };

    public bool showSpotlight;
    public int spotlightSize = 80;
    public Vector3 spotlightLocalPosition;
    public bool spotlightFollowOnUpdate;

    public bool doNotResetHighlightedObjectOnComplete;
    public bool removeHighlightedObjectPanelOnComplete;

    /// <summary>
    /// When false, Init skips resolving targetTF, so it stays null and the follow helpers fall back
    /// to zero positions.
    /// </summary>
    protected bool checkTarget = true;
    protected Transform targetTF;

    /// <summary>
    /// At most one of _addedPanel and _modifiedPanel is set by SetBackgroundMask; it tells
    /// ResetTutorialMask whether to destroy a panel it created or restore one it changed.
    /// </summary>
    private UIPanel _addedPanel;
    private UIPanel _modifiedPanel;

    private Collider[] _disableColliders = new Collider[] { };
    /// <summary>
    /// int.MinValue marks that no original depth is stored, so ResetTutorialMask only writes back a
    /// depth that was actually saved.
    /// </summary>
    private int _origPanelDepth = int.MinValue;

    public override bool Init()
    {
        if (checkTarget)
        {
            if (string.IsNullOrEmpty(targetPath))
            {
                Debug.LogErrorFormat("{0}:{1}:Init - Target object not set, targetPath={2}", name, GetType(), targetPath);
                return false;
            }

            targetTF = TransformUtils.GetTransformByPath(targetPath);
            if (targetTF == null)
            {
                Debug.LogErrorFormat("{0}:{1}:Init - Target transform not found, targetPath={2}", name, GetType(), targetPath);
                return false;
            }

            if (checkTargetActive && !targetTF.gameObject.activeInHierarchy)
            {
                Debug.LogErrorFormat("{0}:{1}:Init - Target object not active", name, GetType());
                return false;
            }
        }

        // A path that fails to resolve is logged but does not fail Init; its slot stays null and
        // is skipped whenever the colliders are toggled.
        _disableColliders = new Collider[disableColliderPaths.Length];
        for (int i = 0, length = disableColliderPaths.Length; i < length; i++)
        {
            var c = TransformUtils.GetComponentByPath<Collider>(disableColliderPaths[i]);
            if (c == null)
            {
                Debug.LogErrorFormat("{0}:{1}:Init - Disable collider not found, disableColliderPath={2}", name, GetType(), disableColliderPaths[i]);
            }
            _disableColliders[i] = c;
        }

        return base.Init();
    }

    protected override void DoUpdate()
    {
        // Per-frame tracking happens only when both the follow flag and its on-update flag are
        // set; otherwise positions are fixed once in SetTutorialPanel.
        if (showHand && handFollowTarget && handFollowOnUpdate)
        {
            RepositionHand();
        }
        if (showText && textFollowTarget && textFollowOnUpdate)
        {
            RepositionText();
        }
        if (showSpotlight && spotlightFollowOnUpdate)
        {
            RepositionSpotlight();
        }
    }

    public override void SetTutorialPanel()
    {
        base.SetTutorialPanel();
        RepositionHand();
        RepositionText();
        tutorialPanel.ToggleCharacter(false);

        // Colliders disabled here are re-enabled in ResetTutorialMask only when
        // doNotResetHighlightedObjectOnComplete is false; otherwise they stay off.
        foreach (var c in _disableColliders)
        {
            if (c != null)
            {
                c.enabled = false;
            }
        }
    }

    private void RepositionHand()
    {
        if (showHand)
        {
            var position = handLocalPosition;
            // For a UI target, the target's position in tutorialPanel's local space is the base.
            // For example, a target at (100, 50, 0) and a handLocalPosition of (10, 0, 0) give
            // (110, 50, 0). Otherwise the target's world position is converted to a UI position
            // and applied to the hand, and the hand's local position is read back and offset.
            if (handFollowTarget)
            {
                if (isTargetUI)
                {
                    position = GetFollowTargetUIOffset() + handLocalPosition;
                }
                else
                {
                    tutorialPanel.SetHandPosition(GetFollowTargetUIPosition());
                    position = tutorialPanel.handTextureTF.localPosition + handLocalPosition;
                }
            }
            tutorialPanel.SetHandTransform(position, handLocalRotation, handLocalScale);
        }
    }

    private void RepositionText()
    {
        if (showText)
        {
            var position = textLocalPosition;
            if (textFollowTarget)
            {
                // This resolves the same way as RepositionHand: an offset from the target in panel
                // space for UI targets, otherwise an offset from the converted world position.
                if (isTargetUI)
                {
                    position = GetFollowTargetUIOffset() + textLocalPosition;
                }
                else
                {
                    tutorialPanel.SetTextPosition(GetFollowTargetUIPosition());
                    position = tutorialPanel.textTF.localPosition + textLocalPosition;
                }
            }
            tutorialPanel.SetTextTransform(position, textLocalRotation);
        }
    }

    private bool isTargetUI
    {
        // A null target counts as non-UI, which sends callers to the world-to-UI branch, where
        // GetFollowTargetUIPosition returns zero.
        get { return targetTF == null ? false : targetTF.gameObject.layer == LayerMask.NameToLayer("UI"); }
    }

    private Vector3 GetFollowTargetUIOffset()
    {
        return targetTF == null ? Vector3.zero : tutorialPanel.transform.InverseTransformPoint(targetTF.position);
    }

    private Vector3 GetFollowTargetUIPosition()
    {
        return targetTF == null ? Vector3.zero : UIUtils.WorldToUIPosition(targetTF.position);
    }

    protected override void SetBackgroundMask()
    {
        if (!showBackgroundMask)
        {
            tutorialPanel.ToggleBackgroundMask(false);
            return;
        }

        base.SetBackgroundMask();

        // The spotlight is first toggled at the origin, and RepositionSpotlight then moves it when
        // showSpotlight is set.
        tutorialPanel.ToggleSpotlight(showSpotlight, new Vector3());
        RepositionSpotlight();

        if (targetTF == null)
        {
            return;
        }

        // Only UI-layer targets get a panel. An existing panel is reused with its old depth saved
        // for reset, or a new one is added on the UI sorting layer, and either way its depth is
        // set to 201.
        if (targetTF.gameObject.layer == LayerMask.NameToLayer("UI"))
        {
            var panel = targetTF.GetComponent<UIPanel>();
            if (panel == null)
            {
                panel = targetTF.gameObject.AddComponent<UIPanel>();
                panel.useSortingOrder = true;
                panel.sortingLayerName = "UI";
                _addedPanel = panel;
            }
            else
            {
                _origPanelDepth = panel.depth;
                _modifiedPanel = panel;
            }
            panel.depth = 201;

            // Toggling the object fires OnDisable and OnEnable on its components, letting them
            // re-register after the panel change.
            targetTF.gameObject.SetActive(false);
            targetTF.gameObject.SetActive(true);
        }
    }

    private void RepositionSpotlight()
    {
        if (showSpotlight)
        {
            var position = spotlightLocalPosition;
            // Unlike the hand and text, the spotlight always tracks the target when shown; there
            // is no separate follow-target flag.
            if (isTargetUI)
            {
                position = GetFollowTargetUIOffset() + spotlightLocalPosition;
            }
            else
            {
                tutorialPanel.SetSpotlightPosition(GetFollowTargetUIPosition());
                position = tutorialPanel.spotlightGO.transform.localPosition + spotlightLocalPosition;
            }
            tutorialPanel.ToggleSpotlight(true, position, spotlightSize);
        }
    }

    public override void ResetTutorialMask()
    {
        // The base doNotResetPanelOnComplete governs the mask, while
        // doNotResetHighlightedObjectOnComplete governs the target's panel and the colliders.
        if (showBackgroundMask && !doNotResetPanelOnComplete)
        {
            tutorialPanel.ToggleBackgroundMask(false);

            if (showSpotlight)
            {
                tutorialPanel.ToggleSpotlight(false);
            }
        }

        if (!doNotResetHighlightedObjectOnComplete)
        {
            if (_addedPanel != null)
            {
                // Destroy is deferred and meant for play mode, so DestroyImmediate is used outside
                // it.
                if(Application.isPlaying)
                {
                    Destroy(_addedPanel);
                }
                else
                {
                    DestroyImmediate(_addedPanel);
                }
                _addedPanel = null;
            }
            else if (_modifiedPanel != null)
            {
                // An existing panel is either removed outright or has its saved depth restored,
                // after which the sentinel is cleared.
                if (removeHighlightedObjectPanelOnComplete)
                {
                    if (Application.isPlaying)
                    {
                        Destroy(_modifiedPanel);
                    }
                    else
                    {
                        DestroyImmediate(_modifiedPanel);
                    }
                    _modifiedPanel = null;
                }
                else if (_origPanelDepth != int.MinValue)
                {
                    _modifiedPanel.depth = _origPanelDepth;
                    _modifiedPanel = null;
                    _origPanelDepth = int.MinValue;
                }
            }

            foreach (var c in _disableColliders)
            {
                if (c != null)
                {
                    c.enabled = true;
                }
            }
        }
    }
}
