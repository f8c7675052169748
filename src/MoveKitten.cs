/*
 * Implements a power that freezes the ball for its team while it is held. Execute freezes the ball
 * and registers to end on release, and End unfreezes it.
 */
using FixMath.NET;

public class MoveKitten : Power {
    private TeamSide team;

    public MoveKitten ()
    {
        powerType = PowerType.MoveKitten;
    }

    public override void Setup(TeamSide t, PowerType type)
    {
        powerPerSecond = (Fix64)UserProfile.Instance.GetPowerInfo(type).powerPerSecond;
        team = t;
    }

    public override void Execute(string parameters) {
        Game.PowersToEndOnRelease.Add(this);
        Game.FreezeBall(team);

    }

    public override void End() {
        Game.UnfreezeBall();
    }
}
