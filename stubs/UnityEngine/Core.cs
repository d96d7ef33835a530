// Stand-in for the Unity engine (UnityEngine.dll): objects, game objects, components and their
// messages, Instantiate by the engine's copy rules, Destroy, Invoke and coroutines. Only the members
// that the game scripts call; the frame loop that drives them is in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        internal bool destroyed;
        public string name { get; set; } = "";

        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
        public override int GetHashCode() => id;

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) Player.pendingDestroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// DontDestroyOnLoad does nothing here; Unity keeps the object alive through later scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // The ScriptableObject copy keeps the original's name here, where Unity adds
            // "(Clone)".
            if (original is ScriptableObject) return (T)Cloner.CopyObject(original, new Dictionary<object, object>());
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = Cloner.CloneTree(go, map);
            copy.name = go.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent);
            copy.Activate();
            return (T)map[original];
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Player.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
            var result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Player.buildingAsset;
            transform = (Transform)Attach(typeof(Transform));
            if (!isAsset) Player.scene.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => !isAsset && activeInHierarchy;

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = Attach(type);
            if (live) c.Wake();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponentsInChildren<T>() => Descendants(false).SelectMany(g => g.components).OfType<T>().ToArray();
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeSelf) yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            // Deactivating sends no OnDisable in this stub; Unity sends OnDisable to the enabled
            // behaviours of the object and its active children.
            if (value) Activate();
        }

        // Sends Awake (once) and OnEnable to the components that have just become active.
        internal void Activate()
        {
            if (!live) return;
            foreach (var g in Descendants(false).ToList())
                foreach (var c in g.components.ToList()) c.Wake();
        }

        /// <summary>
        /// Only the object's own name is matched here; Unity's GameObject.Find also takes a
        /// hierarchy path such as "Canvas/Title".
        /// </summary>
        public static GameObject Find(string name) => Player.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var c in components.ToList())
                if (!c.destroyed && Messages.Has(c, methodName))
                {
                    received = true;
                    Messages.Send(c, methodName, value);
                }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal virtual void Wake()
        {
            if (awoken) return;
            awoken = true;
            Messages.Send(this, "Awake");
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                // Disabling sends no OnDisable in this stub, unlike Unity.
                if (value && awoken && gameObject.live) Messages.Send(this, "OnEnable");
            }
        }

        internal void SetEnabledSilently(bool value) => _enabled = value;

        internal override void Wake()
        {
            base.Wake();
            if (enabled && !destroyed && gameObject.live) Messages.Send(this, "OnEnable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => Player.invokes.Add(new Player.Invocation { owner = this, method = methodName, due = Time.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.invokes.Add(new Player.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => Player.invokes.RemoveAll(i => i.owner == (object)this);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This stub starts a coroutine on an inactive object too; Unity refuses and logs an
            // error.
            var co = new Coroutine { owner = this, routine = routine };
            co.stack.Push(routine);
            Player.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Player.coroutines.Where(c => c.routine == routine)) co.done = true;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waitUntil;
        internal int yieldFrame;
        internal bool done;

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (wait is Coroutine inner) return inner.done;
            if (Player.frameCount <= yieldFrame) return false;
            if (wait is WaitForSeconds) return Time.time >= waitUntil;
            return true;
        }

        internal void Step()
        {
            try
            {
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                    wait = top.Current;
                    yieldFrame = Player.frameCount;
                    if (wait is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            done = true;
        }
    }

    // Finds and calls the engine's messages (Awake, Start, Update, ...) by name, private ones too.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return cache[(type, name)] = m;
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        // An exception from a message is logged and the frame goes on, as in the engine.
        internal static void Send(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            try
            {
                m.Invoke(target, ps.Length == 0 ? null : new[] { args.Length > 0 ? args[0] : null });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    // Instantiate's copy: the hierarchy with its components, fields copied by the engine's rules.
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var pairs = new List<(Component, Component)>();
            GameObject copy;
            bool asset = Player.buildingAsset;
            Player.buildingAsset = true;     // no messages and not in the scene until the whole tree is copied
            try { copy = CopyNode(src, map, pairs); }
            finally { Player.buildingAsset = asset; }
            foreach (var g in copy.Descendants(true)) { g.isAsset = asset; if (!asset) Player.scene.Add(g); }
            foreach (var (from, to) in pairs) CopyFields(from, to, map, true);
            return copy;
        }

        static GameObject CopyNode(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(src.name) { tag = src.tag };
            copy.SetActive(src.activeSelf);
            map[src] = copy;
            map[src.transform] = copy.transform;
            var t = copy.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = copy.Attach(c.GetType());
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (var child in src.transform.children)
                CopyNode(child.gameObject, map, pairs).transform.SetParent(t);
            return copy;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static Object CopyObject(Object src, Dictionary<object, object> map)
        {
            var copy = (Object)Activator.CreateInstance(src.GetType(), true);
            copy.name = src.name;
            CopyFields(src, copy, map, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool component)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    // A private field of a game script is never copied here, even one marked
                    // [SerializeField], which Unity's Instantiate copies.
                    if (!engine && !f.IsPublic) continue;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, engine, out var value)) f.SetValue(to, value);
                }
            }
            if (component && from is Behaviour b) ((Behaviour)to).SetEnabledSilently(b.enabled);
        }

        static bool TryCopy(object value, Type type, Dictionary<object, object> map, bool engine, out object result)
        {
            result = value;
            // A null field of a [Serializable] class stays null in the copy; Unity's serializer
            // gives the copy a new empty instance instead.
            if (value == null) return true;
            // Every struct is copied here, even one without [Serializable], which Unity does not
            // serialize and so leaves at its default in the copy.
            if (type.IsValueType || type == typeof(string)) return true;
            if (value is Object o)
            {
                result = map.TryGetValue(o, out var mapped) ? mapped : o;
                return true;
            }
            // Arrays of arrays and lists of lists are copied here too, though Unity's serializer
            // skips such nested collections.
            if (type.IsArray)
            {
                var src = (Array)value;
                var et = type.GetElementType();
                var arr = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                    if (TryCopy(src.GetValue(i), et, map, engine, out var e)) arr.SetValue(e, i);
                result = arr;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    list.Add(TryCopy(item, et, map, engine, out var e) ? e : null);
                result = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass && !typeof(Delegate).IsAssignableFrom(type))
            {
                if (engine) return true;
                var copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map, false);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
