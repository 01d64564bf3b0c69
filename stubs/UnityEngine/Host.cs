// Stand-in for the engine's player loop (UnityEngine). Host is the stand-in-only entry: the host
// program builds its scene inside LoadScene, registers prefab builders and calls RunFrame once a
// frame. It runs the scripts' life cycle, invokes, coroutines and a simple trigger physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int deferred;
        static int assetDepth;

        /// <summary>The prefab assets the host offers to Resources: path to a builder of a fresh copy.</summary>
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

        internal static List<GameObject> Objects { get { return objects; } }

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float rate;
        }

        internal static bool BuildingAsset { get { return assetDepth > 0; } }

        /// <summary>Builds the scene, then wakes every active script in the order it was made.</summary>
        public static void LoadScene(Action build)
        {
            deferred++;
            try
            {
                build();
            }
            finally
            {
                deferred--;
            }
            WakePending();
        }

        /// <summary>Builds a prefab asset: it stays outside the scene and none of its scripts wake.</summary>
        internal static GameObject BuildAsset(string name, Func<GameObject> builder)
        {
            assetDepth++;
            try
            {
                GameObject go = builder();
                go.name = name;
                go.builder = builder;
                return go;
            }
            finally
            {
                assetDepth--;
            }
        }

        internal static Object Instantiate(Object original)
        {
            GameObject asset = original is Component ? ((Component)original).gameObject : (GameObject)original;
            if (asset.builder == null)
                throw new NotSupportedException("only prefab assets can be instantiated: " + asset.name);
            GameObject go;
            deferred++;
            try
            {
                go = asset.builder();
            }
            finally
            {
                deferred--;
            }
            go.name = asset.name + "(Clone)";
            WakePending();
            if (original is GameObject)
                return go;
            return go.GetComponent(original.GetType());
        }

        static void WakePending()
        {
            if (deferred > 0)
                return;
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    WakeObject(go, false);
        }

        /// <summary>Awake and OnEnable for scripts not yet awake; on an activation, OnEnable for the others too.</summary>
        static void WakeObject(GameObject go, bool activated)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || !go.activeInHierarchy || (mb.awoken && !activated))
                    continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake", null);
                }
                if (mb.enabled && go.activeInHierarchy)
                    Call(mb, "OnEnable", null);
            }
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
                objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.isAsset)
                return;
            if (c is Rigidbody)
                bodies.Add((Rigidbody)c);
            if (c is Collider)
                colliders.Add((Collider)c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            behaviours.Add(mb);
            if (deferred == 0 && mb.gameObject.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
                if (mb.enabled && mb.gameObject.activeInHierarchy)
                    Call(mb, "OnEnable", null);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value)
                return;
            bool wasActive = go.activeInHierarchy;
            go.active = value;
            ActiveMaybeChanged(go, wasActive);
        }

        internal static void ActiveMaybeChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || deferred > 0 || wasActive == go.activeInHierarchy)
                return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go.transform, tree);
            foreach (GameObject o in tree)
            {
                if (!wasActive)
                {
                    if (o.activeInHierarchy)
                        WakeObject(o, true);
                    continue;
                }
                if (o.activeInHierarchy)
                    continue;
                foreach (Component c in o.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed || !mb.awoken)
                        continue;
                    StopCoroutines(mb, null);
                    if (mb.enabled)
                        Call(mb, "OnDisable", null);
                }
            }
        }

        static void CollectTree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
                CollectTree(t.GetChild(i), list);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb == null || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy)
                return;
            Call(mb, mb.enabled ? "OnEnable" : "OnDisable", null);
        }

        /// <summary>Calls a script's own method of that name, the most derived one, with or without one argument.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, arg != null);
            if (m == null && arg != null)
                m = FindMethod(mb.GetType(), name, false);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (Exception e)
            {
                Console.WriteLine("exception: " + (e.InnerException ?? e));
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, bool oneArg)
        {
            string key = type.FullName + ":" + name + ":" + oneArg;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == (oneArg ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
            methods[key] = found;
            return found;
        }

        internal static GameObject Find(string name)
        {
            foreach (GameObject go in objects)
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        /// <summary>The scene's active objects of that name (all of them for null), parents before children.</summary>
        public static List<GameObject> FindAll(string name)
        {
            List<GameObject> tree = new List<GameObject>();
            foreach (GameObject go in objects)
                if (go.transform.parent == null)
                    CollectTree(go.transform, tree);
            return tree.FindAll(go => (name == null || go.name == name) && go.activeInHierarchy);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            Invocation inv = new Invocation();
            inv.target = mb;
            inv.method = method;
            inv.time = Time.time + time;
            inv.rate = rate;
            invokes.Add(inv);
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string method, object arg)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            IEnumerator it = Call(mb, method, arg) as IEnumerator;
            if (it == null)
                return null;
            Coroutine r = new Coroutine();
            r.owner = mb;
            r.methodName = method;
            r.routine = it;
            routines.Add(r);
            Step(r);
            return r;
        }

        internal static void StopCoroutines(MonoBehaviour mb, string method)
        {
            foreach (Coroutine r in routines)
                if (r.owner == mb && (method == null || r.methodName == method))
                    r.done = true;
        }

        static void Step(Coroutine r)
        {
            r.steppedFrame = Time.frameCount;
            try
            {
                if (!r.routine.MoveNext())
                {
                    r.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("exception: " + e);
                r.done = true;
                return;
            }
            // Any yielded value other than WaitForSeconds only waits until a later frame's
            // coroutine pass, and that includes a nested Coroutine or WaitForEndOfFrame. Unity
            // waits for a nested coroutine to finish, so code that chains coroutines runs on
            // sooner here.
            WaitForSeconds wait = r.routine.Current as WaitForSeconds;
            r.waitUntil = wait != null ? Time.time + wait.seconds : 0f;
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj))
                toDestroy.Add(obj);
        }

        /// <summary>Runs one frame: time, Start, physics and triggers, Update, invokes, coroutines, LateUpdate, then destruction.</summary>
        public static void RunFrame()
        {
            Time.Advance();

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }

            Simulate();

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb))
                    Call(mb, "Update", null);

            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || inv.time > Time.time)
                    continue;
                if (inv.target.destroyed)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.rate > 0f)
                    inv.time += inv.rate;
                else
                    invokes.Remove(inv);
                Call(inv.target, inv.method, null);
            }

            foreach (Coroutine r in routines.ToArray())
                if (!r.done && r.steppedFrame < Time.frameCount && Time.time >= r.waitUntil)
                    Step(r);
            routines.RemoveAll(r => r.done);

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb))
                    Call(mb, "LateUpdate", null);

            foreach (Object obj in toDestroy.ToArray())
                Remove(obj);
            toDestroy.Clear();
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void Remove(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy)
                    Call(mb, "OnDisable", null);
                c.gameObject.components.Remove(c);
                Forget(c);
                return;
            }
            go.SetActive(false);
            go.transform.Detach();
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go.transform, tree);
            foreach (GameObject o in tree)
            {
                // Neither this pass nor the removal of a single component above ever calls
                // OnDestroy, which Unity sends to each script it destroys.
                o.destroyed = true;
                objects.Remove(o);
                foreach (Component c in o.components)
                    Forget(c);
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.target == mb);
                StopCoroutines(mb, null);
            }
            if (c is Rigidbody)
                bodies.Remove((Rigidbody)c);
            if (c is Collider)
                colliders.Remove((Collider)c);
        }

        /// <summary>
        /// Moves the bodies that are not kinematic under gravity and drag, in steps short enough not to
        /// pass through a box, and calls OnTriggerEnter on both objects once each time a sphere on a
        /// body starts to touch an enabled box.
        /// </summary>
        static void Simulate()
        {
            // Unlike Unity's physics, only spheres on moving, non-kinematic bodies are tested, and
            // only against boxes. isTrigger is ignored, no collision pushes anything apart, and
            // OnTriggerStay and OnTriggerExit are never sent.
            float dt = Time.deltaTime;
            foreach (Rigidbody rb in bodies.ToArray())
            {
                if (rb.isKinematic || !rb.gameObject.activeInHierarchy)
                    continue;
                if (rb.useGravity)
                    rb.velocity += Physics.gravity * dt;
                rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
                int steps = Math.Max(1, (int)Math.Ceiling(rb.velocity.magnitude * dt / 0.25f));
                for (int i = 0; i < steps && !rb.destroyed; i++)
                {
                    rb.transform.position += rb.velocity * dt / steps;
                    Touch(rb);
                }
            }
        }

        static void Touch(Rigidbody rb)
        {
            foreach (SphereCollider sphere in rb.GetComponents<SphereCollider>())
                foreach (Collider other in colliders.ToArray())
                {
                    BoxCollider box = other as BoxCollider;
                    if (box == null)
                        continue;
                    (Collider, Collider) pair = (sphere, box);
                    if (!Touchable(sphere) || !Touchable(box) || !Overlap(sphere, box))
                        contacts.Remove(pair);
                    else if (contacts.Add(pair))
                    {
                        SendTrigger(sphere, box);
                        SendTrigger(box, sphere);
                    }
                }
        }

        static bool Touchable(Collider c)
        {
            return c.enabled && !c.destroyed && c.gameObject.activeInHierarchy;
        }

        static void SendTrigger(Collider self, Collider other)
        {
            if (!Touchable(self) || !Touchable(other))
                return;
            foreach (Component c in self.gameObject.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && Live(mb))
                    Call(mb, "OnTriggerEnter", other);
            }
        }

        static bool Overlap(SphereCollider sphere, BoxCollider box)
        {
            Vector3 scale = sphere.transform.lossyScale;
            float radius = sphere.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            Vector3 centre = sphere.transform.TransformPoint(sphere.center);
            Vector3 local = box.transform.InverseTransformPoint(centre) - box.center;
            Vector3 half = box.size / 2f;
            Vector3 closest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            Vector3 gap = Vector3.Scale(local - closest, box.transform.lossyScale);
            return gap.sqrMagnitude <= radius * radius;
        }
    }

    public static class Time
    {
        static float scaledTime;
        static float realTime;
        static int frames;

        public static float timeScale = 1f;

        public static float time { get { return scaledTime; } }
        /// <summary>
        /// Every frame counts as exactly 1/60 s, scaled by timeScale, however long the host takes
        /// between RunFrame calls. In Unity deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Host.FrameTime * timeScale; } }
        public static float unscaledTime { get { return realTime; } }
        public static float unscaledDeltaTime { get { return Host.FrameTime; } }
        public static int frameCount { get { return frames; } }

        internal static void Advance()
        {
            frames++;
            scaledTime += deltaTime;
            realTime += Host.FrameTime;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public enum KeyCode { None, X, Z }

    /// <summary>What the host has set: the pointer, the touches and the keys let go this frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly List<KeyCode> keysUp = new List<KeyCode>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
    }

    public static class Screen
    {
        public static int width = 480;
        public static int height = 800;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
