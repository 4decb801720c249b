// Stand-in for Unity's player loop (no engine here): frames, messages by reflection, coroutines, invokes, destroys, cloning, scene reload.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        public static event Action Frame;
        public static Action SceneBuilder;
        public static bool Quit;
        public static string DataPath => Folder("UNITY_DATA", "unity-data");

        // A data file built into this library (an EmbeddedResource of Stubs.csproj).
        internal static string Embedded(string fileName)
        {
            var assembly = typeof(Engine).Assembly;
            using (var reader = new System.IO.StreamReader(assembly.GetManifestResourceStream(assembly.GetManifestResourceNames().First(n => n.EndsWith(fileName)))))
                return reader.ReadToEnd();
        }

        // The folder that a setting names (else the fallback), created on demand.
        public static string Folder(string setting, string fallback)
        {
            var dir = System.IO.Path.GetFullPath(Environment.GetEnvironmentVariable(setting) ?? fallback);
            System.IO.Directory.CreateDirectory(dir);
            return dir;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loadScene;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        public static void Post(Action a) => posted.Enqueue(a);

        // Makes g an asset (a prefab): out of the scene, no messages, found by no search; its clones are scene objects.
        public static GameObject Prefab(GameObject g)
        {
            g.asset = true;
            foreach (var o in Tree(g))
                objects.Remove(o);
            return g;
        }
        // An asset that Resources.Load finds by its path: one holding prefabs, which a data file can't.
        public static void Asset(string path, Object asset) => Resources.assets[path] = asset;
        public static void HoldKey(KeyCode key, float seconds) => Input.Hold(key, seconds);

        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList())
                DestroyNow(g);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            while (posted.TryDequeue(out _)) { }
            loadScene = Quit = false;
            Input.Clear();
            Physics2D.Clear();
            PlayerPrefs.Reload();
            Time.timeScale = 1;
            // Seeds Random with 1 on each reset, so runs repeat, whereas Unity seeds it
            // differently at each start.
            Random.InitState(1);
        }

        public static void Run(float seconds, bool paced)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !Quit; i++)
            {
                Step();
                var ahead = (i + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds;
                if (paced && ahead > 0)
                    Thread.Sleep((int)ahead);
            }
        }

        public static void Step()
        {
            Time.Advance();
            while (posted.TryDequeue(out var a))
                Guard(a);
            Guard(() => Frame?.Invoke());
            Input.Advance();
            var live = Behaviours();
            foreach (var b in live)
                if (b.isActiveAndEnabled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Message(b, "Start");
                }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
            // times to keep pace with fixedDeltaTime.
            foreach (var b in live)
                if (b.isActiveAndEnabled && b.started && !b.destroyed)
                    Message(b, "FixedUpdate");
            foreach (var b in live)
                if (b.isActiveAndEnabled && b.started && !b.destroyed)
                    Message(b, "Update");
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                Call(inv.owner, inv.method, null, false);
            }
            foreach (var c in coroutines.ToList())
                if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c))
                    Advance(c);
            foreach (var b in live)
                if (b.isActiveAndEnabled && b.started && !b.destroyed)
                    Message(b, "LateUpdate");
            // Trigger messages come after LateUpdate here, whereas Unity sends them with the
            // physics step right after FixedUpdate.
            Physics2D.Triggers();
            foreach (var c in coroutines.Where(c => c.wait is WaitForEndOfFrame).ToList())
                if (!c.done)
                    Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            // A scene load asked for during this frame takes effect at its end: every root object
            // is destroyed and SceneBuilder builds the scene anew, whichever scene was named.
            if (loadScene)
            {
                loadScene = false;
                foreach (var g in objects.Where(g => g.transform.parent == null).ToList())
                    DestroyNow(g);
                coroutines.Clear(); invokes.Clear(); destroys.Clear();
                Guard(SceneBuilder);
            }
        }

        internal static void LoadScene() => loadScene = true;

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        internal static void Guard(Action a)
        {
            try { a?.Invoke(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type t, string name, object arg, bool withArg)
        {
            if (!methods.TryGetValue((t, name + (withArg ? "/1" : "/0")), out var m))
            {
                for (var k = t; k != null && m == null && k != typeof(Object); k = k.BaseType)
                    m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (withArg ? 1 : 0));
                methods[(t, name + (withArg ? "/1" : "/0"))] = m;
            }
            if (m != null && withArg && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                return null;
            return m;
        }

        // Calls a message on one component; an IEnumerator result runs as a coroutine. Returns whether a receiver existed.
        internal static bool Call(Component c, string name, object arg, bool hasArg)
        {
            var m = (hasArg ? FindMethod(c.GetType(), name, arg, true) : null) ?? FindMethod(c.GetType(), name, null, false)
                ?? (hasArg ? null : FindMethod(c.GetType(), name, null, true));
            if (m == null) return false;
            Guard(() =>
            {
                var args = m.GetParameters().Length == 0 ? null : new[] { arg ?? DefaultOf(m.GetParameters()[0].ParameterType) };
                var r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb)
                    StartCoroutine(mb, e, null);
            });
            return true;
        }
        static object DefaultOf(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;
        internal static void Message(Component c, string name) => Call(c, name, null, false);

        internal static void Send(GameObject g, string name, object arg, SendMessageOptions options, bool broadcast)
        {
            bool found = false;
            foreach (var o in broadcast ? Tree(g).ToList() : new List<GameObject> { g })
                if (o.activeInHierarchy)
                    foreach (var c in o.components.OfType<MonoBehaviour>().ToList())
                        found |= Call(c, name, arg, arg != null);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {name} has no receiver!");
        }

        // The RPC methods (named name, marked with the attribute) of g's behaviours, each to run with the first argument list its parameters take.
        internal static List<Action> Rpcs(GameObject g, string name, Type attribute, params object[][] argLists) =>
            (from c in g.GetComponents<MonoBehaviour>()
             from m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
             where m.Name == name && m.IsDefined(attribute, true)
             let args = argLists.FirstOrDefault(a => Fits(m, a))
             where args != null
             select (Action)(() => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null))).ToList();
        static bool Fits(MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            return ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok);
        }

        // Sends a message (e.g. OnApplicationPause) to every behaviour on an active object.
        public static void Broadcast(string name, object arg = null)
        {
            foreach (var b in Behaviours())
                if (b.gameObject.activeInHierarchy && !b.destroyed)
                    Call(b, name, arg, arg != null);
        }

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToList())
                foreach (var d in Tree(c.gameObject))
                    yield return d;
        }

        // ---- lifecycle ----
        internal static void Awaken(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Message(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
                Message(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool active)
        {
            foreach (var c in g.components.ToList())
            {
                if (g.activeInHierarchy != active || c.destroyed) return;
                if (active)
                {
                    if (!c.awoken) Awaken(c);
                    else if (c is Behaviour b && b.enabled) Message(c, "OnEnable");
                    continue;
                }
                if (c.awoken && c is Behaviour b2 && b2.enabled) Message(c, "OnDisable");
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!obj) return;
            destroys.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                var tree = Tree(g).ToList();
                foreach (var o in tree.Where(o => o.activeInHierarchy))
                    foreach (var c in o.components.OfType<Behaviour>().Where(c => c.enabled && c.awoken).ToList())
                        Message(c, "OnDisable");
                foreach (var o in tree)
                    foreach (var c in o.components.Where(c => c.awoken).ToList())
                        Message(c, "OnDestroy");
                foreach (var o in tree)
                {
                    o.destroyed = true;
                    foreach (var c in o.components) c.destroyed = true;
                    objects.Remove(o);
                }
                g.transform.par?.children.Remove(g.transform);
                g.transform.par = null;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy) Message(c, "OnDisable");
                if (c.awoken) Message(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component))
                obj.destroyed = true;
            coroutines.ForEach(co => co.done |= co.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines)
                if (c.owner == (object)owner && which(c))
                    c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (c.frame >= Time.frameCount) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.until;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine o: return o.done;
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator inner)
                {
                    c.stack.Push(inner);
                    continue;
                }
                if ((y is CustomYieldInstruction cy && !cy.keepWaiting) || (y is Coroutine co && co.done))
                    continue;
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // Objects that are neither game objects nor components get a shallow copy, so
                // their lists and arrays stay shared with the original, whereas Unity copies their
                // serialized data.
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            var t = root.transform;
            t.par = parent;
            parent?.children.Add(t);
            t.position = pos ?? src.transform.position;
            t.rotation = rot ?? src.transform.rotation;
            root.name = src.name + "(Clone)";
            var tree = Tree(root).ToList();
            objects.AddRange(tree);
            foreach (var g in tree)
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToList())
                        Awaken(c);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map)
        {
            var n = new GameObject(g.name, false) { tag = g.tag, layer = g.layer, active = g.active };
            map[g] = n;
            var t = (Transform)g.transform.ShallowCopy();
            t.go = n; t.awoken = false; t.par = null; t.children = new List<Transform>();
            n.SetTransform(t);
            map[g.transform] = t;
            foreach (var c in g.components.Skip(1))
            {
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                k.go = n;
                n.components.Add(k);
                map[c] = k;
            }
            foreach (var child in g.transform.children)
            {
                var cc = CloneTree(child.gameObject, map).transform;
                cc.par = t;
                t.children.Add(cc);
            }
            return n;
        }

        static readonly Assembly stubs = typeof(Object).Assembly;

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var k = from.GetType(); k != null && k != typeof(Component) && k != typeof(object); k = k.BaseType)
            {
                if (k == typeof(MonoBehaviour)) continue;
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (k.Assembly == stubs || Serialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
            && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == stubs || t.IsSerializable && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is Delegate) return v;
            // A UnityEvent field of a clone starts empty here, whereas Unity's Instantiate keeps
            // its persistent listeners.
            for (var b = t; b != null; b = b.BaseType)
                if (b.Name.StartsWith("UnityEvent"))
                    return Activator.CreateInstance(t);
            if (v is Array a)
            {
                var c = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return c;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) l.Add(CopyValue(e, map, depth));
                return l;
            }
            if (t.IsSerializable && t.Assembly != stubs && depth < 8)
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }

        // ---- fill of unset references ----
        // Types named in skip are set at run time (a spawned bomber, say) and stay null.
        public static void FillUnsetReferences(GameObject root, params Type[] skip) => Fill(Tree(root).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList(), 0, skip);

        static void Fill(List<MonoBehaviour> behaviours, int depth, Type[] skip)
        {
            var created = new List<MonoBehaviour>();
            foreach (var b in behaviours)
                for (var k = b.GetType(); k.Assembly != stubs; k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.GetValue(b) != null) continue;
                        var t = f.FieldType;
                        if (t == typeof(string)) f.SetValue(b, "");
                        else if (t.IsArray) f.SetValue(b, Array.CreateInstance(t.GetElementType(), 0));
                        else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(b, Activator.CreateInstance(t));
                        else if (t == typeof(AnimationCurve)) f.SetValue(b, AnimationCurve.Linear(0, 0, 1, 1));
                        else if (t.IsClass && t.IsSerializable && t.Assembly != stubs && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(b, Activator.CreateInstance(t));
                        else if ((t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && !t.IsAbstract && t != typeof(Component) && !skip.Any(x => x.IsAssignableFrom(t)))
                        {
                            // A game component the scene already holds (a singleton, a view) is that one, as the scene had it.
                            if (t.Assembly != stubs && Object.FindObjectsOfType(t, true).FirstOrDefault() is Object live)
                            {
                                f.SetValue(b, live);
                                continue;
                            }
                            var g = new GameObject(f.Name);
                            g.transform.SetParent(b.transform, false);
                            Object value = g;
                            if (t == typeof(Transform)) value = g.transform;
                            else if (t != typeof(GameObject)) value = g.GetComponent(t) ?? g.AddComponent(t);
                            f.SetValue(b, value);
                            if (value is MonoBehaviour mb) created.Add(mb);
                        }
                    }
            if (depth < 3 && created.Count > 0)
                Fill(created, depth + 1, skip);
        }
    }
}
