// Stand-in for Unity Remote Settings (service not available here): nothing is fetched, so every key gives the caller's default.
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static bool GetBool(string key, bool defaultValue) { return defaultValue; }
        public static int GetInt(string key, int defaultValue) { return defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return defaultValue; }
    }
}
