// Rules of play the match rests on: the kittens' force on the ball, the ball's bounces and goals, placement and undo,
// who may act in each phase, the end of a match, the CPU's choice of move and the Voronoi regions.
using System.Collections.Generic;
using System.Linq;
using FixMath.NET;
using UnityEngine;
using Xunit;

public class MatchRuleTests
{
    [Fact]
    public void KittenPullsTheBallThenGripsItAndShootsAlongItsFacingForHalfASecond()
    {
        Rig.Start();
        Rig.SinglePlayer();
        Kitten k = Rig.Kitten("KittenL1"); // faces 180 degrees: it shoots towards -z
        Rig.Ball.Position = Rig.V(0, 0);
        k.SetInRandomPos(new Vector3(0, 0, 3));
        k.UpdateForce();
        Assert.False(k.isDampening); // attraction: 1000 * 20 / d^2 along (kitten - ball) / d, d padded by 0.5
        Assert.Equal(0, (double)k.lastForce.x, 3);
        Assert.Equal(1000 * 20 / (3.5 * 3.5) * 3 / 3.5, (double)k.lastForce.y, 1);

        k.SetInRandomPos(new Vector3(0, 0, 0.8f)); // nearer than 1: the grip
        k.UpdateForce();
        Assert.True(k.isDampening);
        double shot = (double)k.lastForce.y;
        Assert.Equal(-1000 * 20 * 1.2 / (1.3 * 1.3), shot, 0);
        int steps = 1;
        while (k.lastForce.y < Fix64.Zero && steps < 100) { k.UpdateForce(); steps++; }
        Assert.InRange(steps, 26, 27); // 0.5 s of 0.02 s steps shooting, then it pulls again
        k.UpdateForce();
        Assert.True(k.isDampening); // the next grip's shot is 1.2 times stronger
        Assert.Equal(shot * 1.2, (double)k.lastForce.y, 0);
    }

    [Fact]
    public void BallBouncesOffWallsAndVinesAndAGoalCountsForTheOtherSide()
    {
        Rig.Start();
        Rig.SinglePlayer();
        Game game = Rig.Game;
        Ball ball = Rig.Ball;
        game.isPlayingSimulation = true; // collisions count only while the simulation plays
        ball.Position = Rig.V(14.8, 0);
        ball.Velocity = Rig.V(20, 3);
        ball.UpdatePhysics(null);
        Assert.Equal(Rig.V(-20, 3), ball.Velocity);
        ball.UpdatePhysics(null); // still inside the wall, now heading out of it: no second bounce
        Assert.Equal(Rig.V(-20, 3), ball.Velocity);

        Kitten k = Rig.Kitten("KittenL1"); // at (0, 5)
        k.Lianed = true;
        ball.Position = Rig.V(0, 3.5);
        ball.Velocity = Rig.V(0, 10);
        ball.UpdatePhysics(k);
        Assert.True((double)ball.Velocity.y < -9.9);
        Assert.True((double)(ball.Position - k.pos).Magnitude() > 2);

        ball.Position = Rig.V(0, -25.2); // in the right side's goal
        ball.UpdatePhysics(null);
        Assert.Equal(1, game.scoreLeftTeam);
        Assert.Equal(0, game.scoreRightTeam);
        Assert.False(game.isPlayingSimulation);
    }

    [Fact]
    public void KittensMayStandOnlyInTheirHalfAwayFromWallsAndOtherPieces()
    {
        Rig.Start();
        Rig.SinglePlayer();
        Game game = Rig.Game;
        Kitten left = Rig.Kitten("KittenL1"), right = Rig.Kitten("KittenR4");
        Assert.True(game.IsLegalMove(left, new Vector3(6, 0, 6)));
        Assert.False(game.IsLegalMove(left, new Vector3(6, 0, -6)));
        Assert.True(game.IsLegalMove(right, new Vector3(6, 0, -6)));
        Assert.False(game.IsLegalMove(right, new Vector3(6, 0, 6)));
        Assert.False(game.IsLegalMove(left, new Vector3(13.5f, 0, 6))); // the side wall
        Assert.False(game.IsLegalMove(left, new Vector3(-8, 0, 23.5f))); // the end wall
        // Onto a kitten, onto the ball: each stops at its last legal spot (the overlap is seen a step late).
        Rig.Do("drag 0 5 -3 10", "drag 3 10 0 1");
        Assert.True(Vector3.Distance(left.transform.position, Rig.Kitten("KittenL2").transform.position) > 1.5f);
        Assert.True(Rig.Kitten("KittenL3").transform.position.magnitude > 1.2f);
    }

