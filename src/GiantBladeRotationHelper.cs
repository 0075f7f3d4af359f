/*
 * Turns a child mesh to suit one of four specific world rotations of this object. It runs on
 * Start, on OnEnable and whenever SetMeshAngle is called. Any other rotation leaves the mesh as it
 * was.
 */
using UnityEngine;

public class GiantBladeRotationHelper : MonoBehaviour
{
    public Transform meshTran;
    void Start()
    {
        SetMeshAngle();   
    }

    void OnEnable()
    {
        SetMeshAngle();
    }

    public void SetMeshAngle()
    {
        // Unity reports world angles in the 0–360 range, so a z rotation of -90 is read back as
        // 270 and matches the second branch.
        Vector3 eularAngle = transform.eulerAngles;
        // Unity's Vector3 == tolerates only tiny differences, so the rotations must match almost
        // exactly.
        if (eularAngle == new Vector3(0f, 0f, 90f))
        {
            meshTran.localEulerAngles = new Vector3(90, 90, 0);
        }
        else if (eularAngle == new Vector3(0f, 0f, 270f))
        {
            meshTran.localEulerAngles = new Vector3(90, -90, 0);
        }
        else if (eularAngle == new Vector3(270f, 0f, 0f))
        {
            meshTran.localEulerAngles = new Vector3(90, 0, 0);
        }
        else if (eularAngle == new Vector3(90f, 0f, 0f))
        {
            meshTran.localEulerAngles = new Vector3(270, 0, 0);
        }
    }
}
