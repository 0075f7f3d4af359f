/*
 * Rotates a line sprite to point from a start position toward an end position for one gadget link.
 * It dims and thins the line while the gadget is not owned.
 */
using UnityEngine;

public class UIGadgetConnector : MonoBehaviour {
    [SerializeField] private UISprite _lineSprite;
    [SerializeField] private Vector3 _lineOffset = new Vector3(20f, 0f, 0f);
    public GadgetType gadgetType;
	
    public void Init(GadgetType gadgetType, Vector3 startPos, Vector3 endPos) {
        this.gadgetType = gadgetType;
        var dir         = (endPos - startPos).normalized;
        // The direction angle in degrees, minus 90, so the sprite's up axis follows the line. A
        // direction of (0,1) gives z 0, and (1,0) gives z -90.
        var angle       = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        var tf = transform;
        var euler       = tf.localEulerAngles;
        euler.z         = angle - 90f;
        // Only exactly horizontal lines, where z is ±90, keep their position; every other line is
        // shifted by the offset.
        if (Mathf.Abs(euler.z) != 90f) {
            var tempTF     = _lineSprite.transform;
            var tempPos    = tempTF.localPosition;
            tempPos       -= _lineOffset;
            tempTF.localPosition = tempPos;
        }
        tf.localEulerAngles = euler;
        DrawLine();
    }

    public void ToggleIsOwned(bool isOwned) {
        if(isOwned) {
            _lineSprite.alpha = 1f;
            // Owned links are opaque and twice as thick as unowned ones: 0.7 against 0.35.
            _lineSprite.transform.localScale = new Vector3(0.7f, 2f, 0);
            return;
        }
        _lineSprite.alpha = 0.2f;
        _lineSprite.transform.localScale = new Vector3(0.35f, 2f, 0);
    }

    [ContextMenu("DrawLine")]
    void DrawLine() {
        // The length is fixed at 100. The method can also be run from the editor's context menu.
        _lineSprite.height = 100;
    }
}
