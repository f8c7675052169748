using FixMath.NET;

/// <summary>
/// Vector 2D en punto fijo (Fix64) para la simulación, de modo que todos los pares calculen los
/// mismos bits. x es la x del mundo e y es la z del mundo.
/// </summary>
[System.Serializable]
public struct FixedVector2 {
    public Fix64 x;
    public Fix64 y;

    public FixedVector2(Fix64 x, Fix64 y) {
        this.x = x;
        this.y = y;
    }

    public static FixedVector2 operator +(FixedVector2 a, FixedVector2 b) {
        return new FixedVector2(a.x + b.x, a.y + b.y);
    }

    public static FixedVector2 operator -(FixedVector2 a, FixedVector2 b) {
        return new FixedVector2(a.x - b.x, a.y - b.y);
    }

    public static FixedVector2 operator -(FixedVector2 a) {
        return new FixedVector2(-a.x, -a.y);
    }

    public static FixedVector2 operator *(FixedVector2 a, Fix64 d) {
        return new FixedVector2(a.x * d, a.y * d);
    }

    public static FixedVector2 operator *(Fix64 d, FixedVector2 a) {
        return new FixedVector2(a.x * d, a.y * d);
    }

    public static FixedVector2 operator /(FixedVector2 a, Fix64 d) {
        return new FixedVector2(a.x / d, a.y / d);
    }

    public static Fix64 Dot(FixedVector2 a, FixedVector2 b) {
        return a.x * b.x + a.y * b.y;
    }

    public Fix64 SquaredMagnitude() {
        return x * x + y * y;
    }

    public Fix64 Magnitude() {
        return Fix64.Sqrt(SquaredMagnitude());
    }

    /// <summary>
    /// Vector de longitud uno en la misma dirección; el vector cero se devuelve tal cual.
    /// </summary>
    public FixedVector2 Normalized() {
        Fix64 magnitude = Magnitude();
        if (magnitude == Fix64.Zero) {
            return this;
        }
        return this / magnitude;
    }

    public Fix64 Dist(FixedVector2 other) {
        return (this - other).Magnitude();
    }

    public Fix64 SquaredDist(FixedVector2 other) {
        return (this - other).SquaredMagnitude();
    }

    /// <summary>
    /// Refleja v respecto a la normal dada, que se normaliza aquí (Ball pasa pos - kitten.pos).
    /// </summary>
    public static FixedVector2 Reflect(FixedVector2 v, FixedVector2 normal) {
        FixedVector2 n = normal.Normalized();
        Fix64 twoDot = Dot(v, n) * (Fix64)2;
        return v - n * twoDot;
    }

    public override string ToString() {
        return "(" + (float)x + ", " + (float)y + ")";
    }
}
