// Stand-in for the Unity engine: the player loop (host-side EngineLoop), Application, Time, Resources, scenes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Host-side API (not Unity's): steps the player loop, holds scenes and resources.
    public static class EngineLoop
    {
        public static int frame;
        public static bool quit;
        // Scene builders by name, run by Application.LoadLevel/LoadLevelAdditive.
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        // What Resources.Load(path) returns; a GameObject stored here becomes a prefab (out of the scene, no messages).
        public static ResourceTable resources = new ResourceTable();
        // Layer names for LayerMask.NameToLayer (project settings are data: the host adds the project's layers).
        public static Dictionary<string, int> layers = new Dictionary<string, int>();
        // Exceptions thrown by game code called from the loop or by SendMessage (Unity logs them and goes on).
        public static List<Exception> errors = new List<Exception>();

        internal static List<GameObject> all = new List<GameObject>();
        internal static bool inFrame;
        static List<Object> toDestroy = new List<Object>();
        static List<KeyValuePair<string, bool>> toLoad = new List<KeyValuePair<string, bool>>();
        static int deferring;
        static List<GameObject> deferred = new List<GameObject>();
        static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static Dictionary<KeyValuePair<Type, string>, List<MethodInfo>> methodCache = new Dictionary<KeyValuePair<Type, string>, List<MethodInfo>>();

        static EngineLoop() { defaultLayers(); }

        static void defaultLayers()
        {
            layers.Clear();
            layers["Default"] = 0; layers["TransparentFX"] = 1; layers["Ignore Raycast"] = 2; layers["Water"] = 4;
        }

        public static void step(int frames) { for (int i = 0; i < frames; i++) step(); }

        // One frame: pending Start, FixedUpdate, physics, Update, LateUpdate, deferred Destroy, pending level loads.
        public static void step()
        {
            frame++;
            inFrame = true;
            try
            {
                runStarts();
                // FixedUpdate and the physics step run exactly once a frame here, unlike Unity,
                // where their count per frame follows elapsed time and may be zero or several.
                broadcast("FixedUpdate");
                Physics.step(Time.fixedDeltaTime);
                broadcast("Update");
                broadcast("LateUpdate");
                flushDestroy();
                flushLoads();
            }
            finally { inFrame = false; }
        }

        // Destroys every object (no messages) and clears scenes, resources and pending calls.
        public static void reset()
        {
            foreach (GameObject g in all) markDestroyed(g);
            foreach (Object o in resources.Values) { GameObject g = o as GameObject; if (g != null) markDestroyed(g); }
            all.Clear();
            toDestroy.Clear(); toLoad.Clear(); deferred.Clear(); deferring = 0;
            scenes.Clear(); resources.Clear(); errors.Clear(); defaultLayers();
            frame = 0; quit = false; inFrame = false;
            Input.reset(); Physics.reset(); PlayerPrefs.reset();
            Application.loadedLevelName = "";
        }

        static void markDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.comps) c.destroyed = true;
            foreach (Transform k in g.tr.kids) markDestroyed(k.go);
        }

        internal static void register(GameObject g) { all.Add(g); }

        internal static void makeAsset(GameObject g)
        {
            g.asset = true;
            all.Remove(g);
            foreach (Transform k in g.tr.kids) makeAsset(k.go);
        }

        internal static bool live(GameObject g) { return !g.destroyed && !g.asset && g.activeInHierarchy; }

        // ---- messages ----

        // Declarations of name with no or one parameter, most derived first, private ones too.
        static List<MethodInfo> methods(Type type, string name)
        {
            List<MethodInfo> r;
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            if (methodCache.TryGetValue(key, out r)) return r;
            r = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length < 2) r.Add(m);
            methodCache[key] = r;
            return r;
        }

        internal static bool call(Behaviour b, string name) { return call(b, name, null, false); }

        // Calls b.name(arg) or b.name() by reflection; exceptions are logged as Unity does.
        internal static bool call(Behaviour b, string name, object arg, bool hasArg)
        {
            MethodInfo zero = null, one = null;
            foreach (MethodInfo m in methods(b.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (zero == null) zero = m; }
                else if (one == null && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
            }
            MethodInfo f = one != null && (arg != null || zero == null) ? one : zero;
            if (f == null) return false;
            try { f.Invoke(b, f == one ? new object[] { arg } : null); }
            catch (TargetInvocationException e) { logException(e.InnerException ?? e); }
            return true;
        }

        static void logException(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static List<Behaviour> liveBehaviours()
        {
            List<Behaviour> l = new List<Behaviour>();
            foreach (GameObject g in all.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (Component c in g.comps)
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b != null && b.en && b.awoken && !b.destroyed) l.Add(b);
                    }
            return l;
        }

        static void broadcast(string name)
        {
            foreach (Behaviour b in liveBehaviours())
                if (b.started && b.en && b.on && !b.destroyed && live(b.go)) call(b, name, null, false);
        }

        static void runStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Behaviour b in liveBehaviours())
                    if (!b.started && b.en && !b.destroyed && live(b.go))
                    {
                        b.started = true;
                        any = true;
                        call(b, "Start", null, false);
                    }
                if (!any) return;
            }
        }

        // Awake (once) and OnEnable for the behaviours of an object that became active in the hierarchy.
        internal static void wake(GameObject g)
        {
            if (!live(g)) return;
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour) wakeOne((Behaviour)c);
            foreach (Transform k in g.tr.kids.ToArray())
                if (k.go.selfActive) wake(k.go);
        }

        internal static void wakeOne(Behaviour b)
        {
            if (b.destroyed || !live(b.go)) return;
            if (!b.awoken)
            {
                if (deferring > 0)
                {
                    if (!deferred.Contains(b.go)) deferred.Add(b.go);
                    return;
                }
                b.awoken = true;
                call(b, "Awake", null, false);
            }
            if (b.en && !b.on && !b.destroyed && live(b.go))
            {
                b.on = true;
                call(b, "OnEnable", null, false);
            }
        }

        internal static void sleep(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.on) { b.on = false; call(b, "OnDisable", null, false); }
            }
            foreach (Transform k in g.tr.kids.ToArray()) sleep(k.go);
        }

        // Runs a builder with Awake/OnEnable held back until the whole thing is built (as a scene loads).
        public static void build(Action builder)
        {
            deferring++;
            try { builder(); }
            finally { deferring--; }
            if (deferring == 0)
            {
                List<GameObject> l = new List<GameObject>(deferred);
                deferred.Clear();
                foreach (GameObject g in l) if (live(g)) wake(g);
            }
        }

        // A prefab for Resources.Load(path): an object out of the scene (no messages); parent children to it before adding components.
        public static GameObject prefab(string path)
        {
            GameObject g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            resources[path] = g;
            return g;
        }

        // ---- destroy ----

        internal static void destroy(Object obj)
        {
            // Destroying a Transform is silently ignored here, where Unity refuses it with an
            // error.
            if (obj == null || obj is Transform) return;
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void flushDestroy()
        {
            for (int pass = 0; pass < 10 && toDestroy.Count > 0; pass++)
            {
                List<Object> l = new List<Object>(toDestroy);
                toDestroy.Clear();
                foreach (Object o in l) destroyNow(o);
            }
        }

        internal static void destroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject g = o as GameObject;
            if (g != null)
            {
                if (!g.asset) sleep(g);
                sendDestroy(g);
                if (g.tr.par != null) g.tr.par.kids.Remove(g.tr);
                g.tr.par = null;
                unregister(g);
                return;
            }
            Component c = o as Component;
            if (c == null) { o.destroyed = true; return; }
            Behaviour b = c as Behaviour;
            if (b != null && b.on) { b.on = false; call(b, "OnDisable", null, false); }
            if (b != null && b.awoken) call(b, "OnDestroy", null, false);
            if (c.go != null) c.go.comps.Remove(c);
            c.destroyed = true;
        }

        static void sendDestroy(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken && !b.destroyed) call(b, "OnDestroy", null, false);
            }
            foreach (Transform k in g.tr.kids.ToArray()) sendDestroy(k.go);
        }

        static void unregister(GameObject g)
        {
            g.destroyed = true;
            all.Remove(g);
            foreach (Component c in g.comps) c.destroyed = true;
            foreach (Transform k in g.tr.kids) unregister(k.go);
        }

        // ---- levels ----

        internal static void loadLevel(string name, bool additive)
        {
            if (inFrame) toLoad.Add(new KeyValuePair<string, bool>(name, additive));
            else doLoad(name, additive);
        }

        static void flushLoads()
        {
            // loads asked for while these run wait for the next frame
            List<KeyValuePair<string, bool>> l = new List<KeyValuePair<string, bool>>(toLoad);
            toLoad.Clear();
            foreach (KeyValuePair<string, bool> kv in l) doLoad(kv.Key, kv.Value);
        }

        static void doLoad(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject g in all.ToArray())
                    if (!g.destroyed && g.tr.par == null && !g.keep) destroyNow(g);
                Application.loadedLevelName = name;
            }
            Action builder;
            if (scenes.TryGetValue(name, out builder) && builder != null) build(builder);
        }

        // A type by name across the loaded assemblies (and those the program references).
        internal static Type findType(string name)
        {
            Type t;
            if (typeCache.TryGetValue(name, out t)) return t;
            t = searchType(name);
            if (t == null && Assembly.GetEntryAssembly() != null)
            {
                foreach (AssemblyName an in Assembly.GetEntryAssembly().GetReferencedAssemblies())
                    try { Assembly.Load(an); } catch (Exception) { }
                t = searchType(name);
            }
            if (t != null) typeCache[name] = t;
            return t;
        }

        static Type searchType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null) return t;
                try { foreach (Type x in a.GetTypes()) if (x.Name == name) return x; }
                catch (ReflectionTypeLoadException) { }
            }
            return null;
        }
    }

    // EngineLoop.resources: storing a GameObject makes its tree a prefab asset (out of the scene).
    public class ResourceTable : Dictionary<string, Object>
    {
        public new Object this[string path]
        {
            get { return base[path]; }
            set { base[path] = value; mark(value); }
        }
        public new void Add(string path, Object value) { base.Add(path, value); mark(value); }
        static void mark(Object value)
        {
            GameObject g = value as GameObject;
            if (g != null && !g.asset) EngineLoop.makeAsset(g);
        }
    }

    public enum SystemLanguage { English, French, German, Spanish, Italian, Portuguese, Japanese, Chinese, Korean, Russian, Unknown }

    public static class Application
    {
        /// <summary>
        /// Stored only; nothing here reads it, and Unity's default is -1 rather than 60.
        /// </summary>
        public static int targetFrameRate = 60;
        public static string loadedLevelName = "";
        /// <summary>
        /// Always English here, where Unity reports the device's language; the enum above also
        /// lacks many of Unity's languages.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static void LoadLevel(string name) { EngineLoop.loadLevel(name, false); }
        public static void LoadLevelAdditive(string name) { EngineLoop.loadLevel(name, true); }
        /// <summary>
        /// Only raises EngineLoop.quit for the host to read; nothing stops, whereas Unity closes
        /// the player.
        /// </summary>
        public static void Quit() { EngineLoop.quit = true; }
    }

    public static class Time
    {
        /// <summary>
        /// Stored only: deltaTime, time and the frame loop ignore it, so 0 does not pause anything
        /// as it would in Unity.
        /// </summary>
        public static float timeScale = 1f;
        /// <summary>
        /// Fixed at 1/60 with no setter, where Unity lets code change the fixed step.
        /// </summary>
        public static float fixedDeltaTime { get { return 1f / 60f; } }
        /// <summary>
        /// Always 1/60, whatever real time passed and whatever timeScale is; Unity's deltaTime is
        /// the measured frame time scaled by timeScale.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        /// <summary>
        /// Frames stepped divided by 60, so it moves only when step() runs and ignores timeScale.
        /// </summary>
        public static float time { get { return EngineLoop.frame / 60f; } }
        public static int frameCount { get { return EngineLoop.frame; } }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object o;
            return EngineLoop.resources.TryGetValue(path, out o) ? o : null;
        }
    }
}
