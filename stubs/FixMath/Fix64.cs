// Replacement for the FixMath.NET library's Fix64: a 32.32 fixed-point number over a long, all math in integer arithmetic.
using System;
using System.Globalization;

namespace FixMath.NET
{
    public readonly struct Fix64 : IEquatable<Fix64>, IComparable<Fix64>
    {
        private const int FractionalBits = 32;
        private const long OneRaw = 1L << FractionalBits;
        private const long HalfPiQ62 = 7244019458077122842L;   // floor(pi / 2 * 2^62)
        private const long OneQ62 = 1L << 62;

        private readonly long raw;

        private Fix64(long rawValue) { raw = rawValue; }

        public long RawValue { get { return raw; } }

        public static readonly Fix64 Zero = new Fix64(0);
        public static readonly Fix64 One = new Fix64(OneRaw);
        public static readonly Fix64 MaxValue = new Fix64(long.MaxValue);
        public static readonly Fix64 MinValue = new Fix64(long.MinValue);

        public static Fix64 FromRaw(long rawValue) { return new Fix64(rawValue); }

        // ---- conversions (the only place where floating point is involved) ----
        public static explicit operator Fix64(int value) { return new Fix64((long)value << FractionalBits); }
        public static explicit operator Fix64(float value) { return FromDouble(value); }
        public static explicit operator Fix64(double value) { return FromDouble(value); }
        public static explicit operator float(Fix64 value) { return (float)value.raw / OneRaw; }
        public static explicit operator double(Fix64 value) { return (double)value.raw / OneRaw; }

        /// <summary>
        /// FixMath.NET casts value * 2^32 straight to long. Here NaN gives Zero and out-of-range
        /// values saturate to MinValue or MaxValue.
        /// </summary>
        private static Fix64 FromDouble(double value)
        {
            double scaled = value * OneRaw; // exact: scaling by a power of two
            if (double.IsNaN(scaled)) return Zero;
            if (scaled >= 9.2233720368547758e18) return MaxValue;
            if (scaled <= -9.2233720368547758e18) return MinValue;
            return new Fix64((long)scaled);
        }

        private static long Saturate(Int128 v)
        {
            if (v > long.MaxValue) return long.MaxValue;
            if (v < long.MinValue) return long.MinValue;
            return (long)v;
        }

        // ---- arithmetic (saturating on overflow) ----
        public static Fix64 operator +(Fix64 a, Fix64 b)
        {
            long sum = unchecked(a.raw + b.raw);
            // Overflow when both operands share a sign that the sum lacks.
            if (((~(a.raw ^ b.raw)) & (a.raw ^ sum)) < 0) sum = a.raw > 0 ? long.MaxValue : long.MinValue;
            return new Fix64(sum);
        }

        public static Fix64 operator -(Fix64 a, Fix64 b)
        {
            long diff = unchecked(a.raw - b.raw);
            // Overflow when the operands have different signs and the result's sign differs from a's.
            if (((a.raw ^ b.raw) & (a.raw ^ diff)) < 0) diff = a.raw < 0 ? long.MinValue : long.MaxValue;
            return new Fix64(diff);
        }

        public static Fix64 operator *(Fix64 a, Fix64 b)
        {
            return new Fix64(Saturate(((Int128)a.raw * b.raw) >> FractionalBits));
        }

        public static Fix64 operator /(Fix64 a, Fix64 b)
        {
            if (b.raw == 0) throw new DivideByZeroException();
            Int128 num = (Int128)a.raw << FractionalBits;
            Int128 q = num / b.raw;
            Int128 r = num % b.raw;
            // Round half away from zero.
            Int128 absR2 = (r < 0 ? -r : r) * 2;
            Int128 absB = b.raw < 0 ? -(Int128)b.raw : b.raw;
            if (absR2 >= absB) q += ((num < 0) != (b.raw < 0)) ? -1 : 1;
            return new Fix64(Saturate(q));
        }

        public static Fix64 operator -(Fix64 a)
        {
            return new Fix64(a.raw == long.MinValue ? long.MaxValue : -a.raw);
        }

        // ---- comparison ----
        public static bool operator ==(Fix64 a, Fix64 b) { return a.raw == b.raw; }
        public static bool operator !=(Fix64 a, Fix64 b) { return a.raw != b.raw; }
        public static bool operator <(Fix64 a, Fix64 b) { return a.raw < b.raw; }
        public static bool operator >(Fix64 a, Fix64 b) { return a.raw > b.raw; }
        public static bool operator <=(Fix64 a, Fix64 b) { return a.raw <= b.raw; }
        public static bool operator >=(Fix64 a, Fix64 b) { return a.raw >= b.raw; }

        public bool Equals(Fix64 other) { return raw == other.raw; }
        public override bool Equals(object obj) { return obj is Fix64 f && f.raw == raw; }
        public override int GetHashCode() { return raw.GetHashCode(); }
        public int CompareTo(Fix64 other) { return raw.CompareTo(other.raw); }

        public override string ToString()
        {
            return ((decimal)raw / OneRaw).ToString(CultureInfo.InvariantCulture);
        }

        // ---- functions ----
        public static Fix64 Abs(Fix64 value)
        {
            if (value.raw == long.MinValue) return MaxValue;
            return new Fix64(value.raw < 0 ? -value.raw : value.raw);
        }

        /// <summary>Square root, rounded to the nearest representable value.</summary>
        public static Fix64 Sqrt(Fix64 value)
        {
            if (value.raw < 0) throw new ArgumentOutOfRangeException(nameof(value), "Negative value passed to Sqrt");
            UInt128 n = (UInt128)(ulong)value.raw << FractionalBits;
            // Digit-by-digit integer square root.
            UInt128 result = 0;
            UInt128 bit = (UInt128)1 << 126;
            while (bit > n) bit >>= 2;
            UInt128 rem = n;
            while (bit != 0)
            {
                if (rem >= result + bit)
                {
                    rem -= result + bit;
                    result = (result >> 1) + bit;
                }
                else
                {
                    result >>= 1;
                }
                bit >>= 2;
            }
            // rem = n - result^2; round up when n > result^2 + result.
            if (rem > result) result++;
            return new Fix64((long)result);
        }

        /// <summary>
        /// FixMath.NET computes Sin and Cos from a lookup table with interpolation. This stub
        /// reduces the angle exactly and sums a Taylor series, so its results can differ from the
        /// library's in the low bits.
        /// </summary>
        public static Fix64 Sin(Fix64 x) { return SinQuadrant(x, 0); }

        public static Fix64 Cos(Fix64 x) { return SinQuadrant(x, 1); }

        // sin(x + extraQuadrants * pi/2): reduces x modulo pi/2 in Q62 and evaluates a Taylor series there.
        private static Fix64 SinQuadrant(Fix64 x, int extraQuadrants)
        {
            Int128 xq = (Int128)x.raw << (62 - FractionalBits);
            Int128 q = xq / HalfPiQ62;
            Int128 r = xq - q * HalfPiQ62;
            if (r < 0) { r += HalfPiQ62; q -= 1; }
            int quadrant = (int)(((q % 4) + 4 + extraQuadrants) % 4);
            long rr = (long)r; // 0 <= rr < pi/2 in Q62
            // Keep the series argument within [0, pi/4]: sin(r) = cos(pi/2 - r) and cos(r) = sin(pi/2 - r).
            bool useCos = (quadrant & 1) == 1;
            if (rr > HalfPiQ62 / 2) { rr = HalfPiQ62 - rr; useCos = !useCos; }
            long v = useCos ? CosQ62(rr) : SinQ62(rr);
            if (quadrant >= 2) v = -v;
            // Q62 -> Q32 with rounding.
            const int shift = 62 - FractionalBits;
            return new Fix64((v + (1L << (shift - 1))) >> shift);
        }

        private static long MulQ62(long a, long b) { return (long)(((Int128)a * b) >> 62); }

        // Taylor series for 0 <= x <= pi/4, values in Q62.
        private static long SinQ62(long x)
        {
            long x2 = MulQ62(x, x);
            long term = x, sum = x;
            for (int n = 1; term != 0; n++)
            {
                term = -MulQ62(term, x2) / ((2 * n) * (2 * n + 1));
                sum += term;
            }
            return sum;
        }

        private static long CosQ62(long x)
        {
            long x2 = MulQ62(x, x);
            long term = OneQ62, sum = OneQ62;
            for (int n = 1; term != 0; n++)
            {
                term = -MulQ62(term, x2) / ((2 * n - 1) * (2 * n));
                sum += term;
            }
            return sum;
        }
    }
}