    [Fact]
    public void AfterAGoalOnlyOneKittenMovesATurnAndUndoPutsItBack()
    {
        Rig.Start(seed: 2);
        Rig.SinglePlayer();
        Rig.Do("drag 0 5 0 1.9");
        Rig.KickOffUntilGoal();
        Rig.WaitFor(() => Rig.Game.Phase == GamePhase.Ready, 10, "the next turn");
        Assert.DoesNotContain("Undo", Rig.Clickable);
        Rig.Do("drag -3 10 -6 8", "drag 3 10 6 8");
        Assert.Equal(new Vector3(3, 0, 10), Rig.Kitten("KittenL3").transform.position);
        Assert.Equal(-6f, Rig.Kitten("KittenL2").transform.position.x, 3);
        Rig.Do("click Undo");
        Assert.Equal(new Vector3(-3, 0, 10), Rig.Kitten("KittenL2").transform.position);
        Assert.DoesNotContain("Undo", Rig.Clickable);
    }

    [Fact]
    public void WhoMayMoveOrKickOffFollowsThePhase()
    {
        Rig.Start(seed: 2);
        Rig.SinglePlayer();
        Game game = Rig.Game;
        Assert.True(game.LeftPlayer.CanMove && !game.LeftPlayer.CanKickOff && Rig.Ball.IsInteractive);
        Rig.Do("drag 0 5 0 1.9", "tap 0 0");
        Assert.Equal(GamePhase.Simulation, game.Phase);
        Assert.False(game.LeftPlayer.CanMove || game.RightPlayer.CanMove);
        Rig.Do("drag 0 17 5 17");
        Assert.Equal(0f, Rig.Kitten("KittenL4").transform.position.x); // nothing moves during play

        Rig.WaitFor(() => game.scoreLeftTeam == 1, 30, "the player's goal");
        Rig.WaitFor(() => game.Phase == GamePhase.Ready, 10, "the CPU's move");
        Assert.True(game.LeftPlayer.CanMove && !game.LeftPlayer.CanKickOff && game.RightPlayer.CanKickOff);
        Rig.Do("tap 0 0"); // the side that scored does not kick off: the player starts the CPU's kick-off
        Assert.Equal(GamePhase.Ready, game.Phase);
        Rig.Do("click KickOff");
        Assert.Equal(GamePhase.Simulation, game.Phase);

        Rig.PlayUntil(() => game.scoreRightTeam == 1, 120, "the CPU's goal");
        Rig.WaitFor(() => game.Phase == GamePhase.Ready, 10, "the CPU's move");
        Assert.True(game.LeftPlayer.CanKickOff && !game.RightPlayer.CanKickOff && Rig.Ball.IsInteractive);
        Rig.Do("tap 0 0");
        Assert.Equal(GamePhase.Simulation, game.Phase);
    }

    [Fact]
    public void TheBallCannotBeKickedOffWhileTheCpuMoves()
    {
        Rig.Start(seed: 2);
        Rig.SinglePlayer();
        Rig.Do("drag 0 5 0 1.9");
        Rig.KickOffUntilGoal();
        Rig.WaitFor(() => Rig.Game.Phase == GamePhase.Move, 5, "the CPU's move");
        Rig.Do("wait 1", "tap 0 0"); // the ball is back on its spot, the CPU still moving
        Assert.Contains("CPU is thinking", Rig.Texts);
        Assert.Equal(GamePhase.Move, Rig.Game.Phase);

        // After a CPU goal the player may move one kitten: a release, then a tap on the ball, while the CPU moves.
        Rig.PlayUntil(() => Rig.Game.scoreRightTeam > 0, 120, "a CPU goal");
        Rig.WaitFor(() => Rig.Game.Phase == GamePhase.Move, 5, "the CPU's move");
        Rig.Do("wait 1", "tap 5 5", "tap 0 0");
        Assert.Contains("CPU is thinking", Rig.Texts);
        Assert.Equal(GamePhase.Move, Rig.Game.Phase);
    }

    [Fact]
    public void ReachingTheTargetEndsTheMatchAndALossEarnsNoGemsButAReplay()
    {
        Rig.Start(seed: 1); // the CPU scores first
        Rig.SinglePlayer();
        Rig.Game.maxScore = 1;
        Rig.Do("drag 0 5 0 1.9");
        Rig.KickOffUntilGoal();
        Assert.Equal("MatchLost", Rig.Screens);
        Rig.WaitFor(() => Rig.Screens == "Debriefing", 6, "the debriefing");
        Rig.Do("wait 1.5");
        Assert.Equal("Match over | 0 - 1 | + 0 = 0 | Replay | Home", Rig.Texts);
        Rig.Do("click Replay", "wait 1.5");
        Assert.Equal("-", Rig.Screens);
        Assert.Equal(0, Rig.Game.scoreRightTeam);
        Assert.Equal(5, Rig.Game.maxScore);
        Assert.Equal(0, UserProfile.Instance.GetGemsWon());
    }

    [Fact]
    public void NextOpponentIsAnotherKitten()
    {
        Rig.Start();
        Rig.SinglePlayer();
        string before = ConfigManager.Instance.RightTeamSkin.Name;
        Rig.Game.PlayNew();
        Assert.NotEqual(before, ConfigManager.Instance.RightTeamSkin.Name);
    }

