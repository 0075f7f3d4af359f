/*
 * Replaces this object's mesh with the serialized one when it is clicked.
 */
using UnityEngine;

public class SwitchMesh : MonoBehaviour
{
    [SerializeField]
    Mesh mesh;

    void OnMouseDown()
    {
        GetComponent<MeshFilter>().mesh = mesh;
    }
}
