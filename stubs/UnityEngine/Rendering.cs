// Stand-in for Unity's drawing, sound and asset types: plain data holders that draw and play nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum TextAlignment { Left, Center, Right }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly List<string> properties = new List<string>();
        internal static Shader Register(string name) => shaders.TryGetValue(name, out var s) ? s : shaders[name] = new Shader { name = name };
        public static Shader Find(string name) => shaders.TryGetValue(name, out var s) ? s : null;

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) properties.Add(name);
            return properties.IndexOf(name);
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = shader?.name; color = Color.white; }
        public Material(Material source) { shader = source.shader; name = source.name; values = new Dictionary<string, object>(source.values); }
        public Color color { get => (Color)values["_Color"]; set => values["_Color"] = value; }
        public void SetTexture(string property, Texture texture) => values[property] = texture;
        public void SetFloat(int id, float value) => values["#" + id] = value;
        public float GetFloat(int id) => values.TryGetValue("#" + id, out var v) ? (float)v : 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        bool own;
        public Material sharedMaterial { get => shared; set { shared = value; own = false; } }

        /// <summary>The renderer's own copy of its material, made on first use as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!own && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; own = true; }
                return shared;
            }
            set => sharedMaterial = value;
        }

        internal override void OnCopied() { own = false; }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored, and the sprite keeps only the texture, while Unity
        /// builds the sprite from that part of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class TextMesh : Component
    {
        public string text;
        public TextAlignment alignment;
        public TextAnchor anchor;
        public Color color = Color.white;
    }

    public class GUIText : Behaviour
    {
        public string text;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        float startedAt;
        float speed = 1;
        Color color = Color.white;
        float duration = 1, startSpeed = 1, startSize = 1, radius = 1;
        Burst[] bursts = new Burst[0];

        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Playing ends once duration divided by simulation speed has passed (duration 1 at speed 2
        /// gives 0.5 seconds), with no looping and no particles. Unity loops by default and keeps
        /// isPlaying true while particles live.
        /// </summary>
        public bool isPlaying => playing && Time.time - startedAt < duration / speed;
        public bool isStopped => !isPlaying;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public struct Burst
        {
            public float time;
            public short minCount, maxCount;
            public Burst(float time, short minCount, short maxCount) { this.time = time; this.minCount = minCount; this.maxCount = maxCount; }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float simulationSpeed { get => ps.speed; set => ps.speed = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public MinMaxGradient startColor { get => ps.color; set => ps.color = value.color; }
            public float startSpeedMultiplier { get => ps.startSpeed; set => ps.startSpeed = value; }
            public float startSizeMultiplier { get => ps.startSize; set => ps.startSize = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public void SetBursts(Burst[] bursts) => ps.bursts = bursts;
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float radius { get => ps.radius; set => ps.radius = value; }
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// The trigger stays set and GetBool reads it as true, while Unity clears a trigger when a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        internal override void OnCopied() { parameters = new Dictionary<string, object>(parameters); }
    }

    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        float startedAt, oneShotEnd = -1;

        public void Play() { playing = clip != null; startedAt = Time.time; }
        public void Stop() { playing = false; oneShotEnd = -1; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { if (c != null) oneShotEnd = Mathf.Max(oneShotEnd, Time.time + c.length); }
        public bool isPlaying => (playing && (loop || Time.time - startedAt < clip.length)) || Time.time < oneShotEnd;
    }

    public class AudioLowPassFilter : Behaviour { }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json here writes public properties and public fields and skips private
        /// fields, while Unity's JsonUtility writes serializable fields, including [SerializeField]
        /// private ones, and no properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}

namespace UnityEngine.UI
{
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// A separate RectTransform component is added when none exists, while in Unity the
        /// RectTransform takes the place of the object's Transform.
        /// </summary>
        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class RawImage : Graphic { }
}

namespace UnityEngine.AI
{
    public class NavMeshSurface : Behaviour
    {
        /// <summary>No navigation mesh: nothing to bake.</summary>
        public void BuildNavMesh() { }
    }
}

namespace UnityEngine.PostProcessing
{
    // Stand-in for the PostProcessing library's GraphicsUtils.
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
