// Stand-in for Unity's rendering types (Material, Renderer, Mesh, Texture, Camera, Screen...): state only, nothing is drawn (engine not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Material: a bag of named shader properties. "_Color" (white) and "_MainTex" always exist.</summary>
    public partial class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture> { { "_MainTex", null } };

        /// <summary>Offset of the main texture ("_MainTex").</summary>
        public Vector2 mainTextureOffset;

        internal Material() { }

        /// <summary>Stand-in convenience for the host: a blank material with this name.</summary>
        public Material(string name) { this.name = name; }

        /// <summary>As Unity: a copy of the source material (same name and properties).</summary>
        public Material(Material source)
        {
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string name)
        {
            return m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name) || m_Textures.ContainsKey(name);
        }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : new Color(0, 0, 0, 0); }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
        // As in Unity, integers are kept as float properties.
        public void SetInt(string name, int value) { m_Floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }

        /// <summary>No graphics device: nothing to activate.</summary>
        public bool SetPass(int pass) { return true; }
    }

    /// <summary>Renderer: keeps its materials; .material/.materials give per-renderer copies named "X (Instance)".</summary>
    public partial class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        // Slots already replaced by this renderer's own instance (not copied by Instantiate, as in Unity the copy
        // makes its own instance again).
        private bool[] m_Owned = new bool[0];

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { EnsureSlots(1); m_Materials[0] = value; m_Owned[0] = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Owned = new bool[m_Materials.Length]; }
        }

        public Material material
        {
            get { EnsureSlots(1); return Own(0); }
            set { EnsureSlots(1); m_Materials[0] = value; m_Owned[0] = true; }
        }

        public Material[] materials
        {
            get
            {
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Own(i);
                return result;
            }
            set { sharedMaterials = value; for (int i = 0; i < m_Owned.Length; i++) m_Owned[i] = true; }
        }

        private void EnsureSlots(int count)
        {
            if (m_Owned.Length != m_Materials.Length) Array.Resize(ref m_Owned, m_Materials.Length);
            if (m_Materials.Length >= count) return;
            Array.Resize(ref m_Materials, count);
            Array.Resize(ref m_Owned, count);
        }

        private Material Own(int i)
        {
            EnsureSlots(i + 1);
            if (!m_Owned[i] || (object)m_Materials[i] == null)
            {
                Material source = m_Materials[i];
                Material copy = (object)source == null ? new Material("Default-Material") : new Material(source);
                if (!copy.name.EndsWith(" (Instance)")) copy.name = copy.name + " (Instance)";
                m_Materials[i] = copy;
                m_Owned[i] = true;
            }
            return m_Materials[i];
        }
    }

    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { }

    public partial class TrailRenderer : Renderer
    {
        /// <summary>Removes all trail points (none are kept here).</summary>
        public void Clear() { }
    }

    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    /// <summary>Mesh: the arrays the scripts set; nothing is uploaded.</summary>
    public sealed partial class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private int[] m_Triangles = new int[0];

        public Mesh() { }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Triangles = new int[0];
        }
    }

    public static class Graphics
    {
        /// <summary>No graphics device: nothing is drawn.</summary>
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>Blank texture placeholder.</summary>
    public partial class Texture : Object
    {
        private int m_Width = 2, m_Height = 2;
        internal Texture() { }
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public partial class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public partial class RenderTexture : Texture
    {
        public int depth;
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    /// <summary>Blank sprite placeholder (see Resources.Load).</summary>
    public sealed partial class Sprite : Object
    {
        internal Sprite() { }
    }

    public partial class Light : Behaviour { }

    /// <summary>Particle system: nothing simulated.</summary>
    public partial class ParticleSystem : Component
    {
        public void Stop() { }
        public void Emit(int count) { }
    }

    /// <summary>
    /// Camera: a top view at one world unit a pixel, whatever its pose: screen (x, y) is world (x, 0, y).
    /// </summary>
    public partial class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        /// <summary>The enabled Camera on an active object tagged "MainCamera" (null if none).</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera") return cam;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x, 0f, position.y);
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }
}
