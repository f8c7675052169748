/*
 * Carries a ball's fixed-point position and velocity over the network as raw 64-bit values.
 * SyncableFixedVector2 stores each Fix64 component's RawValue and rebuilds it with Fix64.FromRaw,
 * so the round trip keeps the exact value. BallNetwork holds two such SyncVars, and their hooks
 * write the decoded vectors into the linked Ball on clients only.
 */
using FixMath.NET;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Syncable Fixed Vector 2, for data transfer over network.
/// </summary>
public struct SyncableFixedVector2
{
    public long x;
    public long y;

    public SyncableFixedVector2(FixedVector2 vec)
    {
        x = vec.x.RawValue;
        y = vec.y.RawValue;
    }

    public FixedVector2 ToFixedVector2()
    {
        return new FixedVector2(Fix64.FromRaw(x), Fix64.FromRaw(y));
    }
}

/// <summary>
/// With a sendInterval of 0.2 the SyncVar changes are sent at most about five times per second.
/// </summary>
[NetworkSettings(sendInterval = 0.2f)]
public class BallNetwork : NetworkBehaviour
{
    [SyncVar(hook = "SetPosition")]
    public SyncableFixedVector2 Position;

    [SyncVar(hook = "SetVelocity")]
    public SyncableFixedVector2 Velocity;

    [SerializeField]
    private Ball ball;

    /// <inheritdoc />
    private void SetPosition(SyncableFixedVector2 pos)
    {
        // The server skips its own hook, so its Ball keeps its own simulated values.
        if (!isServer)
        {
            ball.Position = pos.ToFixedVector2();
        }
    }

    /// <inheritdoc />
    private void SetVelocity(SyncableFixedVector2 vel)
    {
        if (!isServer)
        {
            ball.Velocity = vel.ToFixedVector2();
        }
    }
}
