// Stand-in for the Unity engine (UnityEngine): textures, sprites, materials, renderers, TextMesh and
// audio. They keep their state (enabled, sprite, colour, text, playing) for the game and the host to
// read; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        // Host: a blank placeholder sprite (the art is not here).
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture;

        public Material() { name = "Default-Material"; }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : (propertyName == "_Color" ? Color.white : Color.clear); }
    }

    // Not a Behaviour in Unity, but it has its own enabled switch.
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        // Each renderer has its own material instance, as Unity's Renderer.material gives.
        public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }

        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            Material m = ((Renderer)source).m_Material;
            if (m != null) m_Material = new Material(m);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length;
        // Host: a silent clip of that length (seconds; 0 = unknown).
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        float startedAt;

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            playing = true;
            startedAt = Time.time;
        }
        public void Stop() { playing = false; }
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) playing = false;
                if (clip != null && clip.length > 0f && !loop && Time.time - startedAt >= clip.length) playing = false;
                return playing;
            }
        }
    }
}
