/*
 * Boot behaviour for the first scene. Awake caps the frame rate at 30. Start fades to black, waits
 * frame by frame until the loader scene is no longer active, then hides loading, enters the main
 * menu, fades in, initialises graphics and auto-zooms the camera. Players with only one unlocked
 * map are sent straight into a game without the curtain. The permission helpers show a rationale
 * message; confirming requests the permission and checks again 3 s later, and cancelling shows a
 * second message whose cancel checks again.
 */
using System.Collections;
using CalriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Loading = CalriRio.Loading;

public class InitializeManager : MonoBehaviour
{
    private void Awake()
    {
        SetFrameRate();
    }

    private IEnumerator Start()
    {
        Fader.FadeToBlack();
        // waiting for init loading... 
        int initCount = 0;

        // Polls once per frame until another scene becomes active.
        while(SceneManager.GetActiveScene().name == ScenePath.Loader)
        {
            yield return null;
            initCount++;
        }

        yield return null;
        Loading.Hide();
        GameManager.OnGameLaunch();
        Fader.FadeFromBlack();

        yield return null;
        SettingManager.InitGraphics();
        AutoZoom();

        // One unlocked map means the player is at the start, so a game begins right away under the
        // fade.
        if (HometownManager.unlockedMapCount == 1)
        {
            Fader.FadeToBlack();
            GameManager.StartGame(false);
            yield return new WaitForSecondsRealtime(1f);
            Fader.FadeFromBlack();
        }
    }

    public static void SetFrameRate()
    {
        Application.targetFrameRate = 30;
    }

    private void CheckAndroidPermissions()
    {
        CheckExternalStoragePermission();
    }

    private void CheckExternalStoragePermission()
    {
        // The message appears only when the permission is missing and the platform says a
        // rationale should be shown.
        if (!EtceteraComboManager.HasPermission(Constants.PERMISSION_WRITE_EXTERNAL_STORAGE) && EtceteraComboManager.ShouldShowPermissionRationale(Constants.PERMISSION_WRITE_EXTERNAL_STORAGE))
        {
            Message message = new Message();
            message.title = LocalizeUtils.Localize(TermCategory.Message, "Permission");
            message.content = LocalizeUtils.Localize(TermCategory.Message, "We need storage permission to save game progress and cache ads, we will not access your photos and files.");
            message.confirmCallback = RequestWriteExternalPermission;
            message.cancelCallback = CancelWriteExternalPermission;
            message.Show();
        }
    }

    private void RequestWriteExternalPermission()
    {
        EtceteraComboManager.RequestPermissions(new string[] { Constants.PERMISSION_WRITE_EXTERNAL_STORAGE });
        TimeManager.Invoke(CheckExternalStoragePermission, 3f);
    }

    private void CancelWriteExternalPermission()
    {
        Message message = new Message();
        message.title = LocalizeUtils.Localize(TermCategory.Message, "Are you sure?");
        message.content = LocalizeUtils.Localize(TermCategory.Message, "Game progress may not be saved probably and no video ad rewards will be available.");
        message.cancelCallback = CheckExternalStoragePermission;
        message.confirmButtonText = LocalizeUtils.Localize(TermCategory.Button, "Yes");
        message.Show();
    }

    /// <summary>
    /// The ContextMenu attribute lets this be run from the component's context menu in the Unity
    /// editor.
    /// </summary>
    [ContextMenu("GE_OrbitCamera.AutoZoom()")]
    private void AutoZoom()
    {
        GE_OrbitCamera.AutoZoom();
    }
}
