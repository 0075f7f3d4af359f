/*
 * Component that holds a serialized gadget type and an empty, overridable Init hook for the gadget
 * interface.
 */
using UnityEngine;

public class Gadget : MonoBehaviour, IGadgets {
    [SerializeField] private GadgetType _gadgetType;

    public virtual void Init() { }
}
