/*
 * Connects two players through Unity's online matchmaker or LAN discovery, then has GameNetwork
 * start the match. StartNetworking reads ConfigManager to choose the path. Online play joins a
 * listed match that has a free seat, or creates one. A LAN host broadcasts and starts hosting,
 * while a LAN client waits for a discovered address. On the server, players fill the left seat and
 * then the right, and the second player starts the match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.SceneManagement;

public class MyNetworkManager : NetworkManager
{
	[SerializeField]
	private GameNetwork gameManagerNet;

	[SerializeField]
	private GameObject networkingContainer;

	[SerializeField, Space]
	private bool overrideMode;

	[SerializeField]
	private GameMode modeOverride;

	[SerializeField]
	private MultiplayerGameMode mpModeOverride;

	[SerializeField]
	private LANGameMode lanModeOverride;

	private MyNetworkDiscovery discovery;

	private int playersCount;

	private MatchInfo currentMatch;

	private void Awake()
	{
		// Declaring Awake here hides NetworkManager's own non-public Awake, so it is found by
		// reflection and invoked first; if the lookup fails, that setup is skipped.
		Type type = typeof(NetworkManager);
		System.Reflection.MethodInfo method = type.GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		if (method != null)
		{
			method.Invoke(this, null);
		}
		// Inspector overrides replace the ConfigManager modes before anything below reads them.
		if (overrideMode)
		{
			ConfigManager.Instance.CurrentGameMode = modeOverride;
			ConfigManager.Instance.CurrentMultiplayerGameMode = mpModeOverride;
			ConfigManager.Instance.CurrentLANGameMode = lanModeOverride;
		}
		discovery = GetComponent<MyNetworkDiscovery>();
		if (!ConfigManager.Instance.UsingNetworking)
		{
			Destroy(networkingContainer);
			Destroy(gameObject);
		}
	}

	public void StartNetworking()
	{
		discovery.OnMatchDiscoveredCallback.AddListener(OnMatchDiscovered);
		if (ConfigManager.Instance.CurrentMultiplayerGameMode == MultiplayerGameMode.Online)
		{
			StartMatchMaker();
			// Asks for page 0 with up to ten results, no name filter and private matches filtered
			// out; the reply goes to OnMatchListReceived.
			matchMaker.ListMatches(0, 10, string.Empty, true, 0, 0, OnMatchListReceived);
		}
		else
		{
			discovery.Initialize();
			if (ConfigManager.Instance.CurrentLANGameMode == LANGameMode.Host)
			{
				discovery.StartAsServer();
				StartHost();
			}
			else
			{
				discovery.StartAsClient();
			}
		}
	}

	private void OnMatchListReceived(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
	{
		OnMatchList(success, extendedInfo, matches);
		bool joinedMatch = false;
		foreach (MatchInfoSnapshot current in matches)
		{
			// Only the first match with a free seat is joined; if none has room, or the list is
			// empty, a new match is created below.
			if (current.currentSize < current.maxSize)
			{
				joinedMatch = true;
				matchMaker.JoinMatch(current.networkId, string.Empty, string.Empty, string.Empty, 0, 0, MyOnMatchJoined);
				break;
			}
		}
		if (!joinedMatch)
		{
			// Creates a two-seat match named after the OS user, with no password.
			matchMaker.CreateMatch(Environment.UserName, 2u, true, string.Empty, string.Empty, string.Empty, 0, 0, MyOnMatchCreated);
		}
	}

	private void MyOnMatchJoined(bool success, string extendedInfo, MatchInfo match)
	{
		OnMatchJoined(success, extendedInfo, match);
		if (success)
		{
			currentMatch = match;
		}
	}

	private void MyOnMatchCreated(bool success, string extendedInfo, MatchInfo match)
	{
		OnMatchCreate(success, extendedInfo, match);
		if (success)
		{
			currentMatch = match;
		}
	}

	private void OnMatchDiscovered(string address)
	{
		if (!NetworkClient.active)
		{
			// The NetworkClient.active guard lets only the first discovered address start a
			// client; later broadcasts are ignored while it runs.
			networkAddress = address;
			StartClient();
		}
	}

	public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
	{
		PlayerNetwork player;
		string skin;
		// A count of 0 takes the left seat and skin override; any later count takes the right.
		if (playersCount == 0)
		{
			player = gameManagerNet.LeftPlayer;
			skin = gameManagerNet.gameManager.LeftTeamSkinOverride;
		}
		else
		{
			player = gameManagerNet.RightPlayer;
			skin = gameManagerNet.gameManager.RightTeamSkinOverride;
		}
		NetworkServer.AddPlayerForConnection(conn, player.gameObject, playerControllerId);
		// An empty override falls back to a random skin from the user profile.
		if (string.IsNullOrEmpty(skin))
		{
			skin = UserProfile.Instance.GetRandomSkinInfo(string.Empty, true, true).Name;
		}
		if (playersCount == 0)
		{
			gameManagerNet.gameManager.LeftPlayer.SelectedSkinName = skin;
		}
		if (playersCount == 1)
		{
			gameManagerNet.gameManager.RightPlayer.SelectedSkinName = skin;
		}
		playersCount++;
		// The match starts only when the count reaches exactly two: broadcasting stops and
		// StartMatch gets a random field index and both chosen skin names.
		if (playersCount == 2)
		{
			// The int overload excludes the upper bound, so the field index is 0 or 1.
			int fieldToUse = UnityEngine.Random.Range(0, 2);
			discovery.StopBroadcast();
			gameManagerNet.StartMatch(fieldToUse, gameManagerNet.gameManager.LeftPlayer.SelectedSkinName, gameManagerNet.gameManager.RightPlayer.SelectedSkinName);
		}
	}

	public override void OnServerDisconnect(NetworkConnection conn)
	{
		base.OnServerDisconnect(conn);
		gameManagerNet.ClientDisconnected(conn);
	}

	public override void OnClientDisconnect(NetworkConnection conn)
	{
		base.OnClientDisconnect(conn);
		gameManagerNet.ServerDisconnected(conn);
	}

	public void LeaveMatch()
	{
		// Only online sessions with a joined or created match drop the matchmaker connection; LAN
		// sessions do nothing here.
		if (ConfigManager.Instance.CurrentMultiplayerGameMode == MultiplayerGameMode.Online && currentMatch != null)
		{
			matchMaker.DropConnection(currentMatch.networkId, currentMatch.nodeId, 0, OnDropConnection);
		}
	}
}
