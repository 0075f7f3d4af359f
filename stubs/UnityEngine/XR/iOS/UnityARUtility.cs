// Stand-in for the Unity ARKit plug-in's UnityARUtility (device not available here).
namespace UnityEngine.XR.iOS
{
    public static class UnityARUtility
    {
        public static GameObject CreatePlaneInScene(ARPlaneAnchor arPlaneAnchor)
        {
            GameObject plane = new GameObject();
            plane.name = arPlaneAnchor.identifier;
            return UpdatePlaneWithAnchorTransform(plane, arPlaneAnchor);
        }

        /// <summary>Places the plane at the anchor's pose.</summary>
        public static GameObject UpdatePlaneWithAnchorTransform(GameObject plane, ARPlaneAnchor arPlaneAnchor)
        {
            plane.transform.position = UnityARMatrixOps.GetPosition(arPlaneAnchor.transform);
            plane.transform.rotation = UnityARMatrixOps.GetRotation(arPlaneAnchor.transform);
            return plane;
        }
    }
}
