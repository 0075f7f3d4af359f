// Stand-in for the Unity ARKit plug-in's session (device not available here): no camera, no anchors.
namespace UnityEngine.XR.iOS
{
    public struct ARKitWorldTrackingSessionConfiguration
    {
    }

    public struct UnityARCamera
    {
        public Vector3[] pointCloudData;
    }

    /// <summary>
    /// The ARKit session. The device has no camera, so the pose stays at the origin and no frame or
    /// anchor is ever detected.
    /// </summary>
    public class UnityARSessionNativeInterface
    {
        public delegate void ARFrameUpdate(UnityARCamera camera);
        public delegate void ARAnchorAdded(ARPlaneAnchor anchorData);
        public delegate void ARAnchorUpdated(ARPlaneAnchor anchorData);
        public delegate void ARAnchorRemoved(ARPlaneAnchor anchorData);

        public static event ARFrameUpdate ARFrameUpdatedEvent;
        public static event ARAnchorAdded ARAnchorAddedEvent;
        public static event ARAnchorUpdated ARAnchorUpdatedEvent;
        public static event ARAnchorRemoved ARAnchorRemovedEvent;

        public Matrix4x4 GetCameraPose() { return Matrix4x4.identity; }

        /// <summary>A 60 degree OpenGL-style perspective for the screen's aspect, near 0.1, far 30.</summary>
        public Matrix4x4 GetCameraProjection()
        {
            float n = 0.1f, f = 30f;
            float cot = 1f / Mathf.Tan(30f * Mathf.Deg2Rad);
            Matrix4x4 m = Matrix4x4.zero;
            m.m00 = cot * Screen.height / Screen.width;
            m.m11 = cot;
            m.m22 = -(f + n) / (f - n);
            m.m23 = -2f * f * n / (f - n);
            m.m32 = -1f;
            return m;
        }
    }
}
