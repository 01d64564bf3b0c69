// Stand-in for the engine's assets and components (UnityEngine): Resources, PlayerPrefs, cameras,
// materials, renderers, colliders, bodies, animation, curves, particles and sound. They keep state
// and draw nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text = "";
    }

    public class Texture : Object { }

    public class AudioClip : Object { }

    public class AnimationClip : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Unlike Unity, whose Shader.Find gives null for a name it does not know, this stub makes
        /// a new shader for any name it is given.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    /// <summary>
    /// Data tables come from the Resources folder beside the binaries, prefabs from Host.Prefabs;
    /// anything else is a blank placeholder named after its path.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            GameObject asset = Asset(path);
            if (asset != null)
                return typeof(Component).IsAssignableFrom(type) ? asset.GetComponent(type) : asset;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if ((type == typeof(Object) || type == typeof(TextAsset)) && File.Exists(file))
            {
                TextAsset text = new TextAsset();
                text.name = name;
                text.text = File.ReadAllText(file);
                return text;
            }
            if (type == typeof(Object))
                type = path.StartsWith("Sounds/") ? typeof(AudioClip) : typeof(Texture);
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                return null;
            // Unity's Resources.Load gives null when no asset is at the path. This stub gives null
            // only for components and GameObjects and otherwise makes a blank object of the asked
            // type, so a wrong path goes unnoticed here.
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        /// <summary>The prefabs straight inside a folder, by name.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.TrimEnd('/');
            List<string> found = new List<string>();
            foreach (string key in Host.Prefabs.Keys)
                if (key.LastIndexOf('/') == folder.Length && key.StartsWith(folder + "/"))
                    found.Add(key);
            found.Sort(StringComparer.Ordinal);
            List<T> list = new List<T>();
            foreach (string key in found)
            {
                T item = Load(key, typeof(T)) as T;
                if (item != null)
                    list.Add(item);
            }
            return list.ToArray();
        }

        static GameObject Asset(string path)
        {
            GameObject asset;
            if (assets.TryGetValue(path, out asset))
                return asset;
            Func<GameObject> builder;
            if (!Host.Prefabs.TryGetValue(path, out builder))
                return null;
            asset = Host.BuildAsset(path.Substring(path.LastIndexOf('/') + 1), builder);
            assets[path] = asset;
            return asset;
        }
    }

    /// <summary>Saved values in a plain text file, PlayerPrefs.txt in the current folder: one "type key value" a line.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static SortedDictionary<string, string[]> values;

        static SortedDictionary<string, string[]> Values
        {
            get
            {
                if (values == null)
                {
                    values = new SortedDictionary<string, string[]>(StringComparer.Ordinal);
                    if (File.Exists(FileName))
                        foreach (string line in File.ReadAllLines(FileName))
                        {
                            string[] parts = line.Split(new[] { ' ' }, 3);
                            if (parts.Length == 3)
                                values[parts[1]] = new[] { parts[0], parts[2] };
                        }
                }
                return values;
            }
        }

        static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            // Each set rewrites the whole file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save is called or the application quits.
            Save();
        }

        static string Get(string key, string type)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
        }

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string[]> pair in Values)
                lines.Add(pair.Value[0] + " " + pair.Key + " " + pair.Value[1]);
            File.WriteAllLines(FileName, lines);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return int.TryParse(Get(key, "int"), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return float.TryParse(Get(key, "float"), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, "string", value); }
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float orthographicSize = 1f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                // Unity's Camera.main skips a Camera component that is disabled. This loop checks
                // only the tag and that the object is active, not whether the camera itself is
                // enabled.
                foreach (GameObject go in Host.Objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
                        return go.GetComponent<Camera>();
                return null;
            }
        }

        float Aspect { get { return (float)Screen.width / Screen.height; } }

        // A plain orthographic view: orthographicSize is half the height the screen shows.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Every camera is treated as orthographic here, whatever its settings. Unity projects
            // through the camera's own projection, so a perspective camera gives other results in
            // the engine.
            Vector3 local = transform.InverseTransformPoint(position);
            return new Vector3((local.x / (orthographicSize * Aspect) + 1f) / 2f * Screen.width,
                               (local.y / orthographicSize + 1f) / 2f * Screen.height, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.TransformPoint(new Vector3((position.x * 2f - 1f) * orthographicSize * Aspect,
                                                        (position.y * 2f - 1f) * orthographicSize, position.z));
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Shader shader;
        public int renderQueue = 2000;

        Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            shader = source.shader;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetColor(string property, Color color) { colors[property] = color; }

        public Color GetColor(string property)
        {
            Color c;
            return colors.TryGetValue(property, out c) ? c : Color.white;
        }

        public void SetFloat(string property, float value) { floats[property] = value; }

        public void SetTexture(string property, Texture texture) { textures[property] = texture; }

        public void SetVector(string property, Vector4 vector) { vectors[property] = vector; }

        public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
    }

    public class Renderer : Component
    {
        Material shared;
        bool ownsMaterial;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                ownsMaterial = false;
            }
        }

        /// <summary>As in the engine, the first read makes this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial && shared != null)
                {
                    shared = new Material(shared);
                    ownsMaterial = true;
                }
                return shared;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public int layer;
        public float speed = 1f;
    }

    /// <summary>Keeps its clips and which one plays; samples nothing.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip;
        public string playing;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return states.TryGetValue(name, out state) ? state : null;
            }
        }

        public void AddClip(AnimationClip clip, string name)
        {
            AnimationState state = new AnimationState();
            state.name = name;
            state.clip = clip;
            states[name] = state;
            if (this.clip == null)
                this.clip = clip;
        }

        /// <summary>
        /// Nothing advances time for a clip, so this stays true until Stop, or until Play runs with
        /// no clip. In Unity it turns false once a clip that does not loop has ended.
        /// </summary>
        public bool isPlaying { get { return playing != null; } }

        public void Play() { playing = clip == null ? null : clip.name; }

        public void CrossFade(string name, float fadeLength) { playing = name; }

        public void Stop() { playing = null; }
    }

    public class Animator : Behaviour { }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Evaluates straight lines between its keys, held flat outside them.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public int maxParticles = 1000;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true until Stop is called. Unity's particle system that does not loop
        /// stops by itself once its particles are gone.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    /// <summary>Play writes the clip's name on stdout, and "(volume 0)" when muted; the clip is done at once.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;

        public bool isPlaying { get { return false; } }

        public void Play()
        {
            if (clip != null)
                Console.WriteLine("sound: " + clip.name + (volume > 0f ? "" : " (volume 0)"));
        }

        public void Stop() { }
    }
}
