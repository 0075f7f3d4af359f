using UnityEngine;
using CalriRio;

/// <summary>
/// Shows or hides a watermark overlay canvas tied to a given camera, so that camera's render
/// includes it. Both calls do nothing when no instance exists.
/// </summary>
public class ScreenshotWatermarkController : Singleton<ScreenshotWatermarkController> {
    
    [SerializeField]
    private Canvas _canvas;

    [SerializeField]
    private GameObject _holderGO;

    public static void Show(Camera renderCamera)
    {
        if (s_InstanceExists)
        {            
            s_Instance._canvas.worldCamera = renderCamera;
            // Placed just past the near clip plane so the canvas draws in front of the scene.
            s_Instance._canvas.planeDistance = renderCamera.nearClipPlane + 0.01f;
            s_Instance._holderGO.SetActive(true);
        }
    }

    public static void Show()
    {
        Show(Camera.main);
    }

    public static void Hide()
    {
        if(s_InstanceExists)
        {
            s_Instance._holderGO.SetActive(false);
        }
    }

}
