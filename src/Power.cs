/*
 * Base class for powers. Subclasses set powerType in their constructor and powerPerSecond in
 * Setup. The Game reference is set from outside before Execute. The default Execute, End and Setup
 * do nothing, and GetParameters returns an empty string.
 */
using UnityEngine;

public class Power {

    Game game;
    protected FixMath.NET.Fix64 powerPerSecond;
    protected PowerType powerType;

    public FixMath.NET.Fix64 PowerPerSecond
    {
        get
        {
            return powerPerSecond;
        }
    }

    public Game Game
    {
        get
        {
            return game;
        }

        set
        {
            game = value;
        }
    }

    public PowerType PowerType {
        get {
            return powerType;
        }
    }
    
    public virtual void Execute(string parameters) {}
    
    public virtual void End () {}

    public virtual void Setup(TeamSide team, PowerType type)
    {
    }

    public virtual string GetParameters ()
    {
        return string.Empty;
    }
}
