// Stand-in for Unity's Mesh and MeshFilter (engine not available here): blank geometry with bounds.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;

        public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }

        /// <summary>The mesh; a blank one is made when there is none, as Unity makes an instance.</summary>
        public Mesh mesh
        {
            get
            {
                if (null == _mesh)
                {
                    _mesh = new Mesh();
                }
                return _mesh;
            }
            set { _mesh = value; }
        }
    }
}
