// Stand-in for Unity's Material, MaterialPropertyBlock and Shader (engine not available here): keep values, draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        internal Dictionary<string, object> _values = new Dictionary<string, object>();

        internal Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _values = new Dictionary<string, object>(source._values);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string name, Texture value) { _values[name] = value; }
        public Texture GetTexture(string name) { object v; return _values.TryGetValue(name, out v) ? v as Texture : null; }
    }

    public class MaterialPropertyBlock
    {
        /// <summary>
        /// SetColor and SetFloat have empty bodies, so the values are dropped, unlike Unity, whose
        /// block keeps them for the renderer and for GetColor and GetFloat.
        /// </summary>
        public void SetColor(string name, Color value) { }
        public void SetFloat(string name, float value) { }
    }
}
