using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
    /// <summary>
    /// The player's settings, kept in PlayerPrefs: sound, music, video ads and graphics quality.
    /// The quality sets the resolution the game camera renders at, and is lowered automatically
    /// while the first games run too slowly.
    /// </summary>
    public static class SettingManager
    {
        public enum GraphicsSetting
        {
            Low,
            Medium,
            High
        }

        const string PREF_SOUND = "soundEnabled";
        const string PREF_MUSIC = "musicEnabled";
        const string PREF_VIDEO_ADS = "videoAdsEnabled";
        const string PREF_GRAPHICS = "graphicsSetting";
        const string PREF_AUTO_CALIBRATION = "autoCalibrationCompleted";

        // Render scale of each quality, in GraphicsSetting order.
        static readonly float[] RESOLUTION_RATIOS = { 0.5f, 0.75f, 1f };
        const float CALIBRATION_WAIT = 3f;
        const float CALIBRATION_DURATION = 5f;
        const float CALIBRATION_MIN_FPS = 24f;

        static IEnumerator _calibrationEnumerator;
        static RenderTexture _renderTexture;

        public static event UnityAction<bool> soundToggledEvent;
        public static event UnityAction<bool> musicToggledEvent;
        public static event UnityAction<bool> videoAdsToggledEvent;
        public static event UnityAction<bool> uiToggledEvent;
        public static event UnityAction<GraphicsSetting> graphicsQualityChangedEvent;
        public static event UnityAction<Texture> renderTextureCreatedEvent;

        public static bool isSoundEnabled
        {
            get { return PlayerPrefs.GetInt(PREF_SOUND, 1) == 1; }
        }

        public static bool isMusicEnabled
        {
            get { return PlayerPrefs.GetInt(PREF_MUSIC, 1) == 1; }
        }

        public static bool isVideoAdsEnabled
        {
            get { return PlayerPrefs.GetInt(PREF_VIDEO_ADS, 1) == 1; }
        }

        public static bool isAutoCalibrationCompleted
        {
            get { return PlayerPrefs.GetInt(PREF_AUTO_CALIBRATION, 0) == 1; }
        }

        public static GraphicsSetting currentGraphicsSetting
        {
            get { return (GraphicsSetting)Mathf.Clamp(PlayerPrefs.GetInt(PREF_GRAPHICS, (int)GraphicsSetting.High), (int)GraphicsSetting.Low, (int)GraphicsSetting.High); }
        }

        /// <summary>
        /// Screen pixels to render-texture pixels, for rays cast from screen positions.
        /// </summary>
        public static float getResolutionRatio
        {
            get { return RESOLUTION_RATIOS[(int)currentGraphicsSetting]; }
        }

        public static void ToggleSound()
        {
            bool isEnabled = !isSoundEnabled;
            SetBool(PREF_SOUND, isEnabled);
            if (soundToggledEvent != null)
                soundToggledEvent(isEnabled);
        }

        public static void ToggleMusic()
        {
            bool isEnabled = !isMusicEnabled;
            SetBool(PREF_MUSIC, isEnabled);
            if (musicToggledEvent != null)
                musicToggledEvent(isEnabled);
        }

        public static void ToggleVideoAds()
        {
            bool isEnabled = !isVideoAdsEnabled;
            SetBool(PREF_VIDEO_ADS, isEnabled);
            if (videoAdsToggledEvent != null)
                videoAdsToggledEvent(isEnabled);
        }

        public static void ToggleUI(bool doShow = true)
        {
            if (uiToggledEvent != null)
                uiToggledEvent(doShow);
        }

        /// <summary>
        /// Low, Medium, High, then back to Low.
        /// </summary>
        public static void ToggleGraphicsQuality()
        {
            SetGraphicsQuality((GraphicsSetting)(((int)currentGraphicsSetting + 1) % RESOLUTION_RATIOS.Length));
        }

        public static void SetLowerGraphicsQuality()
        {
            if (currentGraphicsSetting > GraphicsSetting.Low)
                SetGraphicsQuality(currentGraphicsSetting - 1);
        }

        public static void SetHigherGraphicsQuality()
        {
            if (currentGraphicsSetting < GraphicsSetting.High)
                SetGraphicsQuality(currentGraphicsSetting + 1);
        }

        /// <summary>
        /// Applies the kept quality at launch.
        /// </summary>
        public static void InitGraphics()
        {
            ApplyGraphics();
        }

        /// <summary>
        /// Runs at each game start until it completes: after a short wait it measures the frame
        /// rate, and lowers the quality when it is under CALIBRATION_MIN_FPS; at Low, or when fast
        /// enough, it is completed for good.
        /// </summary>
        public static void AutoCalibrateGraphicsSetting()
        {
            if (isAutoCalibrationCompleted)
                return;

            if (_calibrationEnumerator != null)
                TimeManager.Stop(_calibrationEnumerator);
            _calibrationEnumerator = AutoCalibrateCoroutine();
            TimeManager.Start(_calibrationEnumerator);
        }

        static IEnumerator AutoCalibrateCoroutine()
        {
            yield return new WaitForSecondsRealtime(CALIBRATION_WAIT);

            int startFrame = Time.frameCount;
            float startTime = Time.realtimeSinceStartup;
            yield return new WaitForSecondsRealtime(CALIBRATION_DURATION);

            float fps = (Time.frameCount - startFrame) / Mathf.Max(0.001f, Time.realtimeSinceStartup - startTime);
            if (fps < CALIBRATION_MIN_FPS && currentGraphicsSetting > GraphicsSetting.Low)
            {
                SetLowerGraphicsQuality();
            }
            else
            {
                SetBool(PREF_AUTO_CALIBRATION, true);
            }
            _calibrationEnumerator = null;
        }

        static void SetGraphicsQuality(GraphicsSetting setting)
        {
            PlayerPrefs.SetInt(PREF_GRAPHICS, (int)setting);
            PlayerPrefs.Save();
            ApplyGraphics();

            if (graphicsQualityChangedEvent != null)
                graphicsQualityChangedEvent(setting);
        }

        /// <summary>
        /// The main camera renders into a texture of the quality's resolution, which the screen's
        /// texture widgets show.
        /// </summary>
        static void ApplyGraphics()
        {
            Camera camera = Camera.main;
            if (camera == null)
                return;

            float ratio = getResolutionRatio;
            camera.targetTexture = null;
            if (_renderTexture != null)
                Object.Destroy(_renderTexture);
            _renderTexture = new RenderTexture(Mathf.RoundToInt(Screen.width * ratio), Mathf.RoundToInt(Screen.height * ratio), 24);
            _renderTexture.name = "GameRenderTexture " + currentGraphicsSetting;
            camera.targetTexture = _renderTexture;

            if (renderTextureCreatedEvent != null)
                renderTextureCreatedEvent(_renderTexture);
        }

        static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
