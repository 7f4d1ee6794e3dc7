// Stand-in for the game engine's player loop (UnityEngine), and the small host-side API through which
// the player and the tests register prefabs and scenes, load a scene and run frames. A frame is a
// fixed 1/60 s: scene load, physics, Start, Update, invokes, coroutines, then deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Timer { public MonoBehaviour owner; public string method; public float due, repeat; }
        internal sealed class Routine { public MonoBehaviour owner; public IEnumerator body; public float due; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static bool building;

        internal static float time;
        static int frameCount;
        public static string SceneName { get; private set; }
        public static List<GameObject> Objects => objects.Where(o => o.activeInHierarchy).ToList();

        public static void RegisterPrefab(string name, Object prefab) => prefabs[name] = prefab;
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string name) => pendingScene = name;

        /// <summary>Finds an object by name, inactive ones too, as a scene reference would.</summary>
        public static GameObject FindAny(string name) => objects.Find(o => o.name == name && !o.destroyed);

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame();
        }

        /// <summary>
        /// Each frame runs physics before Start, and the only messages it calls are Start and
        /// Update. Unity calls Start before the first physics step, and it runs physics on its own
        /// fixed timestep. It also calls FixedUpdate and LateUpdate, which are never called here.
        /// </summary>
        public static void Frame()
        {
            if (pendingScene != null) Build();
            time += Time.deltaTime;
            frameCount++;
            Physics2D.Step(Time.deltaTime);
            foreach (MonoBehaviour mb in Live())
                if (mb.live && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in Live())
                if (mb.live && mb.started) Call(mb, "Update");
            foreach (Timer t in timers.ToList())
            {
                if (t.due > time || !timers.Contains(t)) continue;
                if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
                Call(t.owner, t.method);
            }
            foreach (Routine r in routines.ToList())
                if (r.due <= time && r.frame <= frameCount) Advance(r);
            while (doomed.Count > 0)
            {
                GameObject go = doomed[0];
                doomed.RemoveAt(0);
                Remove(go);
            }
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Build()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.Where(o => o.transform.parent is null && !o.kept).ToList()) Remove(go);
            SceneName = name;
            int first = objects.Count;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent is null).ToList()) Wake(go);
        }

        // Awake once on first activation, then OnEnable, for every active object of the tree.
        internal static void Wake(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.enabled && !mb.live && go.activeInHierarchy) { mb.live = true; Call(mb, "OnEnable"); }
            }
            foreach (Transform c in go.transform.children.ToList()) Wake(c.gameObject);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
            foreach (Transform c in go.transform.children.ToList()) Sleep(c.gameObject);
        }

        internal static void Destroy(GameObject go)
        {
            if (go is not null) doomed.Add(go);
        }

        static void Remove(GameObject go)
        {
            if (go.destroyed) return;
            Sleep(go);
            foreach (Transform c in go.transform.children.ToList()) Remove(c.gameObject);
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>())
            {
                if (mb.awoken) Call(mb, "OnDestroy");
                timers.RemoveAll(t => t.owner == (object)mb);
                routines.RemoveAll(r => r.owner == (object)mb);
                mb.destroyed = true;
            }
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Calls a method by name on every script of the object, private ones too.</summary>
        internal static bool Send(GameObject go, string method, object value)
        {
            bool found = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                found |= Call(mb, method, value);
            return found;
        }

        static bool Call(MonoBehaviour mb, string method, object value = null)
        {
            MethodInfo m = Method(mb.GetType(), method);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            return true;
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat) =>
            timers.Add(new Timer { owner = owner, method = method, due = time + delay, repeat = repeat });

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        // A coroutine stops with its object; null and WWW resume at the next frame.
        static void Advance(Routine r)
        {
            if (!r.owner.gameObject.activeInHierarchy) { routines.Remove(r); return; }
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { routines.Remove(r); return; }
            // Any yielded value other than WaitForSeconds resumes at the next frame. That includes
            // the Coroutine returned by StartRoutine, which is not linked to its routine. Unity
            // would instead wait for a yielded coroutine to finish.
            r.due = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
            r.frame = frameCount + 1;
        }

        /// <summary>Copies the object, its children and their components, pointing references inside the copy at the copies.</summary>
        internal static Object Instantiate(Object original)
        {
            GameObject src = Object.Owner(original);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && c is not Transform) CopyFields(c, (Component)pair.Value, map);
            Wake(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            Transform t = (Transform)Activator.CreateInstance(src.transform.GetType());
            GameObject go = new GameObject(src.name, t) { tag = src.tag };
            if (!src.activeSelf) go.SetActive(false);
            t.position = src.transform.position;
            t.localScale = src.transform.localScale;
            if (t is RectTransform rt) rt.anchoredPosition = ((RectTransform)src.transform).anchoredPosition;
            t.SetParent(parent);
            map[src] = go;
            map[src.transform] = t;
            foreach (Component c in src.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
                return n;
            }
            return value;
        }
    }
}
