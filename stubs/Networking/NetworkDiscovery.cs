// Stand-in for Unity's UnityEngine.Networking.NetworkDiscovery LAN broadcast (engine not rebuilt).
// No other device is on the network: a server's broadcast reaches nobody and a client never
// receives a broadcast, so OnReceivedBroadcast is never called by the stand-in.
namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        public int broadcastPort = 47777;

        bool initialized;

        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }

        /// <summary>
        /// Always returns true and opens no socket here, while Unity's Initialize can fail and
        /// return false; StartAsServer, StartAsClient and StopBroadcast still refuse to work until
        /// this has been called.
        /// </summary>
        public bool Initialize()
        {
            initialized = true;
            return true;
        }

        public bool StartAsServer()
        {
            if (!Ready("StartAsServer")) return false;
            running = isServer = true;
            Debug.Log("NetworkDiscovery: broadcasting on port " + broadcastPort + " (no other device is reachable)");
            return true;
        }

        public bool StartAsClient()
        {
            if (!Ready("StartAsClient")) return false;
            running = isClient = true;
            Debug.Log("NetworkDiscovery: listening on port " + broadcastPort + " (no other device is reachable)");
            return true;
        }

        public void StopBroadcast()
        {
            if (!initialized)
            {
                Debug.LogError("NetworkDiscovery: StopBroadcast without Initialize");
                return;
            }
            if (!running) Debug.LogWarning("NetworkDiscovery: StopBroadcast while not running");
            running = isServer = isClient = false;
            initialized = false;
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        bool Ready(string what)
        {
            if (!initialized)
            {
                Debug.LogError("NetworkDiscovery: " + what + " without Initialize");
                return false;
            }
            if (running)
            {
                Debug.LogWarning("NetworkDiscovery: " + what + " while already running");
                return false;
            }
            return true;
        }
    }
}
