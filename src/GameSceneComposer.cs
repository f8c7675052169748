/*
 * Wires the in-game HUD to the game when the scene loads. It forwards the load to the game and
 * sets the HUD mode. The left team skin's power alone picks the score panel: energy bars for both
 * sides are bound to the players and teams only when that power is not NonPower. Game.Initialize
 * runs last, after the HUD wiring.
 */
using UnityEngine;

public class GameSceneComposer : SceneComposer {
    protected override void OnSceneLoaded ()
    {
    }

    protected override void OnSceneLoaded (string sceneName)
    {
        game.hud = FindObjectOfType<InGameHUD> ();
        game.OnSceneLoaded (sceneName);

        game.hud.GameMode = ConfigManager.Instance.CurrentGameMode;

        if (ConfigManager.Instance.LeftTeamSkin.Power == PowerType.NonPower) {
            game.hud.EnergyScores.SetActive (false);
            game.hud.NormalScores.SetActive (true);
        } else {
            game.hud.EnergyScores.SetActive (true);
            game.hud.NormalScores.SetActive (false);

            // Kitten.EmitEnergyParticles checks for this EnergyBar, so without power mode no
            // energy particles are emitted.
            game.LeftPlayer.Team.EnergyBar = game.hud.LeftEnergy;
            game.hud.LeftEnergy.Player = game.LeftPlayer;
            game.hud.leftFace.sprite = ConfigManager.Instance.LeftTeamSkin.ScoreThumbnail;

            game.RightPlayer.Team.EnergyBar = game.hud.RightEnergy;
            game.hud.RightEnergy.Player = game.RightPlayer;
            game.hud.rightFace.sprite = ConfigManager.Instance.RightTeamSkin.ScoreThumbnail;
        }

        game.Initialize ();
    }
    [SerializeField]
    private Game game;
}
