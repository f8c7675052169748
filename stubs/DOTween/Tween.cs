// Replacement for the DOTween library (DG.Tweening): tweens, sequences, easing and the settings chain, advanced by the engine's frame hook.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum Ease
    {
        Linear, OutSine, InOutSine, InQuad, OutQuad, OutCubic, InQuint, InCirc, OutCirc, OutElastic, InBounce, OutBounce
    }

    /// <summary>Base of tweens and sequences: delay, loops, ease, callbacks and the time bookkeeping.</summary>
    public abstract class Tween
    {
        internal UnityEngine.Object target;   // the object the shortcut was called on; null when none
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;    // DOTween's default ease
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool active = true;          // false once completed (auto-killed) or killed
        internal bool isSequenced;            // owned and advanced by a Sequence
        private bool startupDone;
        private double delayElapsed;
        private double elapsed;

        /// <summary>Length of one loop in seconds.</summary>
        internal abstract double Duration { get; }

        /// <summary>Reads the start values; runs when the tween first plays (after its delay).</summary>
        internal abstract void Startup();

        /// <summary>Sets the target for this position (0..Duration) inside a loop.</summary>
        internal abstract void Apply(double position);

        internal bool Infinite { get { return loops < 0 || loops == int.MaxValue; } }

        internal double FullDuration
        {
            get { return Infinite ? double.PositiveInfinity : Duration * Math.Max(1, loops); }
        }

        internal virtual bool TargetDestroyed()
        {
            // A Unity object that was destroyed compares equal to null although the reference is set.
            return (object)target != null && target == null;
        }

        /// <summary>Advances a tween that runs by itself (not inside a Sequence).</summary>
        internal void Update(float deltaTime)
        {
            if (TargetDestroyed())
            {
                active = false;
                return;
            }
            double dt = deltaTime;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Moves to time t (seconds since the end of the delay, over all loops); true when that completes the tween.</summary>
        internal bool Goto(double t)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            elapsed = t;
            double d = Duration;
            bool complete = false;
            long loop;
            double position;
            if (!Infinite && t >= FullDuration)
            {
                complete = true;
                loop = Math.Max(1, loops) - 1;
                position = d;
            }
            else if (d <= 0 || double.IsPositiveInfinity(d))
            {
                loop = 0;
                position = d <= 0 ? d : t; // a Sequence holding an endless tween has no end
            }
            else
            {
                loop = (long)Math.Floor(t / d);
                position = t - loop * d;
            }
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) position = d - position;
            Apply(position);
            Invoke(onUpdate);
            if (complete)
            {
                if (!isSequenced) active = false;
                Invoke(onComplete);
            }
            return complete;
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // DOTween's safe mode: an error in a callback is reported and the tweens go on.
                Debug.LogException(e);
            }
        }
    }

    /// <summary>A tween of one value from its value at start to an end value.</summary>
    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly Action startup;
        private readonly Action<float> setEased; // sets the value for an eased fraction (may leave 0..1 for elastic eases)

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> setEased)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.setEased = setEased;
            TweenManager.Add(this);
        }

        internal override double Duration { get { return duration; } }

        internal override void Startup()
        {
            if (startup != null) startup();
        }

        internal override void Apply(double position)
        {
            float fraction = duration > 0f ? (float)(position / duration) : 1f;
            setEased(EaseManager.Evaluate(ease, fraction));
        }

        // Builds a tween from a getter/setter pair and a lerp for the value type.
        internal static Tweener Create<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            T start = default(T);
            return new Tweener(target, duration, () => { start = getter(); }, e => setter(lerp(start, endValue, e)));
        }
    }

    /// <summary>Tweens played one after another (Append) under one timeline.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<double> starts = new List<double>();
        private readonly List<bool> done = new List<bool>();
        private double duration;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal override double Duration { get { return duration; } }

        internal override void Startup() { }

        internal void Add(Tween tween, double atPosition)
        {
            // The nested tween's delay becomes empty time before it.
            atPosition += tween.delay;
            tween.delay = 0f;
            tween.isSequenced = true;
            children.Add(tween);
            starts.Add(atPosition);
            done.Add(false);
            duration = Math.Max(duration, atPosition + tween.FullDuration);
        }

        internal override bool TargetDestroyed()
        {
            for (int i = 0; i < children.Count; i++)
            {
                if (!done[i] && children[i].TargetDestroyed()) return true;
            }
            return false;
        }

        internal override void Apply(double position)
        {
            // Each nested tween starts (reads its start value) when the timeline reaches it and is finished once passed.
            for (int i = 0; i < children.Count; i++)
            {
                if (done[i] || position < starts[i]) continue;
                done[i] = children[i].Goto(position - starts[i]);
            }
        }
    }

    /// <summary>Keeps the running tweens and advances them once a frame.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.OnFrame += Update;
            Engine.OnReset += Clear;
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        /// <summary>Stops the running tweens of the target where they are; returns how many.</summary>
        internal static int Kill(UnityEngine.Object target)
        {
            int killed = 0;
            foreach (Tween tween in tweens)
            {
                if (!tween.active || !ReferenceEquals(tween.target, target)) continue;
                tween.active = false;
                killed++;
            }
            return killed;
        }

        private static void Update()
        {
            float deltaTime = Time.deltaTime;
            // Tweens made during this pass (by callbacks) start with the next frame.
            int count = tweens.Count;
            for (int i = 0; i < count && i < tweens.Count; i++)
            {
                Tween tween = tweens[i];
                if (!tween.active || tween.isSequenced) continue;
                try
                {
                    tween.Update(deltaTime);
                }
                catch (Exception e)
                {
                    // DOTween's safe mode: a tween whose target fails is killed.
                    tween.active = false;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active || t.isSequenced);
        }

        private static void Clear()
        {
            foreach (Tween tween in tweens) tween.active = false;
            tweens.Clear();
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Create<float>(null, () => getter(), v => setter(v), endValue, duration, (a, b, e) => a + (b - a) * e);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>-1 (or int.MaxValue) loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, s.Duration);
            return s;
        }
    }

    /// <summary>The standard easing curves: fraction of time (0..1) to fraction of change.</summary>
    internal static class EaseManager
    {
        private const float HalfPi = (float)(Math.PI / 2);
        private const float TwoPi = (float)(Math.PI * 2);

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) t = 0f;
            if (t >= 1f) t = 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.InCirc: return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(1f - u * u); }
                case Ease.OutElastic:
                {
                    if (t == 0f || t == 1f) return t;
                    // DOTween's defaults: amplitude 1.70158, period 0.3 of the duration.
                    const float amplitude = 1.70158f, period = 0.3f;
                    float s = period / TwoPi * (float)Math.Asin(1f / amplitude);
                    return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * TwoPi / period) + 1f;
                }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                default: return t;
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
