// Stand-in for Unity's coroutines and yield instructions (engine not rebuilt): Coroutine, WaitForSeconds,
// WaitForEndOfFrame, CustomYieldInstruction, WaitUntil, AsyncOperation, and their scheduling on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Custom, Async, Routine }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_WaitFrame;
        internal double m_ResumeTime;
        internal CustomYieldInstruction m_Custom;
        internal AsyncOperation m_Async;
        internal Coroutine m_WaitingFor;
        internal List<Coroutine> m_Waiters;

        internal Coroutine() { }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        /// <summary>Waits the given seconds of scaled (simulated) time.</summary>
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    /// <summary>A finished operation unless made by a scene load, which finishes when the scene is loaded.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone = true;
        internal float m_Progress = 1f;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }
    }

    public static partial class Engine
    {
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.m_Done = true;
            co.m_Wait = Coroutine.Wait.None;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines)
                if (ReferenceEquals(co.m_Owner, owner)) StopCoroutine(co);
        }

        // Runs the routine until it yields something to wait for, or ends.
        private static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                co.m_Wait = Coroutine.Wait.None;
                bool more;
                try { more = co.m_Routine.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return; // stopped from inside its own step
                if (!more) { Finish(co); return; }
                if (SetWait(co, co.m_Routine.Current)) return;
            }
        }

        // Returns false when there is nothing to wait for, so the routine goes on at once.
        private static bool SetWait(Coroutine co, object y)
        {
            co.m_WaitFrame = s_FrameCount;
            if (y == null) { co.m_Wait = Coroutine.Wait.NextFrame; return true; }
            var seconds = y as WaitForSeconds;
            if (seconds != null)
            {
                co.m_Wait = Coroutine.Wait.Seconds;
                co.m_ResumeTime = s_Time + seconds.m_Seconds;
                return true;
            }
            if (y is WaitForEndOfFrame) { co.m_Wait = Coroutine.Wait.EndOfFrame; return true; }
            var custom = y as CustomYieldInstruction;
            if (custom != null)
            {
                bool wait;
                try { wait = custom.keepWaiting; }
                catch (Exception e) { Debug.LogException(e); Finish(co); return true; }
                if (!wait) return false;
                co.m_Wait = Coroutine.Wait.Custom;
                co.m_Custom = custom;
                return true;
            }
            var op = y as AsyncOperation;
            if (op != null) { co.m_Wait = Coroutine.Wait.Async; co.m_Async = op; return true; }
            var other = y as Coroutine;
            if (other == null && y is IEnumerator) other = StartCoroutine(co.m_Owner, (IEnumerator)y);
            if (other != null)
            {
                if (other.m_Done) return false;
                co.m_Wait = Coroutine.Wait.Routine;
                co.m_WaitingFor = other;
                if (other.m_Waiters == null) other.m_Waiters = new List<Coroutine>();
                other.m_Waiters.Add(co);
                return true;
            }
            co.m_Wait = Coroutine.Wait.NextFrame; // any other value waits one frame
            return true;
        }

        // A finished routine resumes at once the routines that waited for it.
        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Wait = Coroutine.Wait.None;
            if (co.m_Waiters == null) return;
            foreach (Coroutine w in co.m_Waiters.ToArray())
            {
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Routine && ReferenceEquals(w.m_WaitingFor, co))
                {
                    w.m_WaitingFor = null;
                    Step(w);
                }
            }
            co.m_Waiters = null;
        }

        private static bool OwnerAlive(Coroutine co)
        {
            MonoBehaviour mb = co.m_Owner;
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
            {
                StopCoroutine(co);
                return false;
            }
            return true;
        }

        // After Update: routines waiting a frame, seconds, a condition or an operation.
        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || !OwnerAlive(co)) continue;
                bool ready = false;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.NextFrame: ready = s_FrameCount > co.m_WaitFrame; break;
                    // Every frame here adds exactly 1/60 s, unlike Unity's varying frame times,
                    // and the 1e-7 slack absorbs float rounding. WaitForSeconds(0.1f) yielded in
                    // frame 10 resumes at 10/60 + 0.1f ≈ 0.26666666816, while frame 16's clock is
                    // about 1.5e-9 less, so the routine resumes in frame 16 rather than 17. The
                    // frame check keeps WaitForSeconds(0) waiting one frame.
                    case Coroutine.Wait.Seconds: ready = s_FrameCount > co.m_WaitFrame && s_Time >= co.m_ResumeTime - 1e-7; break;
                    case Coroutine.Wait.Async: ready = co.m_Async.isDone; break;
                    case Coroutine.Wait.Custom:
                        try { ready = !co.m_Custom.keepWaiting; }
                        catch (Exception e) { Debug.LogException(e); Finish(co); }
                        break;
                }
                if (ready && !co.m_Done) Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // At the end of the frame: routines that yielded WaitForEndOfFrame before this pass began.
        private static void RunEndOfFrameCoroutines()
        {
            var waiting = s_Coroutines.FindAll(c => !c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame);
            foreach (Coroutine co in waiting)
            {
                if (co.m_Done || co.m_Wait != Coroutine.Wait.EndOfFrame || !OwnerAlive(co)) continue;
                Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
    }
}
