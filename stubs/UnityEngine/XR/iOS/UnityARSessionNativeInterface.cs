// Stand-in for the Unity ARKit plug-in's session (device not available here): no camera; anchors only where a caller adds them.
using System.Collections.Generic;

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
    /// anchor is ever detected; a caller (a test) adds, updates and removes plane anchors with
    /// AddPlaneAnchor, UpdatePlaneAnchor and RemovePlaneAnchor, which raise the plug-in's events.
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
        static readonly Dictionary<string, ARPlaneAnchor> s_Anchors = new Dictionary<string, ARPlaneAnchor>();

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

        /// <summary>Caller feed: a new plane anchor (an identifier already known counts as an update).</summary>
        public static void AddPlaneAnchor(ARPlaneAnchor anchor)
        {
            if (s_Anchors.ContainsKey(anchor.identifier))
            {
                UpdatePlaneAnchor(anchor);
                return;
            }
            s_Anchors[anchor.identifier] = anchor;
            ARAnchorAdded handler = ARAnchorAddedEvent;
            if (null != handler) { handler(anchor); }
        }

        /// <summary>Caller feed: a known plane anchor changed; unknown identifiers are ignored.</summary>
        public static void UpdatePlaneAnchor(ARPlaneAnchor anchor)
        {
            if (!s_Anchors.ContainsKey(anchor.identifier)) { return; }
            s_Anchors[anchor.identifier] = anchor;
            ARAnchorUpdated handler = ARAnchorUpdatedEvent;
            if (null != handler) { handler(anchor); }
        }

        /// <summary>Caller feed: a known plane anchor is gone; unknown identifiers are ignored.</summary>
        public static void RemovePlaneAnchor(string identifier)
        {
            ARPlaneAnchor anchor;
            if (!s_Anchors.TryGetValue(identifier, out anchor)) { return; }
            s_Anchors.Remove(identifier);
            ARAnchorRemoved handler = ARAnchorRemovedEvent;
            if (null != handler) { handler(anchor); }
        }
    }
}
