// Stand-in for Unity's EventSystems package (engine not available here): no UI events are raised.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}
