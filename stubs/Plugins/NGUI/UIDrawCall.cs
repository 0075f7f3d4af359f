// Stand-in for NGUI's UIDrawCall (NGUI not available here).
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIDrawCall : MonoBehaviour
{
    /// <summary>
    /// NGUI moves its draw-call objects into the scene. Nothing is drawn here, so there are none
    /// to move.
    /// </summary>
    public static void MoveToScene(Scene scene)
    {
    }
}
