// Stand-in for Unity's uGUI controls (Selectable, Button, Toggle, ToggleGroup, ScrollRect) driven by UIInput (engine not rebuilt).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Selectable : IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>Unity's rule: interactable itself, and every enabled CanvasGroup from this object upward
        /// (up to and including the first one with ignoreParentGroups) is interactable.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && UIInput.GroupsAllow(transform, g => g.interactable);
        }

        /// <summary>A press selects the control, as Unity's default navigation does.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        /// <summary>
        /// Empty in this stub. Unity's Selectable also records the pressed and selected state in
        /// OnPointerDown, OnPointerUp, OnSelect and OnDeselect, and moves the control to its
        /// pressed, selected or normal look. None of that happens here.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public partial class Button : IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            if (m_OnClick != null) m_OnClick.Invoke();
        }
    }

    public partial class Toggle : IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting a new value fires onValueChanged; in a group, turning one on turns the others off first,
        /// and the last one on cannot be turned off unless the group allows switching off.</summary>
        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        public ToggleGroup group
        {
            get { return m_Group; }
            // Unlike Unity, setting a group here does not turn off the group's other toggles when
            // this toggle is already on and active.
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive()) m_Group.RegisterToggle(this);
            }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            // At this point Unity also plays the fade of the toggle's check graphic. Unity also
            // acts on the group only while the group itself is active and enabled. This stub does
            // neither.
            if (onValueChanged != null) onValueChanged.Invoke(m_IsOn);
        }

        /// <summary>
        /// Unity's Toggle.OnEnable also turns off the group's other toggles when this one is on.
        /// Here, enabling only registers the toggle.
        /// </summary>
        protected override void OnEnable()
        {
            if (m_Group != null) m_Group.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    /// <summary>Keeps at most one of its enabled toggles on (Unity's ToggleGroup).</summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [NonSerialized] private List<Toggle> m_Toggles;

        private List<Toggle> Toggles { get { return m_Toggles ?? (m_Toggles = new List<Toggle>()); } }

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle)) Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in Toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }

        public bool AnyTogglesOn()
        {
            return Toggles.Exists(t => t != null && t.isOn);
        }
    }

    /// <summary>A scroll view whose content is laid out from the top-left of the view (Unity's usual list setup):
    /// content.anchoredPosition.y = 0 shows the top, = content height - view height shows the bottom. Drags move
    /// the content with the pointer and clamp it inside the view at once (no elastic overshoot, no inertia).</summary>
    public partial class ScrollRect : IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_PointerStartPosition;
        private Vector2 m_ContentStartPosition;
        private bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        private RectTransform ViewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }
        private float HiddenHeight { get { return m_Content.rect.height - ViewRect.rect.height; } }
        private float HiddenWidth { get { return m_Content.rect.width - ViewRect.rect.width; } }

        /// <summary>1 at the top, 0 at the bottom (Unity's formula).</summary>
        public float verticalNormalizedPosition
        {
            get
            {
                if (m_Content == null) return 0;
                float hidden = HiddenHeight, offset = hidden - m_Content.anchoredPosition.y;
                if (hidden <= 0) return offset > 0 ? 1 : 0;
                return offset / hidden;
            }
            set
            {
                if (m_Content == null || HiddenHeight <= 0) return;
                var pos = m_Content.anchoredPosition;
                pos.y = (1 - value) * HiddenHeight;
                SetContentAnchoredPosition(pos);
            }
        }

        private float HorizontalNormalizedPosition
        {
            get
            {
                float hidden = HiddenWidth, offset = -m_Content.anchoredPosition.x;
                if (hidden <= 0) return offset > 0 ? 1 : 0;
                return offset / hidden;
            }
        }

        private void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position == m_Content.anchoredPosition) return;
            m_Content.anchoredPosition = position;
            if (m_OnValueChanged != null)
                m_OnValueChanged.Invoke(new Vector2(HorizontalNormalizedPosition, verticalNormalizedPosition));
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStartPosition = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            // Unity first converts the pointer into the view's local space. This stub adds the raw
            // screen-position difference instead.
            var pos = m_ContentStartPosition + (eventData.position - m_PointerStartPosition);
            // An axis whose content fits inside the view does not scroll.
            pos.x = HiddenWidth > 0 ? Mathf.Clamp(pos.x, -HiddenWidth, 0) : m_Content.anchoredPosition.x;
            pos.y = HiddenHeight > 0 ? Mathf.Clamp(pos.y, 0, HiddenHeight) : m_Content.anchoredPosition.y;
            SetContentAnchoredPosition(pos);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }
    }
}
