// Stand-in for Unity's Material, MaterialPropertyBlock and Shader (engine not available here): keep values, draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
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
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { _values[name] = value; }
        public Color GetColor(string name) { object v; return _values.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public float GetFloat(string name) { object v; return _values.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetTexture(string name, Texture value) { _values[name] = value; }
        public Texture GetTexture(string name) { object v; return _values.TryGetValue(name, out v) ? v as Texture : null; }
    }

    public class MaterialPropertyBlock
    {
        Dictionary<string, object> _values = new Dictionary<string, object>();


        public void SetColor(string name, Color value) { _values[name] = value; }
        public Color GetColor(string name) { object v; return _values.TryGetValue(name, out v) && v is Color ? (Color)v : new Color(0f, 0f, 0f, 0f); }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public float GetFloat(string name) { object v; return _values.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void Clear() { _values.Clear(); }

        internal MaterialPropertyBlock Copy()
        {
            MaterialPropertyBlock copy = new MaterialPropertyBlock();
            copy.CopyFrom(this);
            return copy;
        }

        internal void CopyFrom(MaterialPropertyBlock source)
        {
            _values = null != source ? new Dictionary<string, object>(source._values) : new Dictionary<string, object>();
        }
    }
}
