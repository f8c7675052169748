// Stand-in for Unity's immediate-mode UnityEngine.GUI (engine not rebuilt): records what OnGUI drew each frame; the host clicks a button by its text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>Stand-in: one label or button drawn by OnGUI.</summary>
        public sealed class Entry
        {
            public bool isButton;
            public string text;
            public Rect position;
        }

        private static List<Entry> s_Drawn = new List<Entry>();
        private static int s_DrawnFrame = -1;
        private static readonly List<string> s_Clicks = new List<string>();

        static GUI()
        {
            Engine.OnReset += () => { s_Drawn = new List<Entry>(); s_DrawnFrame = -1; s_Clicks.Clear(); };
        }

        /// <summary>Host hook: the labels and buttons drawn during the last frame (empty if nothing drew).</summary>
        public static IList<Entry> drawnLastFrame
        {
            get { return s_DrawnFrame == Time.frameCount ? s_Drawn.AsReadOnly() : new List<Entry>().AsReadOnly(); }
        }

        /// <summary>
        /// Host hook: the next GUI.Button with this text returns true (once). False, and nothing queued, if no such
        /// button was drawn during the last frame.
        /// </summary>
        public static bool Click(string text)
        {
            foreach (Entry e in drawnLastFrame)
            {
                if (e.isButton && e.text == text)
                {
                    s_Clicks.Add(text);
                    return true;
                }
            }
            return false;
        }

        private static void Record(bool isButton, Rect position, string text)
        {
            if (s_DrawnFrame != Time.frameCount)
            {
                s_Drawn = new List<Entry>();
                s_DrawnFrame = Time.frameCount;
            }
            foreach (Entry e in s_Drawn)
                if (e.isButton == isButton && e.text == text && e.position.Equals(position)) return;
            s_Drawn.Add(new Entry { isButton = isButton, text = text, position = position });
        }

        public static void Label(Rect position, string text) { Record(false, position, text); }

        public static bool Button(Rect position, string text)
        {
            Record(true, position, text);
            return s_Clicks.Remove(text);
        }
    }
}
