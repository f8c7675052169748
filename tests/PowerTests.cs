// The energy a team gathers and the powers it spends it on: each power's effect and its end.
using System;
using System.Linq;
using FixMath.NET;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test begins a fresh single-player match through Rig and fills the team's bar directly, with
/// IncreaseEnergy or SetEnergy, instead of waiting for grips in play.
/// </summary>
public class PowerTests
{
    [Fact]
    public void EnergyGrowsWithEachGripUpToFullAndOnlyAFullBarOfARealPowerIsUsed()
    {
        Rig.Start();
        Rig.SinglePlayer("Blaze");
        Game game = Rig.Game;
        Team team = game.LeftPlayer.Team;
        for (int i = 0; i < 9; i++) team.IncreaseEnergy(); // Burn Kitten: 5 a second, a step is 0.02 s
        // Nine increments of 0.1 each (5 a second times 0.02 s) leave the bar at 0.9, one short of
        // full.
        Assert.Equal(0.9, (double)team.Energy, 3);
        Assert.False(team.CanUsePower());
        Assert.DoesNotContain("LeftEnergy", Rig.Clickable);
        // Two more would reach 1.1, so the exact equality with one below shows the bar stops at
        // full.
        team.IncreaseEnergy();
        team.IncreaseEnergy();
        Assert.Equal(Fix64.One, team.Energy);
        Assert.True(team.CanUsePower());
        Assert.Contains("LeftEnergy", Rig.Clickable); // a full bar is the player's button
        game.RightPlayer.Team.SetEnergy(Fix64.One, false);
        Assert.DoesNotContain("RightEnergy", Rig.Clickable); // never the CPU's

        // Using the power empties the bar, and for Blaze the match switches to SelectingForPower
        // so a target can be picked.
        team.UsePower(team.Power.GetParameters());
        Assert.Equal(Fix64.Zero, team.Energy);
        Assert.Equal(GamePhase.SelectingForPower, game.Phase);
        game.SetKittensSkin(TeamSide.Left, "Blue"); // a kitten without a power
        team.SetEnergy(Fix64.One, false);
        // A full bar is no longer enough once the skin has no power, so CanUsePower depends on the
        // team's power as well as its energy.
        Assert.False(team.CanUsePower());
    }

    [Fact]
    public void BurnMudAndVinesMarkOneChosenEnemyUntilTheTurnEnds()
    {
        Rig.Start(seed: 2);
        Rig.SinglePlayer("Blaze");
        Game game = Rig.Game;
        Team team = game.LeftPlayer.Team;
        // Each entry pairs a skin with the flags its power leaves on the chosen enemy: Burn and
        // Mud make it transparent to the ball, Vines opaque.
        var powers = new (string skin, Func<Kitten, bool> marked)[]
        {
            ("Blaze", k => k.Burned && k.transparentToBall), ("Swampy", k => k.Smeared && k.transparentToBall), ("Jungle", k => k.Lianed && k.opaqueToBall),
        };
        // One kitten is moved and the ball tapped so the first turn is already playing when the
        // first power is used.
        Rig.Do("drag 0 5 0 1.9", "tap 0 0");
        foreach (var power in powers)
        {
            game.SetKittensSkin(TeamSide.Left, power.skin);
            Rig.Do("wait 0.2");
            team.SetEnergy(Fix64.One, false);
            Rig.Do("click LeftEnergy", "wait 0.6");
            // Ordering by negative distance puts the right-team kitten farthest from the ball
            // first.
            Kitten enemy = game.PoolKittens.Where(k => k.team == TeamSide.Right)
                .OrderBy(k => -Vector3.Distance(k.transform.position, Rig.Ball.transform.position)).First();
            Rig.TapOn(Rig.Kitten("KittenL4")); // not one's own kitten
            Assert.Equal(GamePhase.SelectingForPower, game.Phase);
            Rig.TapOn(enemy);
            Assert.True(power.marked(enemy), power.skin);
            // Marking the enemy lets the simulation run on.
            Assert.True(game.isPlayingSimulation);
            int goals = game.scoreLeftTeam + game.scoreRightTeam;
            Rig.WaitFor(() => game.scoreLeftTeam + game.scoreRightTeam > goals, 60, "the end of the turn");
            Assert.False(enemy.transparentToBall || enemy.opaqueToBall, power.skin);
            // PlayUntil kicks off again whenever the game is Ready, so the next power is used
            // during a running turn.
            Rig.PlayUntil(() => game.isPlayingSimulation, 20, "the next kick-off");
        }
    }

    [Fact]
    public void StoneWallRisesBeforeTheGoalAndFallsWhenTheBallHitsIt()
    {
        Rig.Start(seed: 2);
        Rig.SinglePlayer("Rockies");
        GameObject wall = GameObject.Find("StoneWallLeft");
        Vector3 rest = wall.transform.position;
        Rig.Do("tap 0 0", "wait 0.2");
        Rig.Game.LeftPlayer.Team.SetEnergy(Fix64.One, false);
        Rig.Do("click LeftEnergy");
        Assert.Equal(new Vector3(0, 0, rest.z), wall.transform.position); // in front of the left goal, play goes on
        Assert.True(Rig.Game.isPlayingSimulation);
        Ball ball = Rig.Ball;
        // From z = 19 at 25 a second, the ball reaches the raised wall well within the one second
        // allowed for the bounce.
        ball.Position = Rig.V(0, 19);
        ball.Velocity = Rig.V(0, 25);
        Rig.WaitFor(() => ball.Velocity.y < Fix64.Zero, 1, "the bounce");
        // The wall returning to where it stood at the start is the sign that the hit took it down.
        Rig.WaitFor(() => wall.transform.position == rest, 2, "the wall to go");
    }

    [Fact]
    public void FreezeHoldsTheBallForItsTeamToMoveAndTheKickOffThawsIt()
    {
        Rig.Start(seed: 2);
        Rig.SinglePlayer("Blaze");
        Game game = Rig.Game;
        game.SetKittensSkin(TeamSide.Left, "Frosty");
        Rig.Do("tap 0 0", "wait 0.5");
        Ball ball = Rig.Ball;
        // IceBlock is a child of the ball, shown while the ball is frozen.
        GameObject ice = ball.transform.Find("IceBlock").gameObject;
        game.LeftPlayer.Team.SetEnergy(Fix64.One, false);
        Rig.Do("click LeftEnergy");
        // The ball's position at the freeze is kept to show that the kitten's move does not push
        // it.
        FixedVector2 held = ball.Position;
        Assert.False(game.isPlayingSimulation);
        Assert.True(ice.activeSelf);
        Rig.WaitFor(() => game.Phase == GamePhase.MoveRestricted, 2, "the move");
        Assert.True(game.LeftPlayer.CanMove && game.LeftPlayer.CanKickOff);
        Assert.False(game.RightPlayer.CanMove || game.RightPlayer.CanKickOff);
        Rig.Do("drag 0 17 5 17", "wait 1");
        Assert.Equal(5f, Rig.Kitten("KittenL4").transform.position.x, 3);
        Assert.Equal(held, ball.Position);
        // Tapping the frozen ball is the kick-off: the simulation resumes and the ice is hidden.
        Rig.TapOn(ball);
        Rig.Do("wait 0.5");
        Assert.True(game.isPlayingSimulation);
        Assert.False(ice.activeSelf);
    }
}
