using UnityEngine;

/// <summary>
/// Tells the iPhone X screen (with its notch) apart: an iPhone whose screen is about 2.16 times
/// as long as it is wide.
/// </summary>
public static class iPhoneXUtils
{
    public static bool isIPhoneX
    {
        get
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                return false;
            }

            float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
            return ratio > 2.1f;
        }
    }
}
