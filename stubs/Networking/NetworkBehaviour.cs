// Stand-in for Unity's UnityEngine.Networking (UNET) behaviours, attributes and connections (engine not rebuilt).
// No code is generated from the attributes: this device is the host (server and its own client),
// so calling a [Command], [ClientRpc] or [TargetRpc] method simply runs it here.
using System;
using UnityEngine;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        /// <summary>Name of a one-parameter method of the same class called with the new value.</summary>
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkSettingsAttribute : Attribute
    {
        public float sendInterval = 0.1f;
    }

    /// <summary>A link between the server and one client.</summary>
    public class NetworkConnection
    {
        public int connectionId = -1;
        public string address;

        public NetworkConnection() { }

        public NetworkConnection(int connectionId, string address)
        {
            this.connectionId = connectionId;
            this.address = address;
        }

        public override string ToString()
        {
            return "connection(" + connectionId + ", " + address + ")";
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        // Not serialized: an Instantiate copy starts unspawned, as in Unity.
        internal bool m_IsServer, m_IsClient, m_IsLocalPlayer, m_HasAuthority, m_StartedServer, m_StartedClient;
        internal NetworkConnection m_ConnectionToClient;
        internal object[] m_SyncValues;

        public bool isServer { get { return m_IsServer; } }
        public bool isLocalPlayer { get { return m_IsLocalPlayer; } }
        /// <summary>On the server, the connection of the client that owns this player object.</summary>
        public NetworkConnection connectionToClient { get { return m_ConnectionToClient; } }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }

        internal void ResetNetworkState()
        {
            m_IsServer = m_IsClient = m_IsLocalPlayer = m_HasAuthority = m_StartedServer = m_StartedClient = false;
            m_ConnectionToClient = null;
            m_SyncValues = null;
        }
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    /// <summary>A message without content (the game sends no custom messages).</summary>
    public class EmptyMessage { }
}
