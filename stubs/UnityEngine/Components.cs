// Engine stand-in (UnityEngine): the built-in components and assets the game reads. Rendering is headless:
// renderers, materials, meshes and textures hold their values; audio sources report what they play;
// animations keep the clip that plays and for how long; cameras project with real maths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 64, height = 64;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(string name, int width, int height) : this(width, height) { this.name = name; }
        /// <summary>
        /// SetPixel and Apply do nothing in this stub, so the texture's pixels never change; in
        /// Unity, SetPixel writes the pixel and Apply uploads the changes.
        /// </summary>
        public void SetPixel(int x, int y, Color c) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }
    public sealed class MovieTexture : Texture
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
    public sealed class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
    }
    public sealed class Font : Object
    {
        public Font(string name) { this.name = name; }
    }
    public sealed class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture;
        public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string n) { Color c; return colors.TryGetValue(n, out c) ? c : Color.white; }
        public void SetColor(string n, Color c) { colors[n] = c; }
        public bool SetPass(int pass) { return true; }
    }

    public class Renderer : Component, IShownOnScreen
    {
        bool isEnabled = true;
        public Material sharedMaterial;
        [NonSerialized] Material instance;
        public bool castShadows = true, receiveShadows = true;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        /// <summary>
        /// In this stub, isVisible only checks that the renderer is enabled and its object is
        /// active; Unity reports whether any camera actually renders it.
        /// </summary>
        public bool isVisible { get { return isEnabled && gameObject.activeSelf; } }
        public string ShownText
        {
            get { return isEnabled && sharedMaterial != null && sharedMaterial.mainTexture != null ? "(" + sharedMaterial.mainTexture.name + ")" : null; }
        }
        public Material material
        {
            get
            {
                // The copy made here keeps the source material's name, while Unity's per-renderer
                // material instance gets " (Instance)" added to its name.
                if (instance == null) instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default-Material");
                sharedMaterial = instance;
                return instance;
            }
            set { instance = sharedMaterial = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        /// <summary>
        /// The submesh argument is ignored, so every call replaces the single triangle list; in
        /// Unity, each submesh keeps its own triangles.
        /// </summary>
        public void SetTriangles(int[] t, int submesh) { triangles = t; }
        public void SetTriangleStrip(int[] t, int submesh) { triangles = t; }
    }
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
    }

    public sealed class GUIText : Behaviour, IShownOnScreen
    {
        public string text = string.Empty;
        public string ShownText { get { return enabled ? "\"" + text + "\"" : null; } }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        [NonSerialized] float playingUntil = -1f;
        [NonSerialized] bool playing;
        public bool isPlaying { get { return playing && (loop || Time.realtimeSinceStartup < playingUntil); } }
        void Awake() { if (playOnAwake && clip != null) Play(); }
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            playingUntil = Time.realtimeSinceStartup + clip.length;
            Host.Log("[sound] " + clip.name + (loop ? " (loop)" : string.Empty) + string.Format(" volume {0:0.00}", volume));
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip c)
        {
            if (c == null) return;
            Host.Log("[sound] " + c.name + string.Format(" volume {0:0.00}", volume));
        }
    }

    public enum WrapMode { Once = 1, Loop = 2 }

    public sealed class AnimationClip : Object
    {
        public WrapMode wrapMode = WrapMode.Loop;
        public float length = 1f;
        public AnimationClip(string name, float length, WrapMode wrapMode) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
    }
    public sealed class AnimationState
    {
        public AnimationClip clip;
        public float length { get { return clip.length; } }
        public float time;
    }
    public sealed class Animation : Behaviour, IShownOnScreen
    {
        public AnimationClip[] clips = new AnimationClip[0];
        [NonSerialized] string playing, queued;
        [NonSerialized] float startedAt, queuedAt;
        [NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        // A queued clip takes over when the clip before it ends.
        string Current
        {
            get
            {
                if (queued != null && Time.time >= queuedAt) { playing = queued; startedAt = queuedAt; queued = null; }
                return playing;
            }
        }
        public AnimationClip GetClip(string n) { return Array.Find(clips, c => c.name == n); }
        public AnimationState this[string n]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(n, out s))
                {
                    AnimationClip clip = GetClip(n);
                    if (clip == null) return null;
                    states[n] = s = new AnimationState { clip = clip };
                }
                if (n == Current) s.time = Time.time - startedAt;
                return s;
            }
        }
        public bool Play()
        {
            if (clips.Length == 0) return false;
            Start(clips[0].name);
            return true;
        }
        public void Stop() { playing = queued = null; }
        /// <summary>
        /// fadeLength is ignored in this stub and the clip starts at once, while Unity blends from
        /// the current animation over that many seconds.
        /// </summary>
        public void CrossFade(string n, float fadeLength) { if (GetClip(n) != null) Start(n); }
        public AnimationState CrossFadeQueued(string n, float fadeLength)
        {
            if (GetClip(n) == null) return null;
            AnimationClip now = Current == null ? null : GetClip(Current);
            if (now == null || now.wrapMode != WrapMode.Once) { Start(n); return this[n]; }
            queued = n;
            queuedAt = startedAt + now.length;
            return this[n];
        }
        public bool IsPlaying(string n)
        {
            if (Current != n) return false;
            AnimationClip clip = GetClip(n);
            return clip.wrapMode != WrapMode.Once || Time.time - startedAt < clip.length;
        }
        void Start(string n) { playing = n; queued = null; startedAt = Time.time; }
        public string ShownText { get { return Current == null ? null : "<" + (IsPlaying(Current) ? Current : Current + " done") + ">"; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
    }

    public sealed class ParticleEmitter : Component
    {
        public bool emit = true;
        public Vector3 worldVelocity;
        internal int particleCount;
        public void Emit() { particleCount++; }
        public void ClearParticles() { particleCount = 0; }
    }
    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;
        [NonSerialized] float bornAt = -1f;
        /// <summary>
        /// This stub starts its clock on the first call and reports alive for duration seconds
        /// after that, while Unity reports whether the system is still emitting or still has live
        /// particles.
        /// </summary>
        public bool IsAlive()
        {
            if (bornAt < 0) bornAt = Time.time;
            return Time.time - bornAt < duration;
        }
    }

    public enum CameraClearFlags { Skybox = 1, Depth = 3 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f;
        public bool orthographic;
        public Rect rect = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        public static Camera main
        {
            get
            {
                foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        float Aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// The camera's rect is ignored here and in WorldToViewportPoint, so the whole screen is
        /// always used as the viewport; Unity maps points through the camera's pixel rect.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float x = p.x / Screen.width * 2f - 1f, y = p.y / Screen.height * 2f - 1f;
            Quaternion rot = transform.rotation;
            if (orthographic)
                return new Ray(transform.position + rot * new Vector3(x * orthographicSize * Aspect, y * orthographicSize, 0), rot * Vector3.forward);
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(transform.position, rot * new Vector3(x * t * Aspect, y * t, 1f));
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic)
                return new Vector3((l.x / (orthographicSize * Aspect) + 1f) / 2f, (l.y / orthographicSize + 1f) / 2f, l.z);
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((l.x / (l.z * t * Aspect) + 1f) / 2f, (l.y / (l.z * t) + 1f) / 2f, l.z);
        }
    }

    public enum TextAnchor { MiddleRight }
}
