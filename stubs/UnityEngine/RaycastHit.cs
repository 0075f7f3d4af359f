// Stand-in for Unity's RaycastHit (engine not available here).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return null != collider ? collider.transform : null; } }
    }
}
