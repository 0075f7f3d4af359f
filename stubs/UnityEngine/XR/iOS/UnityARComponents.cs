// Stand-in for the Unity ARKit plug-in's scene components and anchor manager (device not available here): no camera feed to show.
namespace UnityEngine.XR.iOS
{
    public class UnityARVideo : MonoBehaviour { }

    public class UnityARCameraNearFar : MonoBehaviour { }

    public class UnityARAnchorManager { }
}
