// Stand-in for the game engine's runtime (UnityEngine): the frame loop that calls the scripts'
// messages by name, coroutines, Destroy at the end of the frame, Instantiate, and scene loading.
// The host program (example/) registers the scenes and drives the loop one step at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        double resumeAt;
        Coroutine waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Step()
        {
            if (done || Engine.clock < resumeAt || (waitingOn != null && !waitingOn.done)) return;
            waitingOn = null;
            if (!routine.MoveNext()) { done = true; return; }
            object yielded = routine.Current;
            if (yielded is WaitForSeconds wait) resumeAt = Engine.clock + wait.seconds;
            else if (yielded is Coroutine other) waitingOn = other;
            else if (yielded is IEnumerator nested) waitingOn = owner.StartCoroutine(nested);
        }
    }

    /// <summary>The engine's loop, driven by the host.</summary>
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, (int index, Action build)> scenesByName = new Dictionary<string, (int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static bool loading;
        internal static string activeScene = "";
        /// <summary>The simulated clock, kept in double so that waits of whole frames end on the same frame each time.</summary>
        internal static double clock;

        /// <summary>Registers a scene of the build list with the code that lays out its objects.</summary>
        public static void RegisterScene(string name, int buildIndex, Action build) => scenesByName[name] = (buildIndex, build);
        public static string SceneName(int buildIndex) => scenesByName.FirstOrDefault(s => s.Value.index == buildIndex).Key;

        internal static void Register(GameObject g) => objects.Add(g);
        public static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();

        /// <summary>Asks for a scene; it replaces the current one at the end of the frame.</summary>
        internal static void RequestScene(string name)
        {
            if (!scenesByName.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not in the build list");
            pendingScene = name;
        }

        /// <summary>Loads a scene at once: every object of the old scene goes, the builder lays out the new one.</summary>
        public static void LoadNow(string name)
        {
            pendingScene = null;
            foreach (GameObject g in objects.Where(g => !g.destroyed && g.transform.parent == null).ToList()) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            activeScene = name;
            Time.timeSinceLevelLoad = 0;
            loading = true;
            try { scenesByName[name].build(); }
            finally { loading = false; }
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Sync(g);
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            clock += dt;
            Time.time = (float)clock;
            Time.timeSinceLevelLoad += dt;
            var live = Behaviours();
            foreach (MonoBehaviour b in live)
                if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs once per step here, using the frame's dt. Unity runs it on its own
            // fixed timestep, so it can run zero, one or several times in a frame.
            foreach (MonoBehaviour b in live) if (b.started && Runs(b)) Call(b, "FixedUpdate");
            MouseMessages();
            foreach (MonoBehaviour b in live) if (b.started && Runs(b)) Call(b, "Update");
            foreach (MonoBehaviour b in live)
            {
                // A disabled behaviour's coroutines go on; an inactive object's were stopped
                foreach (Coroutine c in b.coroutines.ToList()) if (!b.destroyed && b.gameObject.activeInHierarchy) c.Step();
                b.coroutines.RemoveAll(c => c.done);
            }
            GUI.labels.Clear();
            // OnGUI is called once per step here. Unity calls it several times a frame, once for
            // each GUI event such as layout and repaint.
            foreach (string message in new[] { "LateUpdate", "OnGUI" })
                foreach (MonoBehaviour b in live) if (b.started && Runs(b)) Call(b, message);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                if (d.target) DestroyNow(d.target);
            }
            objects.RemoveAll(g => g.destroyed);
            Input.EndFrame();
            if (pendingScene != null) LoadNow(pendingScene);
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static GameObject mouseTarget;
        static void MouseMessages()
        {
            Camera cam = Camera.main;
            if (Input.GetMouseButtonDown(0) && cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
            {
                mouseTarget = hit.transform.gameObject;
                Send(mouseTarget, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0) && mouseTarget)
            {
                Send(mouseTarget, "OnMouseUp");
                mouseTarget = null;
            }
        }
        static void Send(GameObject g, string message)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) if (Runs(b)) Call(b, message);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name, as the engine does; a coroutine message starts a coroutine.</summary>
        internal static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            if (m == null) return;
            object result;
            try { result = m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (result is IEnumerator routine) b.StartCoroutine(routine);
        }

        /// <summary>Brings every component under g in line with its active and enabled state.</summary>
        internal static void Sync(GameObject g)
        {
            if (loading || g == null) return;
            bool active = g.activeInHierarchy;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.destroyed) continue;
                if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                bool on = active && b.enabled;
                if (on && !b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable"); }
                else if (!on && b.onEnabled)
                {
                    b.onEnabled = false;
                    if (!active) b.StopAllCoroutines();
                    Call(b, "OnDisable");
                }
            }
            foreach (Transform child in g.transform.children.ToList()) Sync(child.gameObject);
        }

        internal static void QueueDestroy(Object o, float at) => destroyQueue.Add((o, at));

        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject. Unity refuses to destroy a
        /// Transform and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.Skip(1).ToList()) DestroyNow(c);
                g.transform.parentValue?.children.Remove(g.transform);
                g.destroyed = g.transform.destroyed = true;
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.onEnabled) { b.onEnabled = false; b.StopAllCoroutines(); Call(b, "OnDisable"); }
                // OnDestroy is called here even on a behaviour that was never awoken. Unity calls
                // OnDestroy only on objects that have been active.
                if (c is MonoBehaviour d) Call(d, "OnDestroy");
                c.owner.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        /// <summary>Copies an object with its children and components; references into the copied
        /// hierarchy are pointed at the copies.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.ShallowCopy();
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform))) Remap((Component)pair.Value, map);
            Sync(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The copied root keeps the source's name here, while Unity's Instantiate appends
            // "(Clone)" to it.
            GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source.transform] = t;
            foreach (Component c in source.components.Skip(1))
            {
                // The shallow copy takes every field, including private and non-serialized ones.
                // Unity's Instantiate copies only serialized fields.
                Component cc = (Component)c.ShallowCopy();
                cc.owner = copy;
                if (cc is MonoBehaviour b) { b.awoken = b.started = b.onEnabled = false; b.coroutines = new List<Coroutine>(); }
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.parentValue = t;
                t.children.Add(cg.transform);
            }
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // References are pointed at the copies only in fields holding an Object or an
                    // array of them. Unity also remaps references held in serialized lists.
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is Array a && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
        }
    }
}
