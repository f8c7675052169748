// Host-side helper standing in for Unity's pointer input module and ExecuteEvents: delivers a click to a UI object the way an EventSystem would (engine not rebuilt).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// What a finger on a UI object does in Unity, without geometry: the host names the object that was hit.
    /// The pointer reaches an object when it is active in the hierarchy, some graphic of it (itself or an active child;
    /// enabled, raycastTarget) is under CanvasGroups that all block raycasts, or it has no graphic at all.
    /// Events then go as in Unity: pointer-down to the first object from the target upward that handles it, pointer-up
    /// to that same object, click to the first click handler upward when it is that same object.
    /// A handler that throws is logged and the others still run.
    /// </summary>
    public static class UIInput
    {
        /// <summary>True when a click on the target would reach a handler that acts on it: a Button or Toggle only
        /// when IsInteractable(), an EventTrigger only with a PointerDown/PointerUp/PointerClick entry, any other
        /// pointer handler (a game script) always.</summary>
        public static bool IsClickable(GameObject target)
        {
            if (!ReachedByPointer(target)) return false;
            var click = GetEventHandler<IPointerClickHandler>(target);
            var press = GetEventHandler<IPointerDownHandler>(target) ?? click;
            if (press == null) return false;
            foreach (var handler in HandlersOn<IEventSystemHandler>(press))
            {
                bool receives = handler is IPointerDownHandler || handler is IPointerUpHandler
                    || (press == click && handler is IPointerClickHandler);
                if (receives && Acts(handler, press == click)) return true;
            }
            return false;
        }

        /// <summary>Press and release on the target; returns false (and delivers nothing) unless IsClickable.</summary>
        public static bool Click(GameObject target)
        {
            if (!IsClickable(target)) return false;
            var data = new PointerEventData(EventSystem.current) { position = (Vector2)target.transform.position };
            var press = Press(target, data);
            Release(target, data, press);
            return true;
        }

        private static GameObject Press(GameObject target, PointerEventData data)
        {
            data.pressPosition = data.position;
            data.delta = Vector2.zero;
            data.eligibleForClick = true;
            data.clickCount = 1;
            var system = EventSystem.current;
            if (system != null && GetEventHandler<ISelectHandler>(target) != system.currentSelectedGameObject)
                system.SetSelectedGameObject(null, data);
            return ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data))
                ?? GetEventHandler<IPointerClickHandler>(target);
        }

        private static void Release(GameObject target, PointerEventData data, GameObject press)
        {
            if (press != null) Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
            var click = GetEventHandler<IPointerClickHandler>(target);
            if (press != null && press == click && data.eligibleForClick)
                Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
        }

        private static bool Acts(IEventSystemHandler handler, bool getsClick)
        {
            var selectable = handler as Selectable;
            if (selectable != null) return selectable.IsInteractable();
            var trigger = handler as EventTrigger;
            if (trigger != null)
                return trigger.triggers.Exists(e => e != null && (e.eventID == EventTriggerType.PointerDown
                    || e.eventID == EventTriggerType.PointerUp || (getsClick && e.eventID == EventTriggerType.PointerClick)));
            return true;
        }

        private static bool ReachedByPointer(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            var graphics = new List<Graphic>();
            foreach (var g in target.transform.GetComponentsInChildren<Graphic>(true))
                if (g != null && g.gameObject.activeInHierarchy) graphics.Add(g);
            if (graphics.Count == 0) return BlocksRaycasts(target.transform);
            foreach (var g in graphics)
                if (g.isActiveAndEnabled && g.raycastTarget && BlocksRaycasts(g.transform)) return true;
            return false;
        }

        private static bool BlocksRaycasts(Transform t)
        {
            return GroupsAllow(t, g => g.blocksRaycasts);
        }

        /// <summary>Unity's CanvasGroup walk: every enabled group from <paramref name="start"/> upward, up to and
        /// including the object of the first one with ignoreParentGroups, must allow.</summary>
        internal static bool GroupsAllow(Transform start, Func<CanvasGroup, bool> allows)
        {
            if (start == null) return true;
            var groups = start.GetComponentsInParent<CanvasGroup>(true);
            for (var t = start; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in groups)
                {
                    if (g == null || !ReferenceEquals(g.transform, t) || !g.enabled) continue;
                    if (!allows(g)) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        /// <summary>The handlers of type T on the object itself whose behaviour is active and enabled (Unity's ExecuteEvents rule).</summary>
        private static List<T> HandlersOn<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go == null) return list;
            foreach (var c in go.transform.GetComponentsInParent<Component>(true))
            {
                var handler = c as T;
                if (handler == null || !ReferenceEquals(c.gameObject, go)) continue;
                var behaviour = c as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                list.Add(handler);
            }
            return list;
        }

        internal static bool Execute<T>(GameObject target, Action<T> functor) where T : class
        {
            var handlers = HandlersOn<T>(target);
            foreach (var handler in handlers)
            {
                try { functor(handler); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        private static GameObject GetEventHandler<T>(GameObject root) where T : class
        {
            if (root == null) return null;
            for (var t = root.transform; t != null; t = t.parent)
                if (HandlersOn<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> functor) where T : class
        {
            var handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, functor);
            return handler;
        }
    }
}
