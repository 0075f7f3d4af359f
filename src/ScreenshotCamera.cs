/*
 * Renders a dedicated camera into its own render texture, reads it into a texture, and either
 * saves it to the screenshot file or shows it on a UI texture. The singleton creates the render
 * texture in Awake and deactivates itself in Start; TakeScreenshot sets the save and UI flags,
 * activates the object and starts the coroutine. The result is published through the static
 * texture property, which ScreenshotTexture waits on, and screenshotTaken is set at the end.
 */
using UnityEngine;
using System.Collections;
using CalriRio;
using System.IO;

[RequireComponent(typeof(Camera))]
public class ScreenshotCamera : Singleton<ScreenshotCamera> {
    
    // ------------------------------------------------------
    // PUBLIC variables
    // ------------------------------------------------------
    public static bool screenshotTaken = false;
    /// <summary>
    /// Cleared at the start of each capture and set once pixels are read, so readers can poll it
    /// for null.
    /// </summary>
    public static Texture2D texture { get; private set; }

    // ------------------------------------------------------
    // INSPECTOR variables
    // ------------------------------------------------------
    [SerializeField]
    private Transform _targetTF;

    [SerializeField]
    private GameObject _uiGO;

    [SerializeField]
    private int _screenshotWidth = 1024;
    [SerializeField]
    private int _screenshotHeight = 1024;

    [SerializeField]
    private UITexture _texture;
    [SerializeField]
    private bool _isSquare;

    // ------------------------------------------------------
    // Private variables
    // ------------------------------------------------------
    private bool _saveAfterScreenshot = true;
    /// <summary>
    /// Always true here, so the object is deactivated after every capture.
    /// </summary>
    private bool _hideAfterScreenshot = true;
    private RenderTexture _renderTexture;

    // ------------------------------------------------------
    // MonoBehaviour methods
    // ------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        Camera myCamera = GetComponent<Camera>();

        if (_isSquare)
        {
            if (UnityEngine.Screen.height > UnityEngine.Screen.width)
            {
                myCamera.rect = new Rect(0,0, UnityEngine.Screen.height / UnityEngine.Screen.width, 1);            
            }
            else
            {
                myCamera.rect = new Rect(0, 0, 1, UnityEngine.Screen.width/ UnityEngine.Screen.height);
            }
        }
                
        // The render texture's size fixes the screenshot size, since Awake runs before any
        // capture; 24 is the depth-buffer bit count.
        _renderTexture = new RenderTexture(_screenshotWidth, _screenshotHeight, 24);
        _renderTexture.name = string.Format("ScreenshotCamera_{0}_{1}", _screenshotWidth, _screenshotHeight);
        // From here on this camera draws only into the render texture, not to the screen.
        myCamera.targetTexture = _renderTexture;
    }

    void Start()
    {
        // Keeps the camera inactive until a screenshot is requested.
        Toggle(false);
    }

    // ------------------------------------------------------
    // Public methods
    // ------------------------------------------------------
    public static void SetTarget(Transform targetTF)
    {
        if (s_InstanceExists)
        {
            s_Instance._targetTF = targetTF;
        }
        else
        {
            Debug.LogError("ScreenshotCamera:SetTarget - Instance not exits!");
        }   
    }

    public static void TakeScreenshot(float waitSeconds, bool showUI=false, bool doSave = true)
    {
        if (s_InstanceExists)
        {
            s_Instance._saveAfterScreenshot = doSave;
            s_Instance._uiGO.SetActive(showUI);
        }
        else
        {
            Debug.LogError("ScreenshotCamera:TakeScreenshot - Instance not exits!");
        }

        // The flags are stored on the instance now, so the delayed capture uses them.
        TimeManager.Invoke(TakeScreenshot, waitSeconds);
    }


    public static void TakeScreenshot(bool showUI, bool doSave)
    {
        if(s_InstanceExists)
        {
            s_Instance._saveAfterScreenshot = doSave;
            s_Instance._uiGO.SetActive(showUI);
        }
        else
        {
            Debug.LogError("ScreenshotCamera:TakeScreenshot - Instance not exits!");
        }

        TakeScreenshot();
    }

    public static void TakeScreenshot()
    {
        // The object is activated first because a coroutine cannot be started on an inactive
        // GameObject.
        Toggle();
        if (s_InstanceExists)
        {
            s_Instance.StartCoroutine(s_Instance.TakeScreenshotCoroutine());
        }
        else
        {
            Debug.LogError("ScreenshotCamera:TakeScreenshot - Instance not exits!");
        }
    }

    public static void Toggle(bool doShow = true)
    {
        if (s_InstanceExists)
        {
            s_Instance.gameObject.SetActive(doShow);
        }
    }

    // ------------------------------------------------------
    // Coroutines
    // ------------------------------------------------------
    IEnumerator TakeScreenshotCoroutine()
    {
        // Clearing first makes ScreenshotTexture wait for this capture rather than reuse the
        // previous texture.
        texture = null;
        yield return null;

        Camera myCamera = this.GetComponent<Camera>();
        ScreenshotWatermarkController.Show(myCamera);
        // One frame lets the watermark canvas become active before the manual render.
        yield return null;

        // Renders at once into the target render texture, outside the normal frame.
        myCamera.Render();

        // ReadPixels reads from the active render texture, so it is set first and reset
        // afterwards.
        RenderTexture.active = _renderTexture;
        
        texture = new Texture2D(_screenshotWidth, _screenshotHeight, TextureFormat.RGB24, false);

        texture.hideFlags = HideFlags.HideAndDontSave;

        texture.ReadPixels(
            new Rect(0, 0, _screenshotWidth, _screenshotHeight), 
            0, 
            0, 
            false
            );

        texture.Apply();
        
        RenderTexture.active = null;

        if (_saveAfterScreenshot)
        {
            // The old file is removed so the File.Exists poll waits for this save.
            FileUtils.Delete(ScreenshotManager.filePath);
            yield return null;

            FileUtils.SaveImage(texture, ScreenshotManager.filePath);
            yield return null;

            while (!File.Exists(ScreenshotManager.filePath))
            {
                yield return null;
            }
            yield return null;

            Debug.LogFormat("ScreenshotCamera:Capture - Screenshot saved at: {0}", ScreenshotManager.filePath);

        }
        else
        {
            // Without saving, the texture is shown directly on the assigned UI texture.
            _texture.mainTexture = texture;
            
        }

        ScreenshotWatermarkController.Hide();

        // Not reset here; callers can poll it.
        screenshotTaken = true;
        if (_hideAfterScreenshot)
        {
            Toggle(false);
        }
    }
}
