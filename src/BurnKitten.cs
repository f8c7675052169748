/*
 * Implements a power that lets a team burn opposing kittens until the turn ends. Execute registers
 * the power for end-of-turn cleanup and then opens a kitten selection filtered by CanBurn and
 * applied by Burn. End clears Burned on every pooled kitten that still has it.
 */
using FixMath.NET;

public class BurnKitten : Power {
    public TeamSide team;
    
    public BurnKitten ()
    {
        powerType = PowerType.BurnKitten;
    }

    public override void Setup(TeamSide t, PowerType type)
    {
        // The rate comes from the user profile's entry for the given type; the stored team is what
        // CanBurn later compares against.
        powerPerSecond = (Fix64)UserProfile.Instance.GetPowerInfo(type).powerPerSecond;
        team = t;
         
    }

    public override void Execute(string parameters) {
        // Registered before selection opens, so End runs at turn end whether or not a kitten was
        // picked.
        Game.PowersToEndAtEndOfTurn.Add(this);
        Game.PreparePowerSelection(team,
                                CanBurn,
                                Burn);

    }

    private bool CanBurn (Kitten k)
    {
        // Only kittens of the other team that are not already burned can be chosen.
        return k.Burned == false && k.team != team;
    }

    private void Burn(Kitten k)
    {
        k.Burned = true;
    }

    public override void End() {
        foreach (var k in Game.PoolKittens)
        {
            if (k.Burned)
            {
                k.Burned = false;
            }
        }
    }
}
