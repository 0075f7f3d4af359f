/*
 * Captures the main camera's pixels or the whole screen to one PNG under the persistent data
 * folder and hands a texture to an optional callback. Capture shows the watermark, then a
 * coroutine deletes the old file, reads pixels at end of frame, saves them and polls until the
 * file appears before calling back and hiding the watermark. CaptureFullscreen instead uses
 * Unity's screenshot call and a separate polling coroutine that loads the file back. Deleting the
 * old file first means the existence check only succeeds once the new capture has been written.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
    public static class ScreenshotManager
    {
        // ------------------------------------------------------
        // PRIVATE CONSTs
        // ------------------------------------------------------
        const string SCREENSHOT_FILENAME_FORMAT = "{0}Screenshot.png";

        // ------------------------------------------------------
        // Private variables
        // ------------------------------------------------------
        private static UnityAction<Texture2D> _completedAction;

        // ------------------------------------------------------
        // Properties
        // ------------------------------------------------------
        private static string fileName
        {
            get { return string.Format(SCREENSHOT_FILENAME_FORMAT, StringUtils.TrimSpaces(Application.productName)); }
        }

        public static string filePath
        {
            // Every capture path writes to and reads from this one path, so each capture replaces
            // the previous file.
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, fileName); }
        }

        // ------------------------------------------------------
        // Public methods
        // ------------------------------------------------------
        public static void Capture(int width, int height, int orginX, int orginY, bool hasWatermark, UnityAction<Texture2D> onCompleted = null)
        {
            if (hasWatermark)
            {
                ScreenshotWatermarkController.Show();
            }

            // The watermark is activated before the coroutine starts, and the coroutine then lets
            // one frame render with it visible.
            TimeManager.Start(CaptureCoroutine(width, height, orginX, orginY, hasWatermark,onCompleted));
        }

        // ------------------------------------------------------
        // Coroutines
        // ------------------------------------------------------
        static IEnumerator CaptureCoroutine(int width, int height, int orginX, int orginY, bool hasWatermark, UnityAction<Texture2D> onCompleted = null)
        {
            if (hasWatermark)
            {
                yield return null;
            }

            // Removing the old file first makes the File.Exists poll below wait for this capture
            // rather than finding the previous one.
            FileUtils.Delete(filePath);
            yield return null;

            if (Camera.main == null)
            {
                // code execution will terminate early with no further processing
                yield break;
            }

            // Reading before the frame has finished rendering would capture an incomplete image.
            yield return new WaitForEndOfFrame();
            // If the camera has no target texture this sets the active target to null, and
            // ReadPixels then reads from the screen.
            RenderTexture.active = Camera.main.targetTexture;
            var texture = new Texture2D(width, height, TextureFormat.RGB24, false);

            // HideAndDontSave keeps the texture out of scene saving and unused-asset unloading, so
            // whoever holds it must destroy it.
            texture.hideFlags = HideFlags.HideAndDontSave;

            // Copies the rectangle starting at orginX, orginY (bottom-left origin) into the
            // texture at 0,0.
            texture.ReadPixels(
                new Rect(orginX, orginY, width, height), 
                0, 
                0, 
                false
                );

            texture.Apply();

            RenderTexture.active = null;

            FileUtils.SaveImage(texture, filePath);
            yield return null;

            // Polls once per frame until the saved file exists, then waits one more frame before
            // reporting.
            while (!File.Exists(filePath))
            {
                yield return null;
            }
            yield return null;

            Debug.LogFormat("ScreenshotManager:Capture - Screenshot saved at: {0}", filePath);

            if (onCompleted!=null)
            {
                onCompleted(texture);
            }

            ScreenshotWatermarkController.Hide();

        }

        public static void CaptureCamera(UnityAction<Texture2D> onCompleted = null)
        {
            CaptureCamera(false, onCompleted);
        }

        public static void CaptureCamera(bool hasWatermark, UnityAction<Texture2D> onCompleted = null)
        {
            // The capture covers the whole render texture from 0,0, at the render texture's own
            // size.
            var renderTexture = Camera.main.targetTexture;
            if (renderTexture != null)
            {
                var width = renderTexture.width;
                var height = renderTexture.height;
                Capture(width, height, 0, 0, hasWatermark, onCompleted);
            }
            else
            {
                Debug.LogError("ScreenshotManager:CaptureCamera - no target RenderTexture assigned in the camera.");
            }
        }

        public static void CaptureFullscreen(UnityAction<Texture2D> onCompleted = null)
        {
            FileUtils.Delete(filePath);
            
            // On mobile platforms Unity places a bare file name in the persistent data folder, so
            // both branches end at filePath.
            Application.CaptureScreenshot(Application.isMobilePlatform ? fileName : filePath);                     

            if (onCompleted!=null)
            {
                // Kept in a static field because the waiting coroutine takes no arguments; a
                // second call before the first finishes replaces the callback.
                _completedAction = onCompleted;
                TimeManager.Start(WaitForFileCreatedCoroutine());
            }
        }

        static IEnumerator WaitForFileCreatedCoroutine()
        {
            // The screenshot file is written some time after the call, so a few frames pass before
            // polling starts.
            yield return null;
            yield return null;
            yield return null;
            yield return null;

            while (!File.Exists(filePath))
            {
                yield return null;
            }
            yield return null;

            if (_completedAction!=null)
            {
                // The callback gets a texture loaded back from the file, not pixels captured in
                // memory.
                _completedAction(FileUtils.LoadImage(filePath));
            }
            
            ScreenshotWatermarkController.Hide();
        }
        
    }
}