    /// <summary>The first roll of 1..100 after seeding Random with s.</summary>
    static int Roll(int s)
    {
        UnityEngine.Random.InitState(s);
        return UnityEngine.Random.Range(1, 101);
    }

    static Vector3[] CpuKittens()
    {
        return Rig.Game.PoolKittens.Where(k => k.team == TeamSide.Right).Select(k => k.transform.position).ToArray();
    }

    [Fact]
    public void CpuChoosesItsMoveByWeightAndFallsBackToMovingAnyKitten()
    {
        Rig.Start();
        Rig.SinglePlayer();
        AIController ai = Rig.Find<AIController>();
        Vector3[] before = CpuKittens();
        int s = 1;
        while (Roll(s) < 36 || Roll(s) > 50) s++;
        UnityEngine.Random.InitState(s); // attacking, a roll in 36..50: the third heuristic
        ai.MakeAIMoves(true);
        Assert.Equal("MoveLastCatThatTouchedTheBall", AIController.CurrentStrategy);
        Rig.WaitFor(() => Rig.Game.Phase == GamePhase.Ready, 3, "the end of the CPU's turn");
        // No CPU kitten has touched the ball: one of them, any, moves instead.
        Assert.Equal(1, CpuKittens().Zip(before, (a, b) => a != b).Count(moved => moved));
        before = CpuKittens();
        while (Roll(s) > 20) s++;
        UnityEngine.Random.InitState(s); // a roll in 1..20: blocking the shot, but no shot has left a ball sample
        ai.MakeAIMoves(true);
        Assert.Equal("TryToBlockTrayectory", AIController.CurrentStrategy);
        Rig.Do("wait 3");
        Assert.True(Rig.Ball.IsInteractive); // the turn ends, a random kitten moved instead
        Assert.Equal(1, CpuKittens().Zip(before, (a, b) => a != b).Count(moved => moved));
        Assert.Empty(Rig.Exceptions);

        // A roll in 1..100 walks the weights in order: attacking 20 15 15 50, defending 5 5 5 5 80.
        string[] names = { "TryToBlockTrayectory", "BringFarestCatCloser", "MoveLastCatThatTouchedTheBall", "MakeSingleRandomMove", "NoMove" };
        foreach (bool attacking in new[] { true, false })
        {
            int[] weights = attacking ? new[] { 20, 15, 15, 50 } : new[] { 5, 5, 5, 5, 80 };
            for (int seed = 1; seed <= 40; seed++)
            {
                int roll = Roll(seed), pick = 0;
                for (int sum = weights[0]; roll > sum; sum += weights[++pick]) { }
                UnityEngine.Random.InitState(seed);
                ai.MakeAIMoves(attacking);
                Assert.Equal(names[pick], AIController.CurrentStrategy);
            }
        }
    }

    [Fact]
    public void FencesSplitNeighbouringKittensAndAKittensRegionIsItsCell()
    {
        Rig.Start();
        Rig.SinglePlayer();
        VoronoiDiagram voronoi = Rig.Game.Voronoi;
        Vector3[] sites = Rig.Game.PoolKittens.Select(k => k.transform.position).ToArray();
        List<GameObject> fences = Rig.Get<List<GameObject>>(voronoi, "fencesPool").FindAll(f => f.activeSelf);
        Assert.NotEmpty(fences);
        foreach (GameObject fence in fences)
        {
            Vector3 m = fence.transform.position;
            float[] d = sites.Select(s => Vector2.Distance(new Vector2(s.x, s.z), new Vector2(m.x, m.z))).OrderBy(x => x).ToArray();
            Assert.True(d[1] - d[0] < 0.05f, "a fence at " + m + " is not between two kittens");
            Assert.True(Mathf.Abs(m.x) < 15 && Mathf.Abs(m.z) < 25, "a fence at " + m + " is on a wall");
        }

        Kitten k2 = Rig.Kitten("KittenL2");
        voronoi.DrawVoronoiRegion(k2.SiteCoord, TeamSide.Left);
        Assert.True(Rig.Find<PostRenderHandler>().mustCallPostRender);
        Vector3[] corners = Rig.Get<Mesh>(voronoi, "drawMesh").vertices;
        Assert.True(corners.Length >= 3);
        foreach (Vector3 c in corners) // every corner of the region is at least as near this kitten as any other
            Assert.True(sites.All(s => Vector3.Distance(c, k2.transform.position + Vector3.up * 0.5f) <= Vector3.Distance(c, s + Vector3.up * 0.5f) + 0.05f));

        voronoi.TintFences(k2.SiteCoord, TeamSide.Left);
        Color left = Rig.Get<Color>(voronoi, "fenceColorLeft");
        Assert.Contains(fences, f => f.GetComponent<MeshRenderer>().material.color == left);
        voronoi.IlegalFence(true);
        voronoi.TintFences(k2.SiteCoord, TeamSide.Left);
        Assert.DoesNotContain(fences, f => f.GetComponent<MeshRenderer>().material.color == left);
    }
}
