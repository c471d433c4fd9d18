// Stand-in for UNET (UnityEngine.Networking) as a host on one machine, written for this project;
// not Unity's code. Commands and client RPCs run here as plain calls; no game server is rebuilt.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkClient
    {
    }

    public class NetworkConnection
    {
        internal readonly List<GameObject> owned = new List<GameObject>();

        /// <summary>Destroys the objects of this connection's player.</summary>
        public void Disconnect()
        {
            foreach (GameObject go in owned.ToArray())
            {
                NetworkServer.Destroy(go);
            }
            owned.Clear();
        }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        [NonSerialized] internal NetworkConnection connection;
        [NonSerialized] internal bool spawned;
        [NonSerialized] internal bool networkDestroyed;

        public NetworkConnection connectionToClient { get { return connection; } }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] bool server, client, localPlayer, hookGuard;
        [NonSerialized] uint dirtyBits;
        [NonSerialized] internal object[] syncSnapshot;

        public bool isServer { get { return server; } }
        public bool isClient { get { return client; } }
        public bool isLocalPlayer { get { return localPlayer; } }

        protected bool syncVarHookGuard
        {
            get { return hookGuard; }
            set { hookGuard = value; }
        }

        protected uint syncVarDirtyBits { get { return dirtyBits; } }

        /// <summary>As the weaver's setter does: stores the value and marks it dirty. The value is
        /// noted as seen, so its hook is not called again at the end of the frame.</summary>
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!Equals(value, fieldValue))
            {
                dirtyBits |= dirtyBit;
            }
            fieldValue = value;
            int index = 0;
            for (uint b = dirtyBit; b > 1; b >>= 1)
            {
                index++;
            }
            if (syncSnapshot != null && index < syncSnapshot.Length)
            {
                syncSnapshot[index] = value;
            }
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }
        public virtual void OnNetworkDestroy() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        internal void SetRoles(bool localPlayer)
        {
            server = true;
            client = true;
            this.localPlayer = localPlayer;
        }
    }

    public sealed class NetworkServer
    {
        static readonly List<NetworkBehaviour> spawned = new List<NetworkBehaviour>();
        static readonly Dictionary<Type, FieldInfo[]> syncFields = new Dictionary<Type, FieldInfo[]>();

        public static bool localClientActive { get; internal set; }

        /// <summary>OnStartServer, then OnStartClient, as a host runs them.</summary>
        public static void Spawn(GameObject obj)
        {
            SpawnWithRoles(obj, null);
        }

        /// <summary>OnNetworkDestroy, then the object is destroyed at the end of the frame.</summary>
        public static void Destroy(GameObject obj)
        {
            Destroying(obj);
            Object.Destroy(obj);
        }

        internal static void SpawnWithRoles(GameObject obj, NetworkConnection connection)
        {
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            id.spawned = true;
            id.connection = connection;
            if (connection != null)
            {
                connection.owned.Add(obj);
            }
            NetworkBehaviour[] list = obj.GetComponents<NetworkBehaviour>();
            foreach (NetworkBehaviour b in list)
            {
                b.SetRoles(connection != null);
                spawned.Add(b);
            }
            Each(list, b => b.OnStartServer());
            Each(list, b => b.OnStartClient());
            if (connection != null)
            {
                Each(list, b => b.OnStartAuthority());
                Each(list, b => b.OnStartLocalPlayer());
            }
            foreach (NetworkBehaviour b in list)
            {
                b.syncSnapshot = Read(b);
            }
        }

        static void Each(NetworkBehaviour[] list, Action<NetworkBehaviour> call)
        {
            foreach (NetworkBehaviour b in list)
            {
                if (b.destroyed)
                {
                    continue;
                }
                try
                {
                    call(b);
                }
                catch (Exception e)
                {
                    EngineHost.Log(e);
                }
            }
        }

        internal static void Destroying(GameObject obj)
        {
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id == null || !id.spawned || id.networkDestroyed)
            {
                return;
            }
            id.networkDestroyed = true;
            NetworkBehaviour[] list = obj.GetComponents<NetworkBehaviour>();
            Each(list, b => b.OnNetworkDestroy());
            foreach (NetworkBehaviour b in list)
            {
                spawned.Remove(b);
            }
        }

        /// <summary>Called by StopHost: every spawned object leaves the network.</summary>
        internal static void Shutdown()
        {
            foreach (NetworkBehaviour b in spawned.ToArray())
            {
                if (!b.destroyed)
                {
                    Destroying(b.gameObject);
                }
            }
            spawned.Clear();
            localClientActive = false;
        }

        internal static void Reset()
        {
            spawned.Clear();
            localClientActive = false;
        }

        static FieldInfo[] SyncFields(Type type)
        {
            FieldInfo[] fields;
            if (!syncFields.TryGetValue(type, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                List<Type> chain = new List<Type>();
                for (Type t = type; t != typeof(NetworkBehaviour); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetCustomAttribute<SyncVarAttribute>() != null)
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                syncFields[type] = fields;
            }
            return fields;
        }

        static object[] Read(NetworkBehaviour b)
        {
            FieldInfo[] fields = SyncFields(b.GetType());
            object[] values = new object[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                values[i] = fields[i].GetValue(b);
            }
            return values;
        }

        /// <summary>After each frame, as a UNET client: for every SyncVar that changed and has a
        /// hook, the old value is put back and the hook gets the new one. What the hooks write on
        /// their own object is taken as seen, as the setter's guard would.</summary>
        internal static void RunHooks()
        {
            // On a host, UNET's weaver-made setter calls the hook as soon as the field is set.
            // Here hooks run only after the frame. Changes are found by comparing each field with
            // the value recorded at spawn or at the last check, over at most ten passes, so hooks
            // that change other SyncVars are also seen.
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (NetworkBehaviour b in spawned.ToArray())
                {
                    if (b.destroyed || b.syncSnapshot == null)
                    {
                        continue;
                    }
                    FieldInfo[] fields = SyncFields(b.GetType());
                    object[] now = Read(b);
                    for (int i = 0; i < fields.Length; i++)
                    {
                        if (Equals(now[i], b.syncSnapshot[i]))
                        {
                            continue;
                        }
                        any = true;
                        string hook = fields[i].GetCustomAttribute<SyncVarAttribute>().hook;
                        if (hook == null || !Equals(fields[i].GetValue(b), now[i]))
                        {
                            continue;
                        }
                        fields[i].SetValue(b, b.syncSnapshot[i]);
                        EngineHost.Call(b, hook, now[i]);
                    }
                    if (!b.destroyed)
                    {
                        b.syncSnapshot = Read(b);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public string networkAddress = "localhost";
        public string onlineScene;
        public string offlineScene;
        public GameObject playerPrefab;

        [NonSerialized] bool active;

        public bool isNetworkActive { get { return active; } }

        void Awake()
        {
            if (singleton != null && singleton != this)
            {
                Object.Destroy(gameObject);
                return;
            }
            singleton = this;
            Object.DontDestroyOnLoad(gameObject);
        }

        /// <summary>Loads the online scene, spawns its network objects, then the local player.</summary>
        public virtual NetworkClient StartHost()
        {
            active = true;
            NetworkServer.localClientActive = true;
            if (!string.IsNullOrEmpty(onlineScene))
            {
                SceneManager.LoadScene(onlineScene);
            }
            // UNET opens a listening server and a local client here. This stub opens no socket and
            // waits until the end of the frame to spawn the active scene objects that have a
            // NetworkIdentity and one player for a new connection.
            EngineHost.AtEndOfFrame(() =>
            {
                foreach (NetworkIdentity id in FindSceneIdentities())
                {
                    NetworkServer.Spawn(id.gameObject);
                }
                if (playerPrefab != null)
                {
                    GameObject player = Object.Instantiate(playerPrefab);
                    NetworkServer.SpawnWithRoles(player, new NetworkConnection());
                }
            });
            return new NetworkClient();
        }

        static List<NetworkIdentity> FindSceneIdentities()
        {
            List<NetworkIdentity> list = new List<NetworkIdentity>();
            foreach (GameObject go in EngineHost.live.ToArray())
            {
                NetworkIdentity id = go.GetComponent<NetworkIdentity>();
                if (id != null && !id.spawned && go.activeInHierarchy)
                {
                    list.Add(id);
                }
            }
            return list;
        }

        /// <summary>Every spawned object leaves the network, then the offline scene loads.</summary>
        public void StopHost()
        {
            NetworkServer.Shutdown();
            active = false;
            if (!string.IsNullOrEmpty(offlineScene))
            {
                SceneManager.LoadScene(offlineScene);
            }
        }

        /// <summary>Records the address it would join; no game server is rebuilt here.</summary>
        public NetworkClient StartClient()
        {
            // UNET would connect to networkAddress here. This stub only marks the manager active
            // and opens no connection.
            active = true;
            return new NetworkClient();
        }
    }

    public class NetworkDiscovery : MonoBehaviour
    {
        internal static readonly List<NetworkDiscovery> running = new List<NetworkDiscovery>();

        public int broadcastPort = 47777;
        public int broadcastVersion = 1;
        public int broadcastSubVersion = 1;
        public string broadcastData = "HELLO";

        [NonSerialized] bool initialized, asServer;

        public bool isServer { get { return asServer && running.Contains(this); } }
        public bool isClient { get { return !asServer && running.Contains(this); } }

        public bool Initialize()
        {
            // In UNET this sets up a transport host on broadcastPort. Here it opens no socket and
            // always returns true.
            initialized = true;
            return true;
        }

        public bool StartAsServer()
        {
            return Begin(true);
        }

        public bool StartAsClient()
        {
            return Begin(false);
        }

        bool Begin(bool server)
        {
            if (!initialized || running.Contains(this))
            {
                return false;
            }
            asServer = server;
            running.Add(this);
            return true;
        }

        public void StopBroadcast()
        {
            running.Remove(this);
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data)
        {
        }

        /// <summary>Once a frame each running client hears every running server of the same port,
        /// version and sub-version in this process, from a loopback address.</summary>
        internal static void DeliverBroadcasts()
        {
            foreach (NetworkDiscovery c in running.ToArray())
            {
                if (c.asServer || c.destroyed)
                {
                    continue;
                }
                foreach (NetworkDiscovery s in running.ToArray())
                {
                    if (s.asServer && !s.destroyed && s.broadcastPort == c.broadcastPort
                        && s.broadcastVersion == c.broadcastVersion && s.broadcastSubVersion == c.broadcastSubVersion)
                    {
                        try
                        {
                            c.OnReceivedBroadcast("::ffff:127.0.0.1", s.broadcastData);
                        }
                        catch (Exception e)
                        {
                            EngineHost.Log(e);
                        }
                    }
                }
            }
        }
    }

    public class NetworkWriter
    {
        /// <summary>
        /// Values are kept as boxed objects in write order, not encoded to bytes as in UNET. A
        /// reader that reads them in another order or as another type therefore throws an
        /// InvalidCastException instead of misreading bytes.
        /// </summary>
        internal readonly List<object> items = new List<object>();

        public void Write(string value)
        {
            items.Add(value);
        }

        public void WritePackedUInt32(uint value)
        {
            items.Add(value);
        }
    }

    public class NetworkReader
    {
        readonly Queue<object> items;

        public NetworkReader(NetworkWriter writer)
        {
            items = new Queue<object>(writer.items);
        }

        public string ReadString()
        {
            return (string)items.Dequeue();
        }

        public uint ReadPackedUInt32()
        {
            return (uint)items.Dequeue();
        }
    }
}
