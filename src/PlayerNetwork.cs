/*
 * Networks one player's match actions with UNET. Local calls go to the server as Commands, and the
 * server validates them or forwards them to the Game. ClientRpc and TargetRpc calls then push the
 * results back, so each client updates its own Game and team. The player's name is a SyncVar whose
 * hook updates the displayed name. The opponent's team transforms are also sent to each client,
 * which reports itself synched once it has applied them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class PlayerNetwork : NetworkBehaviour {

	[SyncVar (hook = "SetName")]
	public string Name;
	[SerializeField]
	Game gameManager;
	[SerializeField]
	Player player;

	public bool Ready;
	public bool Synched;
	public Vector3[] Positions;
	public Quaternion[] Rotations;

	void Awake () {
		// Registers this component on the Player, so game code can reach the network layer through
		// it.
		player.PlayerNet = this;
	}

	void SetName (string newName) {
		// With a hook the SyncVar is not assigned by itself; the hook keeps the value.
		Name = newName;
		// Only the displayed name falls back to the localized guest label, and the stored Name
		// stays empty.
		if (newName == string.Empty) newName = SmartLocalization.LanguageManager.Instance.GetTextValue ("[Guest]");
		gameManager.SetPlayerName (player.Team.Side, newName);
	}

	void SetTeamSkin (string skinName) {
		player.SelectedSkinName = skinName;
		gameManager.SetKittensSkin (player.Team.Side, skinName);
	}

	public override void OnStartClient () {
		base.OnStartClient ();
		// Applies the name already held at spawn to the Game on each client.
		SetName (Name);
	}

	public override void OnStartLocalPlayer () {
		base.OnStartLocalPlayer ();
		// A player who is not authenticated sends an empty name, which is then shown as the guest
		// label.
		string playerName = Social.localUser.authenticated ? Social.localUser.userName : string.Empty;
		CmdSetName (playerName);
	}

	[Command]
	void CmdSetName (string playerName) {
		Name = playerName;
	}

	public void SetReady (Kitten[] kittens) {
		// These are parallel arrays: index i holds the position and rotation of kitten i.
		Vector3[] positions = new Vector3[kittens.Length];
		Quaternion[] rotations = new Quaternion[kittens.Length];
		for (int i = 0; i < kittens.Length; i++) {
			positions [i] = kittens [i].transform.position;
			rotations [i] = kittens [i].transform.rotation;
		}
		CmdSetReady (positions, rotations);
	}
	//This function is called on the Client, but invoked on the Server
	[Command]
	void CmdSetReady (Vector3[] positions, Quaternion[] rotations) {
		gameManager.SetPlayerReady (this, positions, rotations);
	}

	public void KickOff () {
		CmdKickOff ();
	}

	[Command]
	void CmdKickOff () {
		gameManager.GameNet.KickOff ();
	}

	public void MatchEnded (TeamSide winnerSide) {
		RpcMatchEnded (winnerSide);
	}

	[ClientRpc]
	void RpcMatchEnded (TeamSide winnerSide) {
		gameManager.EndGame ();
		gameManager.SetWinner (winnerSide);
	}

	public void LeaveMatch () {
		CmdLeaveMatch ();
	}

	[Command]
	void CmdLeaveMatch () {
		gameManager.GameNet.OnPlayerLeft (player);
	}

	//Called on player, invoked on Server
	public void EnergyBarClicked () {
		CmdEnergyBarClicked ();
	}

	[Command]
	void CmdEnergyBarClicked () {
		if (!player.Team.CanUsePower ()) return;
		string powerParameters = player.Team.Power.GetParameters ();
		// The server picks the power parameters once and every client applies the same string, so
		// the power has the same effect everywhere.
		RpcUsePower (powerParameters);
	}

	[ClientRpc]
	void RpcUsePower (string powerParameters) {
		player.Team.UsePower (powerParameters);
	}

	public void SetEnergy (long rawEnergy) {
		RpcSetEnergy (rawEnergy);
	}

	[ClientRpc]
	void RpcSetEnergy (long energy) {
		// Energy travels as the raw fixed-point value, so clients rebuild the exact Fix64 without
		// float rounding.
		player.Team.SetEnergy (FixMath.NET.Fix64.FromRaw(energy), true);
	}

	public void SyncTeamTransforms (Vector3[] positions, Quaternion[] rotations) {
		TargetSyncTeamTransforms (connectionToClient, positions, rotations);
	}

	[TargetRpc]
	void TargetSyncTeamTransforms (NetworkConnection target, Vector3[] positions, Quaternion[] rotations) {
		StartCoroutine (SyncTeamCoroutine (positions, rotations));
	}

	IEnumerator SyncTeamCoroutine (Vector3[] positions, Quaternion[] rotations) {
		// The received transforms belong to the opponent, so they are applied to the side opposite
		// this player's team.
		gameManager.SetTeamTransforms (player.Team.Side == TeamSide.Left ? TeamSide.Right : TeamSide.Left, positions, rotations, true);

		yield return new WaitForSeconds (1f);

		CmdSetPlayerSynched ();
	}

	[Command]
	void CmdSetPlayerSynched () {
		gameManager.SetPlayerSynched (this);
	}

	public void SelectKittenForPower (Kitten kitten) {
		CmdSelectKittenForPower (kitten.name);
	}

	[Command]
	void CmdSelectKittenForPower (string name) {
		if (string.IsNullOrEmpty (name)) return;
		GameObject kittenObject = GameObject.Find (name);
		Kitten kitten = kittenObject != null ? kittenObject.GetComponent<Kitten> () : null;
		if (kitten == null) return;
		Game.selectForPowerAction (kitten);
		KickOff ();
		RpcSelectKittenForPower (name);
	}

	[ClientRpc]
	void RpcSelectKittenForPower (string name) {
		// On a host the server already ran the selection and the kick-off in the Command, so it
		// skips them here.
		if (isServer) return;
		Game.selectForPowerAction (GameObject.Find (name).GetComponent<Kitten> ());
		KickOff ();
	}
}
