// Stand-in for the Unity ARKit plug-in's ARPlaneAnchor (device not available here).
namespace UnityEngine.XR.iOS
{
    /// <summary>A horizontal plane found by ARKit: its pose in ARKit's right-handed space.</summary>
    public struct ARPlaneAnchor
    {
        public string identifier;
        public Matrix4x4 transform;
    }
}
