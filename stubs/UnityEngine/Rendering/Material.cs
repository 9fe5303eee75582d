// Stand-in for Unity's Material (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps the properties the code sets, so they read back. Every shader is taken to declare
    // _Color (white by default) and _MainTex, as Unity's standard shaders do.
    public class Material : Object
    {
        private const string ColorProperty = "_Color";
        private const string MainTexProperty = "_MainTex";

        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
            // The queue is fixed at 2000 whatever the shader, whereas in Unity renderQueue reads
            // the shader's own queue until it is set.
            renderQueue = 2000;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; }

        public Color color
        {
            get { return GetColor(ColorProperty); }
            set { SetColor(ColorProperty, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTexProperty); }
            set { SetTexture(MainTexProperty, value); }
        }

        // The copy Renderer.material hands out, as Unity's "(Instance)" material.
        internal virtual Material CloneInstance()
        {
            Material copy = new Material(this);
            copy.name = name + " (Instance)";
            return copy;
        }

        public bool HasProperty(string name)
        {
            // Any name set through SetColor or SetTexture also counts here, whereas in Unity
            // HasProperty reports only properties the shader declares.
            return name == ColorProperty || name == MainTexProperty
                || m_Colors.ContainsKey(name) || m_Textures.ContainsKey(name);
        }

        public Color GetColor(string name)
        {
            Color c;
            if (m_Colors.TryGetValue(name, out c))
            {
                return c;
            }
            return name == ColorProperty ? Color.white : Color.clear;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return m_Textures.TryGetValue(name, out t) ? t : null;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }
    }
}
