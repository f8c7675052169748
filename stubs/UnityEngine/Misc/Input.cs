// Stand-in for Unity's UnityEngine.Input (engine not rebuilt): mouse, scroll and keys set by the host, one queued state a frame; no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }

    public enum TouchPhase { Began, Moved, Ended = 3 }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        private struct MouseState
        {
            public int frame;
            public Vector3 position;
            public bool left, right;
            public Vector2 scroll;
        }

        private struct KeyPress
        {
            public int frame;
            public KeyCode key;
        }

        // Each host call queues one state; a queued state takes effect in the frame after the previous one, the
        // first in the next frame to run.
        private static readonly List<MouseState> s_MouseQueue = new List<MouseState>();
        private static MouseState s_Mouse, s_PrevMouse;
        private static int s_SyncedFrame = -1;
        private static readonly List<KeyPress> s_Keys = new List<KeyPress>();

        static Input()
        {
            Engine.OnReset += () =>
            {
                s_MouseQueue.Clear();
                s_Keys.Clear();
                s_Mouse = s_PrevMouse = new MouseState();
                s_SyncedFrame = -1;
            };
        }

        private static int NextFrame(int lastQueued)
        {
            return Math.Max(Time.frameCount + 1, lastQueued + 1);
        }

        /// <summary>Host hook: the mouse position (pixels) and buttons from the next frame on (one queued state a frame).</summary>
        public static void SetMouse(Vector3 position, bool leftDown, bool rightDown = false)
        {
            Sync();
            int last = s_MouseQueue.Count > 0 ? s_MouseQueue[s_MouseQueue.Count - 1].frame : s_Mouse.frame;
            s_MouseQueue.Add(new MouseState { frame = NextFrame(last), position = position, left = leftDown, right = rightDown });
        }

        /// <summary>Host hook: the key is down during the next frame only (GetKeyDown true then).</summary>
        public static void PressKey(KeyCode key)
        {
            int last = -1;
            foreach (KeyPress k in s_Keys) if (k.key == key) last = Math.Max(last, k.frame);
            s_Keys.Add(new KeyPress { frame = NextFrame(last + 1), key = key });
        }

        private static void Sync()
        {
            int now = Time.frameCount;
            if (s_SyncedFrame == now) return;
            s_SyncedFrame = now;
            s_PrevMouse = s_Mouse;
            bool changedNow = false;
            while (s_MouseQueue.Count > 0 && s_MouseQueue[0].frame <= now)
            {
                MouseState before = s_Mouse;
                s_Mouse = s_MouseQueue[0];
                s_MouseQueue.RemoveAt(0);
                changedNow = s_Mouse.frame == now;
                s_PrevMouse = changedNow ? before : s_Mouse;
            }
            if (!changedNow) s_PrevMouse = s_Mouse;
            s_Keys.RemoveAll(k => k.frame < now - 1);
        }

        public static Vector3 mousePosition { get { Sync(); return s_Mouse.position; } }
        /// <summary>
        /// SetMouse never sets scroll, so this stays zero in this stub, unlike Unity, which gives
        /// the wheel's movement this frame.
        /// </summary>
        public static Vector2 mouseScrollDelta { get { Sync(); return s_Mouse.scroll; } }

        /// <summary>
        /// Only buttons 0 and 1 are kept here, so button 2 and up always give false in this stub,
        /// where Unity reports the middle and other buttons.
        /// </summary>
        private static bool Button(MouseState s, int button) { return button == 0 ? s.left : button == 1 && s.right; }

        public static bool GetMouseButton(int button) { Sync(); return Button(s_Mouse, button); }
        public static bool GetMouseButtonDown(int button) { Sync(); return Button(s_Mouse, button) && !Button(s_PrevMouse, button); }
        public static bool GetMouseButtonUp(int button) { Sync(); return !Button(s_Mouse, button) && Button(s_PrevMouse, button); }

        private static bool KeyAt(KeyCode key, int frame)
        {
            Sync();
            foreach (KeyPress k in s_Keys) if (k.key == key && k.frame == frame) return true;
            return false;
        }

        public static bool GetKeyDown(KeyCode key) { return KeyAt(key, Time.frameCount); }

        /// <summary>
        /// Always zero in this stub, unlike Unity, which counts the touches on a touch screen.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }
    }
}
