// Stand-in for Unity's Renderer family (engine not available here): keeps its state, draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool _enabled = true;
        Material[] _materials = new Material[0];
        bool _instanced;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0)
                {
                    _materials = new Material[1];
                }
                _materials[0] = value;
                _instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = null != value ? (Material[])value.Clone() : new Material[0]; _instanced = false; }
        }

        /// <summary>This renderer's own copy of its materials, made at first use, as in Unity.</summary>
        public Material material
        {
            get { return materials.Length > 0 ? _materials[0] : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    if (_materials.Length == 0)
                    {
                        _materials = new Material[] { new Material((Shader)null) };
                    }
                    for (int i = 0; i < _materials.Length; i++)
                    {
                        _materials[i] = null != _materials[i] ? new Material(_materials[i]) { name = _materials[i].name + " (Instance)" } : null;
                    }
                    _instanced = true;
                }
                return (Material[])_materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        /// <summary>World bounds: the mesh bounds through the transform, or a point at the object.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = null != filter ? filter.sharedMesh : null;
                SkinnedMeshRenderer skinned = this as SkinnedMeshRenderer;
                if (null != skinned)
                {
                    mesh = skinned.sharedMesh;
                }
                Transform t = transform;
                Bounds result = new Bounds(t.position, Vector3.zero);
                // Sprite, line and trail renderers have no mesh here, so they get a zero-size box
                // at the transform's position; Unity sizes their bounds from the sprite or the
                // drawn points.
                if (null == mesh)
                {
                    return result;
                }
                Bounds local = mesh.bounds;
                Vector3 c = local.center, h = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                    p = t.position + t.rotation * Vector3.Scale(p, t.lossyScale);
                    if (i == 0)
                    {
                        result = new Bounds(p, Vector3.zero);
                    }
                    else
                    {
                        result.Encapsulate(p);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The block is ignored and kept nowhere; Unity stores it on the renderer and applies its
        /// values when drawing.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }
}
