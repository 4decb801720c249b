// Stand-in for Unity's GameObject, Component and Behaviour (no engine here): hierarchy activation, component lookup, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool asset;
        Transform tr;
        /// <summary>
        /// Any string is stored here, unlike Unity, whose tag setter throws for a tag that is not
        /// defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, unlike Unity, which logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types) : this(name, false)
        {
            Engine.objects.Add(this);
            foreach (var t in types)
                AddComponent(t);
        }
        // Builds an unregistered object (for clones and RectTransform owners).
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.gameObject = this;
            components.Add(tr);
        }
        internal void SetTransform(Transform t) { tr = t; components[0] = t; }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && !asset && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            var tree = Engine.Tree(this).Where(g => g.activeInHierarchy == !value).ToList();
            active = value;
            foreach (var g in tree)
                if (g.activeInHierarchy == value)
                    Engine.ActivationChanged(g, value);
        }

        public Component AddComponent(Type t)
        {
            if (t == null)
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            Component c;
            if (typeof(RectTransform) == t)
            {
                var rt = new RectTransform();
                tr.CopyTo(rt);
                SetTransform(rt);
                return rt;
            }
            c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                Engine.Awaken(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component[] GetComponents(Type t) => components.Where(c => t.IsInstanceOfType(c) && !c.destroyed).ToArray();
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var p = tr; p != null; p = p.parent)
                if (p.gameObject.activeInHierarchy && p.gameObject.GetComponent<T>() is T c)
                    return c;
            return default;
        }

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, method, value, options, false);
        public void SendMessage(string method, SendMessageOptions options) => Engine.Send(this, method, null, options, false);
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, method, value, options, true);

        public static GameObject Find(string path)
        {
            var parts = path.TrimStart('/').Split('/');
            foreach (var g in Engine.objects)
                if (g.activeInHierarchy && g.name == parts[0] && (!path.StartsWith("/") || g.transform.parent == null))
                {
                    var t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        // The object's path in the hierarchy, by which network views are told apart across processes.
        internal string Path
        {
            get
            {
                var path = gameObject.name;
                for (var t = transform.parent; t != null; t = t.parent)
                    path = t.gameObject.name + "/" + path;
                return path;
            }
        }
        public void SendMessage(string method, SendMessageOptions options) => go.SendMessage(method, options);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && !destroyed && go.activeInHierarchy)
                    Engine.Message(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
    }
}
