/*
 * Moves this object under the House and resets its local position, rotation and scale every time
 * it is enabled.
 */
using UnityEngine;
using CalriRio;

public class Fence : MonoBehaviour, IGadgets {
    public void Init() {
        // Without a House the object keeps its current parent and placement.
        if (!House.instanceExists) return;
        transform.parent = House.instanceTF;
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    void OnEnable() {
        Init();
    }
}
