// Stand-in for Unity's Canvas (engine not available here): keeps its settings, draws nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
    }
}
