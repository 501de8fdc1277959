// Stand-in for the Unity player itself (UnityEngine): the public driving API (boot a scene, run frames, find components) and the player loop
// (Awake/OnEnable/Start/Update/LateUpdate, coroutines, Invoke, deferred Destroy and scene loads, inspector wiring).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the game without the engine. Each frame advances time by a fixed step, applies a
    /// requested scene load, then runs Start, Update, due Invokes, coroutines, LateUpdate and
    /// pending destroys, in that order. Adding or copying components wires their null public
    /// fields, and Awake and OnEnable wait until the outermost wiring or scene build ends.
    /// </summary>
    public static class UnityPlayer
    {
        /// <summary>
        /// Each frame advances game time by this constant, where Unity frames advance by the real
        /// elapsed time.
        /// </summary>
        public static float FixedStep = 1f / 30f;
        internal static readonly string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "idlehero-data");
        public static bool QuitRequested;
        public static string LastOpenedURL;
        public static List<Exception> Errors = new List<Exception>();
        public static string ActiveSceneName;

        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static string s_pendingScene;
        static readonly List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();
        static List<GameObject> s_objects = new List<GameObject>();
        static List<Component> s_components = new List<Component>();
        internal static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Component> s_wiring = new List<Component>();
        static readonly HashSet<Type> s_resolving = new HashSet<Type>();
        static List<Component> s_toWake = new List<Component>();
        static List<KeyValuePair<Component, FieldInfo>> s_pendingFields = new List<KeyValuePair<Component, FieldInfo>>();
        static int s_wireDepth;

        class InvokeEntry
        {
            public MonoBehaviour mb;
            public string name;
            public float due;
        }

        #region public API
        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        public static void LoadScene(string name)
        {
            s_pendingScene = null;
            DoLoadScene(name);
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame();
        }

        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / FixedStep - 1e-4)); }

        public static Component FindActive(string typeName, int index = 1)
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c.m_destroyed || c.GetType().Name != typeName || !c.gameObject.activeInHierarchy)
                    continue;
                if (--index == 0)
                    return c;
            }
            return null;
        }

        public static T FindActive<T>(int index = 1) where T : Component
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c.m_destroyed || !(c is T) || !c.gameObject.activeInHierarchy)
                    continue;
                if (--index == 0)
                    return (T)c;
            }
            return null;
        }

        public static void PressKey(KeyCode key) { Input.s_pending.Add(key); }

        // The player closes: every live script gets OnApplicationQuit, as Unity sends before it stops.
        public static void Quit()
        {
            // Objects stay alive afterwards, where Unity then disables and destroys them, calling
            // OnDisable and OnDestroy.
            foreach (Component c in s_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                    CallMessage(mb, "OnApplicationQuit");
        }

        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null)
                    DestroyNow(go);
            s_objects = new List<GameObject>();
            s_components = new List<Component>();
            s_coroutines = new List<Coroutine>();
            s_invokes = new List<InvokeEntry>();
            s_destroy = new List<KeyValuePair<Object, float>>();
            s_toWake = new List<Component>();
            s_pendingFields = new List<KeyValuePair<Component, FieldInfo>>();
            s_wiring.Clear();
            s_resolving.Clear();
            s_wireDepth = 0;
            s_pendingScene = null;
            s_pendingOps.Clear();
            ActiveSceneName = null;
            Time.Reset();
            Input.Reset();
            Random.InitState(Random.DefaultSeed);
            Resources.ClearCache();
            PlayerPrefs.Reload();
            QuitRequested = false;
            LastOpenedURL = null;
            Errors.Clear();
        }
        #endregion

        #region frame
        static void Frame()
        {
            Time.Advance(FixedStep);
            Input.BeginFrame();
            ApplySceneLoad();

            var behaviours = new List<MonoBehaviour>();
            foreach (Component c in s_components)
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                    behaviours.Add(mb);
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.m_started && Runnable(mb))
                {
                    mb.m_started = true;
                    CallMessage(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.m_started && Runnable(mb))
                    CallMessage(mb, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour mb in behaviours)
                if (mb.m_started && Runnable(mb))
                    CallMessage(mb, "LateUpdate");
            RunDestroys();
            Input.EndFrame();
            if (s_components.Count > 256)
                s_components.RemoveAll(c => c.m_destroyed);
            if (s_objects.Count > 256)
                s_objects.RemoveAll(g => g.m_destroyed);
        }

        static bool Runnable(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabledState && mb.m_enabled && mb.gameObject.activeInHierarchy; }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done)
                    continue;
                if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
                    co.Stop();
                else
                    co.Step();
            }
            s_coroutines.RemoveAll(co => co.m_done);
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time)
        {
            s_invokes.Add(new InvokeEntry { mb = mb, name = name, due = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour mb)
        {
            s_invokes.RemoveAll(e => e.mb == (object)mb);
        }

        static void RunInvokes()
        {
            var due = s_invokes.FindAll(e => Time.time >= e.due);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (InvokeEntry e in due)
            {
                if (!s_invokes.Contains(e))
                    continue;
                s_invokes.Remove(e);
                if (e.mb.m_destroyed)
                    continue;
                MethodInfo m = FindMessage(e.mb.GetType(), e.name);
                // A missing method is skipped silently, where Unity logs that the Invoke could not
                // be called.
                if (m != null)
                    Call(e.mb, m);
            }
        }
        #endregion

        #region scenes
        internal static void RequestScene(string name, AsyncOperation op)
        {
            s_pendingScene = name;
            if (op != null)
                s_pendingOps.Add(op);
        }

        static void ApplySceneLoad()
        {
            if (s_pendingScene == null)
                return;
            string name = s_pendingScene;
            s_pendingScene = null;
            DoLoadScene(name);
            foreach (AsyncOperation op in s_pendingOps)
            {
                op.progress = 1f;
                op.isDone = true;
            }
            s_pendingOps.Clear();
        }

        static void DoLoadScene(string name)
        {
            // An unregistered scene name is ignored silently, where Unity logs an error that the
            // scene cannot be loaded.
            if (!s_scenes.TryGetValue(name, out Action build))
                return;
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && !go.m_dontDestroy)
                    DestroyNow(go);
            ActiveSceneName = name;
            s_wireDepth++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Errors.Add(e);
            }
            finally
            {
                s_wireDepth--;
            }
            if (s_wireDepth == 0)
                EndWiring();
        }
        #endregion

        #region objects
        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static void RegisterComponent(Component c) { s_components.Add(c); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed)
                    yield return go;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in SceneObjects())
                    if (go.activeInHierarchy)
                        yield return go;
                yield break;
            }
            foreach (Component c in s_components.ToArray())
                if (!c.m_destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                    yield return c;
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform.m_children.ToArray())
                Subtree(t.gameObject, list);
        }

        // Awake (once) and OnEnable for every component of the tree that is now active in hierarchy.
        internal static void WakeTree(GameObject root)
        {
            var list = new List<GameObject>();
            Subtree(root, list);
            foreach (GameObject go in list)
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components.ToArray())
                    WakeComponent(c);
            }
        }

        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_destroyed || !mb.gameObject.activeInHierarchy)
                return;
            if (s_wireDepth > 0)
            {
                s_toWake.Add(c);
                return;
            }
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_enabled && !mb.m_enabledState && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
                CallEnable(mb);
        }

        internal static void CallEnable(MonoBehaviour mb)
        {
            mb.m_enabledState = true;
            CallMessage(mb, "OnEnable");
        }

        internal static void CallDisable(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines)
                mb.StopAllCoroutines();
            if (!mb.m_enabledState)
                return;
            mb.m_enabledState = false;
            CallMessage(mb, "OnDisable");
        }

        // The tree is about to become inactive: OnDisable and stop coroutines where it was active.
        internal static void OnTreeDeactivate(GameObject root)
        {
            var list = new List<GameObject>();
            Subtree(root, list);
            foreach (GameObject go in list)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                        CallDisable(mb, true);
            }
        }

        internal static void ScheduleDestroy(Object obj, float time) { s_destroy.Add(new KeyValuePair<Object, float>(obj, time)); }

        static void RunDestroys()
        {
            var now = s_destroy.FindAll(p => Time.time >= p.Value);
            s_destroy.RemoveAll(p => Time.time >= p.Value);
            foreach (var p in now)
                DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    OnTreeDeactivate(go);
                var list = new List<GameObject>();
                Subtree(go, list);
                foreach (GameObject g in list)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
                            CallMessage(mb, "OnDestroy");
                        Kill(c);
                    }
                    g.m_destroyed = true;
                }
                go.transform.Detach();
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                    return;
                if (c is MonoBehaviour mb)
                {
                    CallDisable(mb, true);
                    if (mb.m_awoken)
                        CallMessage(mb, "OnDestroy");
                }
                Kill(c);
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                CancelInvoke(mb);
            }
            c.m_destroyed = true;
        }
        #endregion

        #region inspector wiring
        // Public instance fields, as Unity serializes them.
        internal static bool IsSerialized(FieldInfo f)
        {
            // Private fields marked SerializeField are not counted, though Unity serializes them.
            return !f.IsStatic && !f.IsInitOnly && f.IsPublic;
        }

        internal static void AddedComponent(Component c)
        {
            s_toWake.Add(c);
            WireAll(new[] { c });
        }

        // Wires the components; Awake/OnEnable (and the singleton fields) wait until the outermost wiring or scene build is over,
        // as a scene is wholly read before its first Awake.
        internal static void WireAll(IEnumerable<Component> components)
        {
            s_wireDepth++;
            try
            {
                foreach (Component c in components)
                {
                    s_wiring.Add(c);
                    try
                    {
                        Wire(c);
                    }
                    catch (Exception e)
                    {
                        Errors.Add(e);
                    }
                    finally
                    {
                        s_wiring.RemoveAt(s_wiring.Count - 1);
                    }
                }
            }
            finally
            {
                s_wireDepth--;
            }
            if (s_wireDepth == 0)
                EndWiring();
        }

        static void EndWiring()
        {
            while (s_pendingFields.Count > 0 || s_toWake.Count > 0)
            {
                var fields = s_pendingFields;
                s_pendingFields = new List<KeyValuePair<Component, FieldInfo>>();
                s_wireDepth++;
                try
                {
                    foreach (var p in fields)
                        ResolveSingleton(p.Key, p.Value);
                }
                finally
                {
                    s_wireDepth--;
                }
                if (s_pendingFields.Count > 0)
                    continue;
                var wake = s_toWake;
                s_toWake = new List<Component>();
                foreach (Component w in wake)
                    WakeComponent(w);
            }
        }

        // Fills the null inspector fields of a game component as a scene would: a component already being wired up the chain,
        // a singleton's Instance (resolved when the wiring is over), or a new child object named after the field holding a new
        // component of the field's type.
        static void Wire(Component c)
        {
            // Unity does nothing like this: an unassigned reference there stays null at runtime.
            Assembly stubs = typeof(Object).Assembly;
            bool asset = IsAsset(c.gameObject);
            for (Type type = c.GetType(); type != null && type.Assembly != stubs; type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false))
                        continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(c);
                    // Unity never leaves a serialized string, array, list or serializable class null.
                    if (value == null && !typeof(Object).IsAssignableFrom(ft) && Object.SerializableType(ft))
                    {
                        if (ft == typeof(string))
                            f.SetValue(c, "");
                        else if (ft.IsArray)
                            f.SetValue(c, NewArray(c, f.Name, ft.GetElementType()));
                        else if (!ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                            f.SetValue(c, Activator.CreateInstance(ft));
                        continue;
                    }
                    if (value is Object o && o)
                        continue;
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
                        continue;
                    if (ft.IsAbstract || ft.IsInterface || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))
                        continue;
                    object v = Resolve(c, f, ft, asset);
                    if (v != null)
                        f.SetValue(c, v);
                }
            }
        }

        // Prefabs whose shape the game looks up by name (children found by path): the host builds them into the template.
        public static readonly Dictionary<string, Action<GameObject>> PrefabBuilders = new Dictionary<string, Action<GameObject>>();

        // An array of objects or components that a scene would fill gets ArrayLength children named field[i]; other arrays are empty.
        const int ArrayLength = 10;

        static Array NewArray(Component owner, string name, Type et)
        {
            bool wired = et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !et.IsAbstract && InstanceProperty(et) == null;
            // Unity turns a null serialized array into an empty one. Here an array of GameObjects,
            // or of concrete components with no static Instance, gets ten new children instead.
            Array array = Array.CreateInstance(et, wired ? ArrayLength : 0);
            for (int i = 0; i < array.Length; i++)
                array.SetValue(NewChild(owner, name + "[" + i + "]", et), i);
            return array;
        }

        static bool IsAsset(GameObject go) { return go.transform.root.gameObject.m_asset; }

        static PropertyInfo InstanceProperty(Type ft)
        {
            return ft.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        }

        static object Resolve(Component owner, FieldInfo f, Type ft, bool asset)
        {
            if (ft != typeof(GameObject) && ft != typeof(Transform))
            {
                for (int i = s_wiring.Count - 1; i >= 0; i--)
                    if (ft.IsInstanceOfType(s_wiring[i]) && IsAsset(s_wiring[i].gameObject) == asset)
                        return s_wiring[i];
                for (Transform t = owner.transform; t != null; t = t.m_parent)
                    foreach (Component c in t.gameObject.m_components)
                        if (!c.m_destroyed && ft.IsInstanceOfType(c))
                            return c;
                if (InstanceProperty(ft) != null)
                {
                    // Prefabs cannot point at scene objects: a singleton field of a template is filled on its copies.
                    if (!asset)
                        s_pendingFields.Add(new KeyValuePair<Component, FieldInfo>(owner, f));
                    return null;
                }
            }
            return NewChild(owner, f.Name, ft);
        }

        static object NewChild(Component owner, string name, Type ft)
        {
            int depth = 0;
            for (Transform t = owner.transform.m_parent; t != null; t = t.m_parent)
                depth++;
            if (depth >= 6 || s_wiring.Count >= 32)
                return null;
            var child = new GameObject(name);
            child.transform.AttachTo(owner.transform);
            if (ft == typeof(GameObject))
                return child;
            if (ft == typeof(Transform))
                return child.transform;
            // a sprite that a scene wires is a tappable one: its object holds the button the game reaches by GetComponent
            if (ft.Name == "UISprite")
                child.AddComponent(ft.Assembly.GetType("UIButton"));
            return child.AddComponent(ft);
        }

        static void ResolveSingleton(Component owner, FieldInfo f)
        {
            if (owner.m_destroyed || f.GetValue(owner) is Object o && o)
                return;
            Type ft = f.FieldType;
            object v = null;
            if (s_resolving.Add(ft))
            {
                try
                {
                    v = InstanceProperty(ft).GetValue(null);
                }
                catch (Exception e)
                {
                    Errors.Add(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                }
                finally
                {
                    s_resolving.Remove(ft);
                }
            }
            if (!(v is Object instance && instance))
            {
                s_wiring.Add(owner);
                try
                {
                    v = NewChild(owner, f.Name, ft);
                }
                finally
                {
                    s_wiring.RemoveAt(s_wiring.Count - 1);
                }
            }
            if (v != null)
                f.SetValue(owner, v);
        }
        #endregion

        #region calls
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        // A method of the class (any visibility, nearest declaration first) named `name` and taking no argument.
        internal static MethodInfo FindMessage(Type type, string name)
        {
            string key = type.FullName + "|" + name;
            if (s_methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
                        found = m;
            s_methods[key] = found;
            return found;
        }

        static void CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m != null)
                Call(mb, m);
        }

        static void Call(MonoBehaviour mb, MethodInfo m)
        {
            // Exceptions are collected in Errors rather than logged. As in Unity, the loop goes on
            // with the next call.
            try
            {
                // A Start or other message declared as IEnumerator is invoked, but its enumerator
                // is dropped, so unlike in Unity it does not run as a coroutine.
                m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Errors.Add(e);
            }
        }
        #endregion
    }
}
