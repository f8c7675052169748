/*
 * Implements a power that smears mud on opposing kittens until the turn ends. Execute registers
 * cleanup and opens a selection filtered by CanSmear and applied by Smear. End clears Smeared on
 * every pooled kitten.
 */
using FixMath.NET;

public class Mud : Power {
    public TeamSide team;

    public Mud ()
    {
        powerType = PowerType.Mud;
    }
    
    public override void Setup(TeamSide t, PowerType type)
    {
        powerPerSecond = (Fix64)UserProfile.Instance.GetPowerInfo(type).powerPerSecond;
        team = t;
    }

    public override void Execute(string parameters) {
        Game.PowersToEndAtEndOfTurn.Add(this);
        Game.PreparePowerSelection(team,
                                CanSmear,
                                Smear);

    }

    private bool CanSmear (Kitten k)
    {
        // Only kittens of the other team that are not already smeared are eligible.
        return k.Smeared == false && k.team != team;
    }

    private void Smear(Kitten k)
    {
        k.Smeared = true;
    }

    public override void End() {
        foreach (var k in Game.PoolKittens)
        {
            if (k.Smeared)
            {
                k.Smeared = false;
            }
        }
    }
}
