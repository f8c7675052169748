// Stand-in for Unity's UnityEngine.Random (engine not rebuilt): one shared generator; InitState(seed) makes the
// sequence repeatable (the host seeds it), otherwise it starts from a time-based seed as Unity does.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Generator = new System.Random();

        public static void InitState(int seed) { s_Generator = new System.Random(seed); }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value { get { return (float)(s_Generator.Next(0, (1 << 24) + 1) / (double)(1 << 24)); } }

        /// <summary>An int from min (included) to max (excluded); min when they are equal; when max is below min, in (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + s_Generator.NextInt64((long)max - min));
            if (min > max) return (int)(min - s_Generator.NextInt64((long)min - max));
            return min;
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>A point spread evenly inside the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Generator.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        /// <summary>A direction spread evenly over the sphere of radius 1.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_Generator.NextDouble() * 2.0 - 1.0;
                double angle = s_Generator.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }
    }
}
