using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// Match discovered event for use with unity events
/// </summary>
[Serializable]
public class MatchDiscoveredEvent : UnityEvent<string>
{
}

/// <inheritdoc />
public class MyNetworkDiscovery : NetworkDiscovery
{
    public MatchDiscoveredEvent OnMatchDiscoveredCallback;

    /// <summary>
    /// Initializes the <see cref="MatchDiscoveredEvent"/> callback.
    /// </summary>
    private void Awake()
    {
        // Awake replaces any listeners assigned in the inspector, so listeners must be added at
        // runtime after Awake.
        OnMatchDiscoveredCallback = new MatchDiscoveredEvent();
    }

    /// <inheritdoc />
    public override void OnReceivedBroadcast(string fromAddress, string data)
    {
        // The broadcast payload is ignored; only the sender's address is passed on.
        OnMatchDiscoveredCallback.Invoke(fromAddress);
    }
}
