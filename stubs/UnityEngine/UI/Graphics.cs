// Stand-in for Unity's uGUI graphics (Graphic, Image, RawImage, Text), CanvasScaler and CanvasGroup; nothing is drawn (engine not rebuilt).
using System;

namespace UnityEngine.UI
{
    public abstract partial class Graphic
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        /// <summary>Null means the canvas's default UI material.</summary>
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }

        /// <summary>Whether pointer raycasts can hit this graphic (see UIInput).</summary>
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public partial class Image
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        /// <summary>Unity sizes the rect to the sprite's pixels; sprites here are blank placeholders with no size, so the rect is kept.</summary>
        public void SetNativeSize() { }
    }

    public partial class RawImage
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public partial class Text
    {
        [SerializeField] protected string m_Text = string.Empty;

        /// <summary>As in Unity, null is stored as the empty string.</summary>
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public partial class CanvasScaler
    {
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);

        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }
}

namespace UnityEngine
{
    /// <summary>Alpha, interactable and raycast blocking for a UI subtree; UI Selectable and UIInput read it the way Unity does.</summary>
    public sealed partial class CanvasGroup
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
    }
}
