/*
 * Implements a power that wraps opposing kittens in lianas until the turn ends. Execute registers
 * end-of-turn cleanup and opens a selection filtered by CanLian and applied by Lian. End clears
 * Lianed on every pooled kitten.
 */
using FixMath.NET;

public class Lianas : Power {
    public TeamSide team;
    
    public Lianas ()
    {
        powerType = PowerType.Lianas;
    }
    
    public override void Setup(TeamSide t, PowerType type)
    {
        powerPerSecond = (Fix64)UserProfile.Instance.GetPowerInfo(type).powerPerSecond;
        team = t;
    }

    public override void Execute(string parameters) {
        Game.PowersToEndAtEndOfTurn.Add(this);
        Game.PreparePowerSelection(team,
                                CanLian,
                                Lian);

    }

    private bool CanLian (Kitten k)
    {
        // Only kittens of the other team that are not already Lianed are eligible.
        return k.Lianed == false && k.team != team;
    }

    private void Lian(Kitten k)
    {
        k.Lianed = true;
    }

    public override void End() {
        foreach (var k in Game.PoolKittens)
        {
            if (k.Lianed)
            {
                k.Lianed = false;
            }
        }
    }
}
