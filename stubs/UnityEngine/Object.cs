// Stand-in for the Unity engine: Object (fake null, Instantiate, Destroy), GameObject, Component, Behaviour, MonoBehaviour, attributes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

#pragma warning disable 660, 661
    public class Object
    {
        internal static int nextId = 1;
        [NonSerialized] internal int id = nextId++;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = isNull(x), yn = isNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !isNull(exists); }

        public static Object Instantiate(Object original) { return Cloner.instantiate(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.instantiate(original); }
        public static void Destroy(Object obj) { EngineLoop.destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject;
            if (target is Component) g = ((Component)target).gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }
    }
#pragma warning restore 660, 661

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public override string name { get { return go == null ? objName : go.name; } set { if (go == null) objName = value; else go.name = value; } }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
        public Collider collider { get { return go.GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool en = true;
        [NonSerialized] internal bool awoken, started, on;

        public bool enabled
        {
            get { return en; }
            set
            {
                if (en == value) return;
                en = value;
                if (go != null && awoken && !destroyed && EngineLoop.live(go))
                {
                    if (value && !on) { on = true; EngineLoop.call(this, "OnEnable"); }
                    else if (!value && on) { on = false; EngineLoop.call(this, "OnDisable"); }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool selfActive = true, asset, keep;
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            objName = name;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            EngineLoop.register(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy { get { return selfActive && (tr.par == null || tr.par.go.activeInHierarchy); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool before = activeInHierarchy;
            selfActive = value;
            bool after = activeInHierarchy;
            if (before != after && !asset)
            {
                if (after) EngineLoop.wake(this);
                else EngineLoop.sleep(this);
            }
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            bool rootOnly = name.StartsWith("/");
            foreach (GameObject g in EngineLoop.all)
            {
                if (g.destroyed || g.objName != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                Transform t = g.tr;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.par;
                    ok = t != null && t.go.objName == parts[i];
                }
                if (ok && rootOnly && t.par != null) ok = false;
                if (ok) return g;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            Type t = EngineLoop.findType(className);
            if (t == null || !typeof(Component).IsAssignableFrom(t))
            {
                Debug.LogError("AddComponent: class '" + className + "' not found");
                return null;
            }
            return AddComponent(t);
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return null;
            foreach (RequireComponent rq in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rq.m_Type0 != null && GetComponent(rq.m_Type0) == null) AddComponent(rq.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            comps.Add(c);
            if (!asset && activeInHierarchy && c is Behaviour) EngineLoop.wakeOne((Behaviour)c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in comps)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == type || t.FullName == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> l = new List<T>();
            foreach (Component c in comps) if (c is T) l.Add((T)(object)c);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            foreach (Component c in comps) if (c is T) return (T)(object)c;
            foreach (Transform ch in tr.kids)
            {
                T r = ch.go.GetComponentInChildren<T>();
                if (r != null) return r;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            collect(l, includeInactive);
            return l.ToArray();
        }

        void collect<T>(List<T> l, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in comps) if (c is T) l.Add((T)(object)c);
            foreach (Transform ch in tr.kids) ch.go.collect(l, includeInactive);
        }

        public void SendMessage(string methodName) { message(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { message(methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { message(methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { message(methodName, value, true, options); }
        void message(string methodName, object value, bool hasArg, SendMessageOptions options)
        {
            if (!send(methodName, value, hasArg) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = tr; t != null; t = t.par) any |= t.go.send(methodName, null, false);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Messages reach every MonoBehaviour of an active object, disabled ones too.
        internal bool send(string methodName, object value, bool hasArg)
        {
            if (destroyed || !activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    any |= EngineLoop.call((MonoBehaviour)c, methodName, value, hasArg);
            return any;
        }
    }

    // Object.Instantiate: deep copy of a GameObject tree, references inside the tree remapped to the copy.
    static class Cloner
    {
        static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (original is Component) src = ((Component)original).gameObject;
            if (src == null)
            {
                // A non-GameObject object is copied only one level deep, so its reference-type
                // fields stay shared with the original, while Unity's Instantiate deep-copies the
                // object's serialized data.
                Object o = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                o.id = Object.nextId++;
                o.objName = original.objName + "(Clone)";
                return o;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject dst = cloneTree(src, map);
            dst.tr.localPosition = src.tr.position;
            dst.tr.localRotation = src.tr.rotation;
            dst.objName = src.objName + "(Clone)";
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component && !(kv.Key is Transform)) copyFields(kv.Key, kv.Value, map);
            if (dst.activeInHierarchy) EngineLoop.wake(dst);
            if (original is Component) return (Object)map[original];
            return dst;
        }

        static GameObject cloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.objName);
            dst.layer = src.layer;
            dst.selfActive = src.selfActive;
            map[src] = dst;
            map[src.tr] = dst.tr;
            dst.tr.lp = src.tr.lp; dst.tr.lr = src.tr.lr; dst.tr.ls = src.tr.ls;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.comps.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in src.tr.kids)
            {
                GameObject k = cloneTree(ch.go, map);
                k.tr.par = dst.tr;
                dst.tr.kids.Add(k.tr);
            }
            return dst;
        }

        static FieldInfo[] fields(Type type)
        {
            FieldInfo[] r;
            if (fieldCache.TryGetValue(type, out r)) return r;
            List<FieldInfo> l = new List<FieldInfo>();
            // Every instance field is copied unless it is marked NonSerialized or holds a
            // delegate, so private fields without SerializeField and readonly fields are copied
            // too. A field of a type copyValue does not handle, such as a Dictionary, keeps
            // pointing at the original's object. Unity's Instantiate copies only serialized
            // fields, and the clone's other fields keep the values its constructor and
            // initializers give.
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) l.Add(f);
            r = l.ToArray();
            fieldCache[type] = r;
            return r;
        }

        static void copyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in fields(from.GetType()))
                f.SetValue(to, copyValue(f.GetValue(from), map));
        }

        static object copyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (map.TryGetValue(v, out m)) return m;
            if (v is Array)
            {
                Array a = (Array)v;
                // A multi-dimensional array is copied only one level deep here, while Unity's
                // serialiser does not copy such arrays at all.
                if (a.Rank != 1) return a.Clone();
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(copyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList a = (System.Collections.IList)v;
                System.Collections.IList n = (System.Collections.IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in a) n.Add(copyValue(e, map));
                return n;
            }
            // [Serializable] classes of the game are copied by value, as Unity's serialiser does.
            if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.Assembly.GetName().Name.StartsWith("System")
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
            {
                // Unlike Unity's serialiser, this copies every field, NonSerialized ones included.
                // The map also keeps a plain object that is reached twice as one shared object in
                // the copy, where Unity gives each reference its own copy.
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, copyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }
    }
}
