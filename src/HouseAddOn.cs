/*
 * Gadget component that reparents itself under the house transform, with an identity local pose,
 * whenever it is enabled or initialised. It does nothing while no house instance exists.
 */
using UnityEngine;

public class HouseAddOn : MonoBehaviour, IGadgets {
    void OnEnable() {
        Init();
    }

    public virtual void Init() {
        if(House.instanceExists) {
            this.transform.parent = House.instanceTF;
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
            this.transform.localScale = Vector3.one;
        }
    }
}
