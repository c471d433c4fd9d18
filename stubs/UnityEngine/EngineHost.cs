// Stand-in for the Unity player loop, written for this project; not Unity API. The host program
// (and the tests) build scenes and prefabs through it and run the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        /// <summary>Exceptions the game threw inside engine callbacks; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static List<GameObject> loading;
        static int assetDepth;
        static bool inFrame;
        static float fixedAccumulator;

        #region host API
        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        /// <summary>Builds an asset (a prefab): its objects are not in the scene and never wake.
        /// With a path, Resources.Load(path) returns it.</summary>
        public static GameObject BuildPrefab(string resourcesPath, Func<GameObject> build)
        {
            assetDepth++;
            GameObject root;
            try
            {
                root = build();
            }
            finally
            {
                assetDepth--;
            }
            if (resourcesPath != null)
            {
                Resources.prefabs[resourcesPath] = root;
            }
            return root;
        }

        /// <summary>Runs one frame: Start, the fixed steps, Update, broadcasts, SyncVar hooks,
        /// then the destroys and scene loads of the frame.</summary>
        public static void RunFrame()
        {
            inFrame = true;
            Input.BeginFrame();
            fixedAccumulator += FrameTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Dispatch("FixedUpdate");
            }
            // Here deltaTime is fixed at 1/60 of a second for every frame, whatever time really
            // passes; Unity measures it from the real frame time.
            Time.deltaTime = FrameTime;
            Dispatch("Update");
            NetworkDiscovery.DeliverBroadcasts();
            NetworkServer.RunHooks();
            Flush();
            Input.EndFrame();
            inFrame = false;
        }

        public static void RunSeconds(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime)
            {
                RunFrame();
            }
        }

        /// <summary>The live behaviours, in the order they were added.</summary>
        public static MonoBehaviour[] Behaviours()
        {
            return behaviours.OfType<MonoBehaviour>().ToArray();
        }

        /// <summary>Physics does not run: a host sends a trigger to the behaviours of an object.</summary>
        public static void SendTriggerEnter(GameObject target, Collider other)
        {
            foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
            {
                Call(b, "OnTriggerEnter", other);
            }
        }

        /// <summary>Destroys every object and forgets scenes, prefabs and network state.</summary>
        public static void Reset()
        {
            NetworkServer.Reset();
            NetworkDiscovery.running.Clear();
            foreach (GameObject go in live.ToArray())
            {
                if (go.transform.parentTf == null)
                {
                    DestroyNow(go);
                }
            }
            live.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            endOfFrame.Clear();
            sceneBuilders.Clear();
            Resources.prefabs.Clear();
            Input.Clear();
            Errors.Clear();
            Application.quitRequested = false;
            SteamManager.woken = false;
            Steamworks.SteamUserStats.Clear();
            fixedAccumulator = 0;
            inFrame = false;
        }
        #endregion

        #region scenes
        internal static void LoadScene(string name)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build))
            {
                // An unregistered name throws here, at the call; Unity logs an error instead of
                // throwing.
                throw new ArgumentException("scene not registered: " + name);
            }
            AtEndOfFrame(() =>
            {
                foreach (GameObject go in live.ToArray())
                {
                    if (!go.destroyed && go.transform.parentTf == null && !go.persistent)
                    {
                        DestroyNow(go);
                    }
                }
                loading = new List<GameObject>();
                try
                {
                    build();
                }
                finally
                {
                    List<GameObject> loaded = loading;
                    loading = null;
                    foreach (GameObject go in loaded)
                    {
                        if (go.activeInHierarchy)
                        {
                            WakeObject(go);
                        }
                    }
                }
            });
        }

        /// <summary>Runs at the end of the current frame, or at once outside a frame.</summary>
        internal static void AtEndOfFrame(Action a)
        {
            if (inFrame)
            {
                endOfFrame.Add(a);
            }
            else
            {
                a();
            }
        }
        #endregion

        #region object registry
        internal static void Created(GameObject go)
        {
            if (assetDepth > 0)
            {
                go.asset = true;
                return;
            }
            live.Add(go);
            if (loading != null)
            {
                loading.Add(go);
            }
        }

        internal static void Added(GameObject go, Component c)
        {
            if (go.asset || !(c is Behaviour))
            {
                return;
            }
            behaviours.Add((Behaviour)c);
            if (loading == null && go.activeInHierarchy)
            {
                Awake(c);
            }
        }

        internal static void Reparented(Transform t)
        {
            bool asset = t.parentTf != null && t.parentTf.owner.asset;
            if (asset && !t.owner.asset)
            {
                foreach (Transform x in t.owner.GetComponentsInChildren<Transform>(true))
                {
                    x.owner.asset = true;
                    live.Remove(x.owner);
                    foreach (Component c in x.owner.components)
                    {
                        behaviours.Remove(c as Behaviour);
                    }
                }
            }
        }

        internal static void Wake(GameObject go)
        {
            if (go.asset || loading != null)
            {
                return;
            }
            foreach (Transform t in go.GetComponentsInChildren<Transform>(false))
            {
                WakeObject(t.owner);
            }
        }

        static void WakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Awake(c);
            }
        }

        static void Awake(Component c)
        {
            if (c.awoken || c.destroyed)
            {
                return;
            }
            c.awoken = true;
            if (c is MonoBehaviour)
            {
                // Only Awake is sent when a component wakes; Unity also sends OnEnable right after
                // Awake to an enabled behaviour on an active object.
                Call(c, "Awake");
            }
        }
        #endregion

        #region destroy
        internal static void DestroyLater(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                // A Transform given here destroys its whole GameObject; Unity does not destroy a
                // Transform component and logs an error instead.
                if (c is Transform)
                {
                    go = c.gameObject;
                }
                else
                {
                    DestroyComponent(c);
                    return;
                }
            }
            Transform[] all = go.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in all)
            {
                NetworkServer.Destroying(t.owner);
            }
            foreach (Transform t in all)
            {
                foreach (Component c in t.owner.components.ToArray())
                {
                    DestroyComponent(c);
                }
            }
            foreach (Transform t in all)
            {
                t.owner.destroyed = true;
                live.Remove(t.owner);
            }
            if (go.transform.parentTf != null)
            {
                go.transform.parentTf.children.Remove(go.transform);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            // Only OnDestroy is sent here; Unity first sends OnDisable to a behaviour that is
            // enabled and active when it is destroyed.
            if (c.awoken && c is MonoBehaviour)
            {
                Call(c, "OnDestroy");
            }
            c.destroyed = true;
            if (!(c is Transform))
            {
                c.owner.components.Remove(c);
            }
            behaviours.Remove(c as Behaviour);
        }

        static void Flush()
        {
            while (pendingDestroy.Count > 0 || endOfFrame.Count > 0)
            {
                while (pendingDestroy.Count > 0)
                {
                    Object o = pendingDestroy[0];
                    pendingDestroy.RemoveAt(0);
                    DestroyNow(o);
                }
                if (endOfFrame.Count > 0)
                {
                    Action a = endOfFrame[0];
                    endOfFrame.RemoveAt(0);
                    inFrame = false;
                    try
                    {
                        a();
                    }
                    catch (Exception e)
                    {
                        Log(e);
                    }
                    inFrame = true;
                }
            }
        }
        #endregion

        #region messages
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo m;
            if (messageCache.TryGetValue((type, name), out m))
            {
                return m;
            }
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name)
                    {
                        m = mi;
                        break;
                    }
                }
            }
            messageCache[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message (or hook) method found by name, logging what it throws.</summary>
        internal static void Call(object target, string name, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        internal static void Log(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        static bool Runs(Behaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void Dispatch(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!Runs(b))
                {
                    continue;
                }
                // Start is sent lazily, just before a behaviour's first FixedUpdate or Update
                // call. A behaviour earlier in the list can therefore get that message before a
                // later one has started. Unity calls Start for the scripts of a loaded scene
                // before any of them gets FixedUpdate or Update.
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                    if (!Runs(b))
                    {
                        continue;
                    }
                }
                Call(b, message);
            }
        }
        #endregion

        #region instantiate
        /// <summary>Deep-copies the object tree of a GameObject or component, its serialized fields
        /// and the references inside it, then wakes the copy.</summary>
        internal static Object Clone(Object original, Transform parent, bool placed, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CopyTree(src, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            Transform t = copy.transform;
            if (parent != null)
            {
                t.SetParentInternal(parent, false);
            }
            if (placed)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            if (!copy.asset)
            {
                Wake(copy);
            }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            Transform st = src.transform;
            Transform tt = (Transform)Activator.CreateInstance(st.GetType(), true);
            GameObject copy = new GameObject(src.name, tt);
            copy.tag = src.tag;
            copy.layer = src.layer;
            copy.activeSelfFlag = src.activeSelfFlag;
            tt.localPosition = st.localPosition;
            tt.localRotation = st.localRotation;
            tt.localScale = st.localScale;
            if (tt is RectTransform)
            {
                ((RectTransform)tt).sizeDelta = ((RectTransform)st).sizeDelta;
                ((RectTransform)tt).anchoredPosition = ((RectTransform)st).anchoredPosition;
            }
            map[src] = copy;
            map[st] = tt;
            Created(copy);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
                if (!copy.asset && cc is Behaviour)
                {
                    behaviours.Add((Behaviour)cc);
                }
            }
            foreach (Transform child in st.children)
            {
                GameObject cg = CopyTree(child.owner, map);
                cg.transform.parentTf = tt;
                tt.children.Add(cg.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    object v = f.GetValue(from);
                    if (engine || Serializable(f.FieldType))
                    {
                        f.SetValue(to, MapValue(v, map));
                    }
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            // Any struct counts as serializable here even without [Serializable]; Unity copies a
            // field of a custom struct type only when that struct is marked [Serializable].
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object MapValue(object v, Dictionary<object, object> map)
        {
            // A null field stays null in the copy; Unity's serializer fills a null field of a
            // [Serializable] class type with a new instance.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
            {
                return v;
            }
            object mapped;
            if (v is Object)
            {
                return map.TryGetValue(v, out mapped) ? mapped : v;
            }
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(MapValue(a.GetValue(i), map), i);
                }
                return a;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in (IList)v)
                {
                    list.Add(MapValue(x, map));
                }
                return list;
            }
            if (!v.GetType().IsValueType && v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().Assembly != typeof(object).Assembly)
            {
                object c = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, c, map);
                return c;
            }
            return v;
        }
        #endregion
    }
}
