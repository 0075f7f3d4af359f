/*
 * Combines this object and its children into static batches each time it is enabled.
 */
using UnityEngine;

public class MeshBatchManager : MonoBehaviour
{
    private void OnEnable()
    {
        StaticBatchingUtility.Combine(gameObject);
    }
}
