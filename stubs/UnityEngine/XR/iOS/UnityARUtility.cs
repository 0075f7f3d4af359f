// Stand-in for the Unity ARKit plug-in's UnityARUtility (device not available here).
namespace UnityEngine.XR.iOS
{
    public static class UnityARUtility
    {
        static GameObject s_PlanePrefab;

        /// <summary>The prefab CreatePlaneInScene copies; without one a bare GameObject is made.</summary>
        public static void InitializePlanePrefab(GameObject go) { s_PlanePrefab = go; }

        public static GameObject CreatePlaneInScene(ARPlaneAnchor arPlaneAnchor)
        {
            GameObject plane = null != s_PlanePrefab ? Object.Instantiate(s_PlanePrefab) : new GameObject();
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
