// Stand-in for Unity's UnityEngine.Networking.Match matchmaking client (engine not rebuilt).
// The matchmaking service is never reachable: every request answers, on the next frame through
// its callback, success = false with an "unavailable" extendedInfo (and an empty match list).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public enum NodeID : ushort { Invalid = 0 }
}

namespace UnityEngine.Networking.Match
{
    /// <summary>A match this device created or joined.</summary>
    public class MatchInfo
    {
        public NetworkID networkId { get; internal set; } = NetworkID.Invalid;
        public NodeID nodeId { get; internal set; } = NodeID.Invalid;
    }

    /// <summary>One entry of a match list.</summary>
    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; internal set; } = NetworkID.Invalid;
        public int maxSize { get; internal set; }
        public int currentSize { get; internal set; }
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        public const string Unavailable = "Matchmaking service unavailable (no network service is reachable)";

        public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter,
            bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain,
            DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            return Answer(() => callback(false, Unavailable, new List<MatchInfoSnapshot>()));
        }

        public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword,
            string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain,
            DataResponseDelegate<MatchInfo> callback)
        {
            return Answer(() => callback(false, Unavailable, null));
        }

        public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForClient, int requestDomain,
            DataResponseDelegate<MatchInfo> callback)
        {
            return Answer(() => callback(false, Unavailable, null));
        }

        public Coroutine DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback)
        {
            return Answer(() => callback(false, Unavailable));
        }

        // The request "travels" for one frame; destroying this object first drops the answer, as in Unity.
        Coroutine Answer(Action answer)
        {
            return StartCoroutine(AnswerNextFrame(answer));
        }

        static IEnumerator AnswerNextFrame(Action answer)
        {
            yield return null;
            if (answer != null) answer();
        }
    }
}
