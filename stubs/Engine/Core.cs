// Stand-in for the game engine's object model (UnityEngine): objects, components, the transform
// hierarchy (world positions only, no rotation), messages, invokes and coroutines, as far as the
// game's scripts and the player call them. The frame loop and scene loading are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original) => Engine.Instantiate(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original);
        public static void Destroy(Object obj) => Engine.Destroy(Owner(obj));
        public static void DontDestroyOnLoad(Object target) => Owner(target).kept = true;

        /// <summary>The object itself, or the object a component sits on.</summary>
        internal static GameObject Owner(Object o) => o as GameObject ?? (o as Component)?.gameObject;
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, new Transform()) { }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            Attach(t);
            Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (value) Engine.Wake(this);
            else if (was) Engine.Sleep(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform, keeping its place.
                Transform old = transform;
                // The old Transform's children are not moved to the new RectTransform, so they
                // drop out of the hierarchy; in Unity they stay attached.
                t.go = this;
                components[0] = t;
                old.parent?.children.Insert(old.parent.children.IndexOf(old), t);
                old.parent?.children.Remove(old);
                t.parent = old.parent;
                t.position = old.position;
                return c;
            }
            Attach(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return null;
        }

        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string name) =>
            Engine.objects.Find(o => o.name == name && o.activeInHierarchy);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() where T : class => go.GetComponent<T>();
        public bool CompareTag(string t) => go.CompareTag(t);

        public T GetComponentInChildren<T>() where T : class
        {
            if (!go.activeInHierarchy) return null;
            T c = go.GetComponent<T>();
            foreach (Transform child in transform.children)
                c ??= child.GetComponentInChildren<T>();
            return c;
        }

        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t is not null; t = t.parent)
                if (t.GetComponent<T>() is T c) return c;
            return null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public void Invoke(string methodName, float time) => Engine.AddTimer(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddTimer(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == (object)this);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _position;

        public Transform parent { get; internal set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // World positions only: moving a transform moves its children by the same step.
        public Vector3 position
        {
            get => _position;
            set
            {
                Vector3 step = value - _position;
                _position = value;
                foreach (Transform c in children) c.position += step;
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>
        /// The flag is ignored and the world position always stays; in Unity, false keeps the local
        /// position instead.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        /// <summary>
        /// Matches direct children by exact name only; Unity's Transform.Find also follows paths
        /// such as a/b.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.name == n);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
