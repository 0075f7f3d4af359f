// Stand-in for Unity's TextMesh (engine not available here): keeps its text, draws nothing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; }
    }
}
