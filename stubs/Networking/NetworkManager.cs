// Stand-in for Unity's UnityEngine.Networking NetworkManager, NetworkServer and NetworkClient (engine not rebuilt).
// No other device is reachable: StartHost makes this device the server and its own client;
// StartClient to an address never connects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    /// <summary>Static networking state, cleared by Engine.Reset and NetworkManager.Shutdown.</summary>
    internal static class NetworkState
    {
        internal static bool serverActive, clientActive;
        internal static NetworkManager singleton;
        internal static NetworkConnection localConnection;
        internal static readonly List<NetworkBehaviour> spawned = new List<NetworkBehaviour>();

        static readonly Dictionary<Type, KeyValuePair<FieldInfo, MethodInfo>[]> hooks =
            new Dictionary<Type, KeyValuePair<FieldInfo, MethodInfo>[]>();

        static NetworkState()
        {
            Engine.OnReset += Clear;
            Engine.OnFrame += RunSyncVarHooks;
        }

        internal static void Clear()
        {
            foreach (NetworkBehaviour b in spawned)
                if (b != null) b.ResetNetworkState();
            spawned.Clear();
            serverActive = clientActive = false;
            localConnection = null;
            singleton = null;
        }

        internal static void Call(Action callback, string what)
        {
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); Debug.LogError("Networking: exception in " + what); }
        }

        // Without generated setters a SyncVar assignment cannot be seen when it happens: once a
        // frame the host compares each spawned object's SyncVar fields with their last values and
        // calls the hook of each that changed (Unity's host calls the hook on assignment).
        static void RunSyncVarHooks()
        {
            if (!serverActive) return;
            foreach (NetworkBehaviour b in spawned.ToArray())
            {
                if (b == null || b.m_SyncValues == null) continue;
                var list = HooksOf(b.GetType());
                for (int i = 0; i < list.Length; i++)
                {
                    object value = list[i].Key.GetValue(b);
                    if (Equals(value, b.m_SyncValues[i])) continue;
                    b.m_SyncValues[i] = value;
                    MethodInfo hook = list[i].Value;
                    if (hook == null) continue;
                    try { hook.Invoke(b, new[] { value }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
            }
        }

        internal static void RecordSyncVars(NetworkBehaviour b)
        {
            var list = HooksOf(b.GetType());
            b.m_SyncValues = new object[list.Length];
            for (int i = 0; i < list.Length; i++)
                b.m_SyncValues[i] = list[i].Key.GetValue(b);
        }

        static KeyValuePair<FieldInfo, MethodInfo>[] HooksOf(Type type)
        {
            KeyValuePair<FieldInfo, MethodInfo>[] list;
            if (hooks.TryGetValue(type, out list)) return list;
            var found = new List<KeyValuePair<FieldInfo, MethodInfo>>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    var attr = (SyncVarAttribute)Attribute.GetCustomAttribute(f, typeof(SyncVarAttribute));
                    if (attr == null) continue;
                    MethodInfo hook = string.IsNullOrEmpty(attr.hook) ? null : t.GetMethod(attr.hook, flags, null, new[] { f.FieldType }, null);
                    if (!string.IsNullOrEmpty(attr.hook) && hook == null)
                        Debug.LogError("SyncVar hook " + attr.hook + " not found in " + t.Name);
                    found.Add(new KeyValuePair<FieldInfo, MethodInfo>(f, hook));
                }
            }
            list = found.ToArray();
            hooks[type] = list;
            return list;
        }
    }

    public static class NetworkServer
    {
        public static bool active { get { return NetworkState.serverActive; } }

        /// <summary>Starts the server and spawns the networked objects of the loaded scenes (OnStartServer).</summary>
        internal static void Start()
        {
            NetworkState.serverActive = true;
            foreach (NetworkBehaviour b in Object.FindObjectsOfType<NetworkBehaviour>())
                Spawn(b);
        }

        internal static void Spawn(NetworkBehaviour b)
        {
            if (b.m_StartedServer) return;
            b.m_StartedServer = true;
            b.m_IsServer = true;
            NetworkState.spawned.Add(b);
            NetworkState.RecordSyncVars(b);
            NetworkState.Call(b.OnStartServer, b.GetType().Name + ".OnStartServer");
        }

        internal static void StartClientOn(NetworkBehaviour b)
        {
            if (b.m_StartedClient) return;
            b.m_StartedClient = true;
            b.m_IsClient = true;
            NetworkState.Call(b.OnStartClient, b.GetType().Name + ".OnStartClient");
        }

        /// <summary>
        /// Makes player the player object of conn: its NetworkBehaviours are spawned, owned by conn,
        /// and, conn being this host's own client, they become the local player (OnStartClient if not
        /// yet, then OnStartLocalPlayer).
        /// </summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            // Unity also refuses a player without a NetworkIdentity. This stub checks for none, so
            // a player with no NetworkBehaviour still gives true.
            if (!active || conn == null || player == null)
            {
                Debug.LogError("AddPlayerForConnection: server not active, or no connection or player");
                return false;
            }
            bool local = conn == NetworkState.localConnection;
            foreach (NetworkBehaviour b in player.GetComponents<NetworkBehaviour>())
            {
                Spawn(b);
                b.m_ConnectionToClient = conn;
                if (!local) continue;
                b.m_IsLocalPlayer = true;
                b.m_HasAuthority = true;
                StartClientOn(b);
                NetworkState.Call(b.OnStartLocalPlayer, b.GetType().Name + ".OnStartLocalPlayer");
            }
            return true;
        }
    }

    public class NetworkClient
    {
        /// <summary>True once a client has been started on this device.</summary>
        public static bool active { get { return NetworkState.clientActive; } }

        public NetworkConnection connection { get; internal set; }
    }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public NetworkMatch matchMaker;

        [NonSerialized] public NetworkClient client;
        [NonSerialized] public List<MatchInfoSnapshot> matches;
        [NonSerialized] public MatchInfo matchInfo;

        // Private as in Unity: a subclass defining Awake calls it by reflection (MyNetworkManager does).
        private void Awake()
        {
            NetworkState.singleton = this;
        }

        /// <summary>Starts the server and this device's own client, which connects at once.</summary>
        public virtual NetworkClient StartHost()
        {
            if (NetworkServer.active)
            {
                Debug.LogWarning("NetworkManager: host already started");
                return client;
            }
            // Unlike Unity, this stub calls none of the manager's OnStartHost, OnStartServer or
            // OnStartClient.
            Debug.Log("NetworkManager: host started on port " + networkPort);
            NetworkServer.Start();
            var conn = new NetworkConnection(0, "localClient");
            NetworkState.localConnection = conn;
            NetworkState.clientActive = true;
            client = new NetworkClient { connection = conn };
            foreach (NetworkBehaviour b in NetworkState.spawned.ToArray())
                if (b != null) NetworkServer.StartClientOn(b);
            NetworkState.Call(() => OnServerConnect(conn), "OnServerConnect");
            NetworkState.Call(() => OnClientConnect(conn), "OnClientConnect");
            return client;
        }

        /// <summary>Starts a client towards networkAddress; no other device is reachable, so it never connects.</summary>
        public NetworkClient StartClient()
        {
            NetworkState.clientActive = true;
            // The client gets no connection here, so OnClientConnect never runs for it. In Unity,
            // a client gets a connection once it connects.
            client = new NetworkClient();
            Debug.Log("NetworkManager: connecting to " + networkAddress + ":" + networkPort + " (no other device is reachable)");
            return client;
        }

        public void StartMatchMaker()
        {
            if (matchMaker == null)
                matchMaker = gameObject.AddComponent<NetworkMatch>();
        }

        /// <summary>Ends all networking of this device (server, client) and forgets the manager.</summary>
        public static void Shutdown()
        {
            NetworkState.Clear();
        }

        public virtual void OnServerConnect(NetworkConnection conn) { }

        /// <summary>
        /// Empty in this stub, unlike Unity, which destroys the player objects of conn.
        /// </summary>
        public virtual void OnServerDisconnect(NetworkConnection conn) { }

        /// <summary>Adds a player for this client, as Unity's does (auto-create player).</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            // Unity's version first marks the client ready and adds the player only when
            // autoCreatePlayer is set. This stub has neither step and adds a player for the host's
            // own connection only.
            if (NetworkServer.active && conn == NetworkState.localConnection)
                OnServerAddPlayer(conn, 0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            if (client != null && client.connection == conn)
            {
                client = null;
                NetworkState.clientActive = false;
            }
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            // Always an error here, unlike Unity, which instantiates playerPrefab and calls
            // AddPlayerForConnection when one is set.
            Debug.LogError("NetworkManager: no player prefab to add for " + conn);
        }

        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
        {
            matches = matchList;
        }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success)
            {
                Debug.LogError("NetworkManager: create match failed: " + extendedInfo);
                return;
            }
            this.matchInfo = matchInfo;
            StartHost();
        }

        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success)
            {
                Debug.LogError("NetworkManager: join match failed: " + extendedInfo);
                return;
            }
            this.matchInfo = matchInfo;
            StartClient();
        }

        public virtual void OnDropConnection(bool success, string extendedInfo)
        {
            if (!success)
                Debug.LogWarning("NetworkManager: drop connection failed: " + extendedInfo);
        }
    }
}
