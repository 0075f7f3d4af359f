/*
 * Shows a requirement's icon by assigning the gadget data's lazily loaded texture. It does nothing
 * when no texture widget is assigned.
 */
using UnityEngine;

public class UIGadgetRequirementSlot : MonoBehaviour {
    [SerializeField] private UITexture _iconTexture;

    public void Init (GadgetData data) {
        if(_iconTexture == null) {
            return;
        }
        _iconTexture.mainTexture = data.texture;
    }
}
