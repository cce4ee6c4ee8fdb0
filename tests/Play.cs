using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game driven through the example host, line by line, as a player types them.</summary>
public class Play {
    /// <summary>
    /// Global, Engine and the save files are shared statics, which is why the assembly runs its
    /// tests one at a time.
    /// </summary>
    readonly Host host = new Host();

    public Play() {
        // A fixed seed makes random outcomes repeat from run to run. Tests rely on it for exact
        // numbers, such as a skill rise or the monthly figure in 出兵.
        Random.InitState(1);
        Lines = host.Start();
    }

    public List<string> Lines { get; private set; }

    public Play Do(params string[] lines) {
        foreach (var line in lines) {
            Lines = host.Do(line);
            // The host answers a missing control or a mistyped line with these texts. Checking
            // after each line makes the test fail at that step.
            Assert.DoesNotContain(Lines, l => l.StartsWith("no control") || l.StartsWith("unknown line"));
        }
        return this;
    }

    /// <summary>From the title to the game screen, playing the clan of that row of 勢力選択 (1 to 5).</summary>
    public static Play NewGame(int clanRow = 2) {
        // "#N" counts every control with that text on screen. One 選択 comes before the rows, so row
        // r is 選択#(r+1).
        return new Play().Do("click startButton", "click 選択", "click 選択#" + (clanRow + 1), "click 実行", "click OK");
    }

    /// <summary>命令終了, then OK on every alert that the month shows.</summary>
    public Play EndMonths(int months = 1) {
        for (int i = 0; i < months; i++) {
            Do("click 命令終了");
            // One month can raise alerts one after another, so OK is clicked until none is left.
            while (Shows("OK")) {
                Do("click OK");
            }
        }
        return this;
    }

    /// <summary>
    /// A left click on the control with that text ("TEXT" or "TEXT#N") at a point of it that no button drawn above it
    /// covers (a castle or city window floats above the dialogs that it opens, as Unity's windows do).
    /// </summary>
    public Play Press(string text) {
        var target = Control(text);
        Assert.NotNull(target);
        // Controls later in Engine.Screen are drawn above the target. Labels, boxes and windows
        // take no clicks, and full-screen controls would cover every point, so none of these
        // count.
        var above = Engine.Screen.SkipWhile(control => control != target).Skip(1)
            .Where(control => control.Enabled && control.Kind != "Label" && control.Kind != "Box" && control.Kind != "Window")
            .Where(control => control.Rect.width < Screen.width || control.Rect.height < Screen.height).ToList();
        // Points 1 pixel inside the edge are tried in 2-pixel steps, and the first uncovered one
        // gets the click.
        for (var y = (int)target.Rect.y + 1; y < target.Rect.yMax; y += 2) {
            for (var x = (int)target.Rect.x + 1; x < target.Rect.xMax; x += 2) {
                if (!above.Any(control => control.Rect.Contains(new Vector2(x, y)))) {
                    return Do("at " + x + " " + y);
                }
            }
        }
        throw new System.InvalidOperationException(text + " is covered");
    }

    public bool Shows(string text) {
        return Engine.Screen.Any(control => control.Text == text);
    }

    public Engine.Control Control(string text) {
        return host.FindControl(text);
    }

    /// <summary>The text drawn right after the control with that text ("TEXT" or "TEXT#N"): a caption's value.</summary>
    public string After(string text) {
        var screen = Engine.Screen.ToList();
        var control = Control(text);
        Assert.NotNull(control);
        // This is the next control in draw order. If the control is the last one drawn, the index
        // is out of range and this throws.
        return screen[screen.IndexOf(control) + 1].Text;
    }

    public bool IsQuit { get { return host.IsQuit; } }

    public void NoErrors() {
        Assert.Empty(Engine.Exceptions);
    }
}
