// Stand-in for the Unity engine (UnityEngine): not the real engine; only the members the game's scripts call, plus the host calls of Engine.
// This file: the immediate-mode GUI (GUI, GUIContent, GUIStyle, Event, Input). Nothing is drawn: each control call records an
// Engine.Control (kind, text, tooltip, rect on the screen, enabled) and may take the frame's pending left click (see Engine.Frame).

using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text { get; set; }
        public string tooltip { get; set; }

        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }

    // The scripts pass style names as strings; a style changes nothing here.
    public class GUIStyle
    {
        public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
    }

    public class Event
    {
        public static Event current { get; } = new Event();

        // The last mouse position: a click moves the mouse to its point.
        public Vector2 mousePosition { get; set; }

        // Consumes the pending click: no control takes it any more.
        public void Use() { Engine.UseClick(); }
    }

    public static class Input
    {
        // True during the frame in which a click of that button (0 left, 1 right) is processed.
        public static bool GetMouseButtonUp(int button) { return Engine.MouseButtonUp(button); }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; set; }
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static bool changed { get; set; }
        public static string tooltip { get; set; } = string.Empty;

        // Screen offsets of the open groups and windows, innermost last.
        private static readonly List<Vector2> offsets = new List<Vector2>();

        private static Vector2 Offset { get { return offsets.Count == 0 ? new Vector2(0, 0) : offsets[offsets.Count - 1]; } }

        // Called by Engine before each behaviour's OnGUI.
        internal static void ResetState(int depthValue)
        {
            skin = null;
            enabled = true;
            depth = depthValue;
            changed = false;
            tooltip = string.Empty;
            offsets.Clear();
        }

        private static Engine.Control Record(string kind, Rect rect, string text, string controlTooltip)
        {
            Vector2 offset = Offset;
            var control = new Engine.Control
            {
                Kind = kind,
                Text = text ?? string.Empty,
                Tooltip = controlTooltip ?? string.Empty,
                Rect = new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height),
                Enabled = enabled,
            };
            if (control.Rect.Contains(Event.current.mousePosition)) tooltip = control.Tooltip;
            Engine.RecordControl(control);
            return control;
        }

        private static bool Take(Engine.Control control)
        {
            return control.Enabled && Engine.TakeClick(control.Rect);
        }

        private static string TextOf(Texture image) { return image == null ? string.Empty : image.name; }

        public static void Label(Rect position, string text) { Record("Label", position, text, null); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null); }
        public static void Label(Rect position, Texture image) { Record("Label", position, TextOf(image), null); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Record("Label", position, TextOf(image), null); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content.text, content.tooltip); }

        public static void Box(Rect position, string text) { Record("Box", position, text, null); }
        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, null); }
        public static void Box(Rect position, Texture image, GUIStyle style) { Record("Box", position, TextOf(image), null); }

        public static bool Button(Rect position, string text) { return Take(Record("Button", position, text, null)); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Take(Record("Button", position, text, null)); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Take(Record("Button", position, TextOf(image), null)); }
        public static bool Button(Rect position, GUIContent content) { return Take(Record("Button", position, content.text, content.tooltip)); }

        public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, text, null); }

        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            Engine.Control control = Record("Toggle", position, text, null);
            if (Take(control))
            {
                value = !value;
                changed = true;
            }
            return value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Engine.Control control = Record("Slider", position, null, null);
            if (Take(control))
            {
                float result = leftValue + (Engine.ClickPoint.x - control.Rect.x) / (control.Rect.width - 1) * (rightValue - leftValue);
                result = Mathf.Clamp(result, System.Math.Min(leftValue, rightValue), System.Math.Max(leftValue, rightValue));
                if (result != value) changed = true;
                value = result;
            }
            return value;
        }

        // One control per cell, with that cell's text; cells fill rows of xCount.
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            int count = texts.Length;
            int rows = (count + xCount - 1) / xCount;
            float cellWidth = position.width / xCount;
            float cellHeight = rows == 0 ? position.height : position.height / rows;
            int result = selected;
            for (int i = 0; i < count; i++)
            {
                var cell = new Rect(position.x + (i % xCount) * cellWidth, position.y + (i / xCount) * cellHeight, cellWidth, cellHeight);
                if (Take(Record("SelectionGrid", cell, texts[i], null))) result = i;
            }
            if (result != selected) changed = true;
            return result;
        }

        // Controls inside are placed relative to the group's top-left.
        public static void BeginGroup(Rect position)
        {
            Vector2 offset = Offset;
            offsets.Add(new Vector2(offset.x + position.x, offset.y + position.y));
        }

        public static void EndGroup()
        {
            offsets.RemoveAt(offsets.Count - 1);
        }

        // Records a "Window" control, then calls func(id) with the window's top-left as an offset, like a group.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Record("Window", clientRect, text, null);
            int open = offsets.Count;
            BeginGroup(clientRect);
            try
            {
                if (func != null) func(id);
            }
            finally
            {
                if (offsets.Count > open) offsets.RemoveRange(open, offsets.Count - open);
            }
            return clientRect;
        }

        public static void DragWindow(Rect position) { }
    }
}
