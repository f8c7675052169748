// Replacement for the DOTween library's shortcut extensions (DOMove, DOScale, DOFade...) on Unity components and materials.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float e) { return a + (b - a) * e; }

        private static Vector2 Lerp(Vector2 a, Vector2 b, float e) { return new Vector2(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e)); }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return new Vector3(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e), Lerp(a.z, b.z, e));
        }

        private static Color Lerp(Color a, Color b, float e)
        {
            return new Color(Lerp(a.r, b.r, e), Lerp(a.g, b.g, e), Lerp(a.b, b.b, e), Lerp(a.a, b.a, e));
        }

        // ---- Transform ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DOMove also takes a snapping flag that rounds values to whole numbers.
            // This stub has none, and neither do DOMoveY, DOLocalMoveX, DOAnchorPos or DOSizeDelta
            // here, so their values are never snapped.
            return Tweener.Create(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.position.y, v =>
            {
                Vector3 p = target.position;
                p.y = v;
                target.position = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.localPosition.x, v =>
            {
                Vector3 p = target.localPosition;
                p.x = v;
                target.localPosition = p;
            }, endValue, duration, Lerp);
        }

        /// <summary>Rotates to the given Euler angles the short way round on each axis (DOTween's RotateMode.Fast).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero, change = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                start = target.rotation.eulerAngles;
                change = new Vector3(ShortestAngle(endValue.x - start.x), ShortestAngle(endValue.y - start.y),
                    ShortestAngle(endValue.z - start.z));
            }, e => target.rotation = Quaternion.Euler(start.x + change.x * e, start.y + change.y * e, start.z + change.z * e));
        }

        private static float ShortestAngle(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta < -180f) delta += 360f;
            return delta;
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Tweener.Create(target, () => target.rotation, v => target.rotation = v, endValue, duration,
                (a, b, e) => Quaternion.Lerp(a, b, e));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Create(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Punches the scale towards start + punch and back, with swings that shrink to nothing (opposite swings scaled
        /// by elasticity); ends on the starting scale.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count + 1]; // offsets[0] is the start (no offset), offsets[count] the end (none)
            for (int i = 1; i < count; i++)
            {
                float decay = 1f - (i - 1) / (float)count;
                float sign = (i % 2 == 1) ? 1f : -Mathf.Clamp01(elasticity);
                offsets[i] = punch * (decay * sign);
            }
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => { start = target.localScale; }, e =>
            {
                float t = Mathf.Clamp01(e) * count;
                int k = Math.Min((int)t, count - 1);
                target.localScale = start + Lerp(offsets[k], offsets[k + 1], t - k);
            });
        }

        /// <summary>Kills the tweens started on this component, leaving it where they had brought it.</summary>
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill also takes a complete flag that first sends the tweens to their end
            // values. This stub has no such flag, so killed tweens always stay where they are.
            return TweenManager.Kill(target);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Create(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Lerp);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Create(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, Lerp);
        }

        // ---- UI and materials ----

        /// <summary>Fades the alpha of an Image, Text or other Graphic.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Tweener.Create(target, () => target.color, v => target.color = v, endValue, duration, Lerp);
        }
    }
}
