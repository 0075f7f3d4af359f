// Stand-in for Unity's immediate-mode GUI: GUI, GUILayout, GUISkin, GUIStyle (engine not available here): nothing is drawn or clicked.
namespace UnityEngine
{
    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        static GUISkin s_Skin;

        public static GUISkin skin
        {
            get { return s_Skin ?? (s_Skin = new GUISkin()); }
            set { s_Skin = value; }
        }
    }

    public static class GUILayout
    {
        /// <summary>No one can click here, so a button is never pressed.</summary>
        public static bool Button(string text) { return false; }
    }
}
