// Stand-in for the Unity engine (no graphics, no sound): assets and the rendering, audio and physics
// components, which keep state only; a sound played prints a line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public float width, height;
        public Sprite(string name, float width, float height) { this.name = name; this.width = width; this.height = height; }
    }
    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }
    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
        public override string ToString() { return text; }
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0; }
        internal Material Copy()
        {
            Material m = (Material)MemberwiseClone();
            m.floats = new Dictionary<string, float>(floats);
            m.name = name + " (Instance)";
            return m;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
        // A plain scale between screen pixels and world units.
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x / 100, p.y / 100, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x * 100, p.y * 100, p.z); }
    }

    public class Renderer : Behaviour
    {
        bool instanced;
        public Material sharedMaterial;
        // Reading material makes this renderer's own copy once, as in Unity.
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null) { sharedMaterial = sharedMaterial.Copy(); instanced = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public Color startColor = Color.white;
        public class MainModule
        {
            ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get { return system.startColor; } set { system.startColor = value; } }
        }
        public MainModule main { get { return new MainModule(this); } }
        /// <summary>
        /// Play and Stop only set isPlaying, so nothing is emitted, and child systems are left
        /// alone even when withChildren is true, unlike Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop(bool withChildren) { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Any bool name is stored, and no states or transitions run, whereas Unity logs a warning
        /// for a parameter its controller lacks.
        /// </summary>
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        internal override Component Copy()
        {
            Animator a = (Animator)MemberwiseClone();
            a.bools = new Dictionary<string, bool>(bools);
            return a;
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool mute;
        public void PlayOneShot(AudioClip clip)
        {
            if (enabled && !mute && gameObject.activeInHierarchy)
                Console.WriteLine("[sound] " + clip.name + " " + pitch.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }
    public class Rigidbody : Component { }
}
