/*
 * Stands in for a team with no power; every override does nothing.
 */
using FixMath.NET;

class NonPower : Power {
    public NonPower ()
    {
    }

    public override void Setup(TeamSide t, PowerType type) {
    }

    public override void Execute(string parameters) {
    }

    public override void End() {
    }
}
