// Stand-in for Unity UI's RawImage (engine not available here): keeps its texture, draws nothing.
namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Texture texture { get; set; }
    }
}
