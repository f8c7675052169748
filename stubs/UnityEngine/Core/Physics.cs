// Stand-in for Unity's physics queries and triggers (engine not rebuilt): Collider, BoxCollider, SphereCollider,
// Physics.OverlapSphere, LayerMask, and OnTriggerEnter/Stay/Exit after each fixed step. No rigid-body dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>The world axis-aligned box around the shape, following position, rotation and scale.</summary>
        public Bounds bounds { get { return GetShape().Bounds(); } }

        internal struct Shape
        {
            public bool sphere;
            public Vector3 c;        // world centre
            public float r;          // sphere radius
            public Vector3 ax, ay, az; // box axes (unit)
            public Vector3 h;        // box half extents along them

            public Bounds Bounds()
            {
                if (sphere) return new Bounds(c, Vector3.one * (2f * r));
                Vector3 e = Abs(ax) * h.x + Abs(ay) * h.y + Abs(az) * h.z;
                return new Bounds(c, e * 2f);
            }
        }

        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        internal Shape Box(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Quaternion rot = t.rotation;
            return new Shape
            {
                c = t.TransformPoint(center),
                ax = rot * Vector3.right,
                ay = rot * Vector3.up,
                az = rot * Vector3.forward,
                h = Vector3.Scale(Abs(size) * 0.5f, Abs(t.lossyScale)),
            };
        }

        internal virtual Shape GetShape() { return Box(Vector3.zero, Vector3.zero); }

        internal bool IsEligible()
        {
            return !m_Destroyed && m_Enabled && Engine.IsLive(m_GameObject) && m_GameObject.activeInHierarchy;
        }
    }

    public partial class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Shape GetShape() { return Box(m_Center, m_Size); }
    }

    public partial class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Shape GetShape()
        {
            Vector3 s = Abs(transform.lossyScale);
            return new Shape
            {
                sphere = true,
                c = transform.TransformPoint(m_Center),
                r = Math.Abs(m_Radius) * Math.Max(s.x, Math.Max(s.y, s.z)),
            };
        }
    }

    public struct LayerMask
    {
        // The project's layers: Unity's built-in ones and those the game uses.
        private static readonly string[] s_Names = BuildNames();

        private static string[] BuildNames()
        {
            var names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Border";
            return names;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++)
                if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Enabled colliders (triggers too) of active objects in the layer mask that touch or lie inside the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            var sphere = new Collider.Shape { sphere = true, c = position, r = radius };
            var found = new List<Collider>();
            foreach (Collider col in Engine.s_Colliders.ToArray())
            {
                if (!col.IsEligible() || ((1 << col.m_GameObject.m_Layer) & layerMask) == 0) continue;
                if (Overlap(sphere, col.GetShape())) found.Add(col);
            }
            return found.ToArray();
        }

        internal static bool Overlap(Collider.Shape a, Collider.Shape b)
        {
            if (a.sphere && b.sphere) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
            if (a.sphere) return SphereBox(a, b);
            if (b.sphere) return SphereBox(b, a);
            return BoxBox(a, b);
        }

        private static bool SphereBox(Collider.Shape s, Collider.Shape b)
        {
            Vector3 d = s.c - b.c;
            float qx = Vector3.Dot(d, b.ax), qy = Vector3.Dot(d, b.ay), qz = Vector3.Dot(d, b.az);
            float ex = qx - Mathf.Clamp(qx, -b.h.x, b.h.x);
            float ey = qy - Mathf.Clamp(qy, -b.h.y, b.h.y);
            float ez = qz - Mathf.Clamp(qz, -b.h.z, b.h.z);
            return ex * ex + ey * ey + ez * ez <= s.r * s.r;
        }

        // Separating-axis test of two oriented boxes.
        private static bool BoxBox(Collider.Shape a, Collider.Shape b)
        {
            Vector3[] A = { a.ax, a.ay, a.az }, B = { b.ax, b.ay, b.az };
            var axes = new List<Vector3>(15);
            axes.AddRange(A);
            axes.AddRange(B);
            foreach (Vector3 u in A)
                foreach (Vector3 v in B)
                {
                    Vector3 cross = Vector3.Cross(u, v);
                    if (cross.sqrMagnitude > 1e-10f) axes.Add(cross);
                }
            Vector3 d = b.c - a.c;
            foreach (Vector3 l in axes)
            {
                float ra = a.h.x * Math.Abs(Vector3.Dot(A[0], l)) + a.h.y * Math.Abs(Vector3.Dot(A[1], l)) + a.h.z * Math.Abs(Vector3.Dot(A[2], l));
                float rb = b.h.x * Math.Abs(Vector3.Dot(B[0], l)) + b.h.y * Math.Abs(Vector3.Dot(B[1], l)) + b.h.z * Math.Abs(Vector3.Dot(B[2], l));
                if (Math.Abs(Vector3.Dot(d, l)) > ra + rb + 1e-6f) return false;
            }
            return true;
        }

        private struct Pair
        {
            public Collider a, b;
            public long key;
        }

        private static List<Pair> s_Pairs = new List<Pair>();

        internal static void ResetState() { s_Pairs = new List<Pair>(); }

        /// <summary>After each fixed step: OnTriggerEnter/Stay/Exit to both objects of every overlapping pair of
        /// eligible colliders where one is a trigger. Colliders of one object, or of an object and its ancestor,
        /// do not pair. A pair whose collider is disabled, deactivated or destroyed ends without OnTriggerExit.</summary>
        internal static void DetectTriggers()
        {
            var eligible = new List<Collider>();
            foreach (Collider c in Engine.s_Colliders.ToArray())
                if (c.IsEligible()) eligible.Add(c);
            var shapes = new Collider.Shape[eligible.Count];
            for (int i = 0; i < shapes.Length; i++) shapes[i] = eligible[i].GetShape();

            var current = new List<Pair>();
            var currentKeys = new HashSet<long>();
            for (int i = 0; i < eligible.Count; i++)
            {
                for (int j = i + 1; j < eligible.Count; j++)
                {
                    Collider a = eligible[i], b = eligible[j];
                    // A pair qualifies here as soon as one collider is a trigger, with no
                    // Rigidbody involved. Unity sends trigger messages only when at least one of
                    // the two colliders has a Rigidbody or CharacterController attached.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (Related(a.m_GameObject, b.m_GameObject)) continue;
                    if (!Overlap(shapes[i], shapes[j])) continue;
                    long key = Key(a, b);
                    current.Add(new Pair { a = a, b = b, key = key });
                    currentKeys.Add(key);
                }
            }

            var previousKeys = new HashSet<long>();
            foreach (Pair p in s_Pairs)
            {
                previousKeys.Add(p.key);
                if (!currentKeys.Contains(p.key) && p.a.IsEligible() && p.b.IsEligible())
                    SendPair(p, "exit");
            }
            s_Pairs = current;
            foreach (Pair p in current)
                SendPair(p, previousKeys.Contains(p.key) ? "stay" : "enter");
        }

        private static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        private static bool Related(GameObject a, GameObject b)
        {
            if (ReferenceEquals(a, b)) return true;
            for (Transform t = a.m_Transform.m_Parent; t != null; t = t.m_Parent) if (ReferenceEquals(t.m_GameObject, b)) return true;
            for (Transform t = b.m_Transform.m_Parent; t != null; t = t.m_Parent) if (ReferenceEquals(t.m_GameObject, a)) return true;
            return false;
        }

        private static void SendPair(Pair p, string kind)
        {
            SendTrigger(p.a, p.b, kind);
            SendTrigger(p.b, p.a, kind);
        }

        // Trigger messages reach disabled behaviours too, as in Unity.
        private static void SendTrigger(Collider self, Collider other, string kind)
        {
            GameObject go = self.m_GameObject;
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                Engine.MessageInfo info = Engine.Info(mb);
                var m = kind == "enter" ? info.OnTriggerEnter : kind == "stay" ? info.OnTriggerStay : info.OnTriggerExit;
                if (m != null) Engine.Send(mb, m, other);
            }
        }
    }

    public static partial class Engine
    {
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
    }
}
