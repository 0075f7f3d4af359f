using UnityEngine;

/// <summary>
/// The shared tutorial overlay: a background mask with an optional spotlight, a pointing hand, a
/// text and a character. Tutorial steps place and toggle its parts.
/// </summary>
public class UITutorialPanel : UIBase
{
    private static UITutorialPanel _instance;

    public Transform handTextureTF;
    public Transform textTF;

    [SerializeField] private UILabel _textLabel;
    [SerializeField] private Animation _handAnimation;
    [SerializeField] private GameObject _characterGO;
    [SerializeField] private UIWidget _backgroundMask;
    [SerializeField] private UISprite _spotlightSprite;

    public GameObject spotlightGO
    {
        get { return _spotlightSprite.gameObject; }
    }

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// The panel of the scene, or null when there is none.
    /// </summary>
    public static UITutorialPanel GetTutorialPanel()
    {
        if (null == _instance)
        {
            _instance = FindObjectOfType<UITutorialPanel>();
        }
        return _instance;
    }

    /// <summary>
    /// Hides the hand, text, character and spotlight; with resetMask also the background mask.
    /// </summary>
    public void Reset(bool resetMask)
    {
        ToggleHand(false);
        _textLabel.text = string.Empty;
        textTF.gameObject.SetActive(false);
        ToggleCharacter(false);
        ToggleSpotlight(false);
        if (resetMask)
        {
            ToggleBackgroundMask(false);
        }
    }

    /// <summary>
    /// An empty text hides the text.
    /// </summary>
    public void SetText(string text, Color color, NGUIText.Alignment alignment)
    {
        _textLabel.text = text;
        _textLabel.color = color;
        _textLabel.alignment = alignment;
        textTF.gameObject.SetActive(!string.IsNullOrEmpty(text));
    }

    public void SetTextPosition(Vector3 position)
    {
        textTF.position = position;
    }

    public void SetTextTransform(Vector3 localPosition, Vector3 localRotation)
    {
        textTF.localPosition = localPosition;
        textTF.localEulerAngles = localRotation;
    }

    public void ToggleHand(bool doShow)
    {
        handTextureTF.gameObject.SetActive(doShow);
    }

    public void SetHandPosition(Vector3 position)
    {
        handTextureTF.position = position;
    }

    public void SetHandTransform(Vector3 localPosition, Vector3 localRotation, Vector3 localScale)
    {
        handTextureTF.localPosition = localPosition;
        handTextureTF.localEulerAngles = localRotation;
        handTextureTF.localScale = localScale;
    }

    public void SetHandAnimation(string animationName)
    {
        _handAnimation.Play(animationName);
    }

    public void ToggleCharacter(bool doShow)
    {
        _characterGO.SetActive(doShow);
    }

    /// <summary>
    /// alpha is 0 to 255.
    /// </summary>
    public void ToggleBackgroundMask(bool doShow, int alpha = 168)
    {
        _backgroundMask.gameObject.SetActive(doShow);
        if (doShow)
        {
            _backgroundMask.alpha = alpha / 255f;
        }
    }

    /// <summary>
    /// A size of 0 or less keeps the spotlight's size.
    /// </summary>
    public void ToggleSpotlight(bool doShow, Vector3 localPosition = default(Vector3), int size = 0)
    {
        spotlightGO.SetActive(doShow);
        if (!doShow)
        {
            return;
        }
        spotlightGO.transform.localPosition = localPosition;
        if (size > 0)
        {
            _spotlightSprite.width = size;
            _spotlightSprite.height = size;
        }
    }

    public void SetSpotlightPosition(Vector3 position)
    {
        spotlightGO.transform.position = position;
    }
}
