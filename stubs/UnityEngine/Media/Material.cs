// Plain stand-in for the Unity engine: Material and Shader (values kept, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        internal Shader(string source)
        {
            this.source = source;
        }

        internal string source { get; private set; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            color = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            m_Values = new Dictionary<string, object>(source.m_Values);
            name = source.name;
        }

        public Material(string contents)
            : this(new Shader(contents))
        {
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { m_Values["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { m_Values["_MainTex"] = value; }
        }

        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetInt(string name, int value) { m_Values[name] = (float)value; }
        public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }

        public Color GetColor(string name) { return m_Values.TryGetValue(name, out object v) && v is Color f ? f : default(Color); }
        public Texture GetTexture(string name) { return m_Values.TryGetValue(name, out object v) ? v as Texture : null; }

        /// <summary>
        /// Always returns true and activates nothing, unlike Unity, which sets the pass up for
        /// drawing and can return false.
        /// </summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }
}
