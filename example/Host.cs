// The example host: it does the Unity engine's part for the game's scripts on top of the engine stand-in
// (stubs/UnityEngine): registers the scenes, turns typed lines into clicks and picks, runs the frames
// and reads back the screen that the GUI drew. It is not part of the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Host {
    /// <summary>Game time that runs after each line.</summary>
    public const float SecondsPerLine = 1f;

    /// <summary>
    /// Static, so Scenes.Register runs only once per process however many hosts call Start; the
    /// engine itself is reset on every Start.
    /// </summary>
    static bool registered;

    public bool IsQuit { get { return Engine.IsQuit; } }

    /// <summary>Starts the game on the title scene and returns its screen.</summary>
    public List<string> Start() {
        if (!registered) {
            Scenes.Register();
            registered = true;
        }
        Engine.Reset();
        Application.LoadLevel("title");
        Engine.Run(SecondsPerLine);
        return Screen();
    }

    /// <summary>Carries out one input line, runs the frames and returns the screen.</summary>
    public List<string> Do(string line) {
        // Splits at the first space only, so the argument keeps its inner spaces: "click New game"
        // gives the argument "New game".
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var argument = words.Length > 1 ? words[1] : string.Empty;
        var seconds = SecondsPerLine;
        switch (words[0]) {
            case "click":
                var control = FindControl(argument);
                if (control == null) {
                    return new List<string>() { "no control: " + argument };
                }
                // Clicks the middle of the control: a rect at (10,20) sized 100×30 is clicked at
                // (60,35).
                Engine.Click(control.Rect.x + control.Rect.width / 2, control.Rect.y + control.Rect.height / 2);
                break;
            case "at":
                var point = argument.Split(' ');
                float x, y;
                // Invariant culture, so "12.5" parses the same whatever the machine's locale.
                if (point.Length != 2 || !float.TryParse(point[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !float.TryParse(point[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
                    return new List<string>() { "unknown line: " + line };
                }
                Engine.Click(x, y);
                break;
            case "right":
                Engine.Click(Event.current.mousePosition.x, Event.current.mousePosition.y, 1);
                break;
            case "pick":
                Engine.Pick(argument);
                break;
            case "wait":
                // A wait sends no input; it only replaces the one second of game time with the
                // given number.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
                    return new List<string>() { "unknown line: " + line };
                }
                break;
            default:
                return new List<string>() { "unknown line: " + line };
        }
        Engine.Run(seconds);
        return Screen();
    }

    /// <summary>The Nth (from 1) control of the last screen with that text: "TEXT" or "TEXT#N".</summary>
    public Engine.Control FindControl(string text) {
        var n = 1;
        var mark = text.LastIndexOf('#');
        // TryParse leaves n at 0 when it fails, so the else restores 1. A '#' at index 0, or with
        // no number after it, stays part of the text. "Save#2" finds the second "Save". "#0" or a
        // negative N acts like 1, because Skip ignores counts below one.
        if (mark > 0 && int.TryParse(text.Substring(mark + 1), out n)) {
            text = text.Substring(0, mark);
        } else {
            n = 1;
        }
        return Engine.Screen.Where(control => control.Text == text).Skip(n - 1).FirstOrDefault();
    }

    /// <summary>The last frame's screen, a control a line.</summary>
    public List<string> Screen() {
        // Newlines are escaped so each control stays on one output line.
        return Engine.Screen.Select(control => string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2},{3},{4},{5}){6}",
            control.Kind, (control.Text ?? string.Empty).Replace("\n", "\\n"),
            control.Rect.x, control.Rect.y, control.Rect.width, control.Rect.height,
            control.Enabled ? string.Empty : " [disabled]")).ToList();
    }
}
