/*
 * Drives the game from a text script named on the command line. Host starts on a data folder, and
 * each script line is split on spaces and handed to Execute, which turns it into a Host call. The
 * run stops when the script ends or the engine reports quit. Exit code 2 means no script was
 * given, 1 means a line Execute rejected (reported with its file line number), and 0 means the run
 * finished.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// dotnet run --project example -- &lt;script&gt; [--data &lt;folder&gt;]
/// Script lines: hold &lt;Axis|Button&gt; [value] &lt;seconds&gt; (LeftShift+Button holds Left Shift too),
/// press &lt;Button&gt;, wait &lt;seconds&gt;, show, # comment.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0) {
            Console.Error.WriteLine("usage: dotnet run --project example -- <script> [--data <folder>]");
            return 2;
        }
        // Without --data, each run gets a new, uniquely named folder under the temp path; a
        // trailing --data with no folder after it is ignored.
        var data = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        var dataAt = Array.IndexOf(args, "--data");
        if (dataAt >= 0 && dataAt + 1 < args.Length) {
            data = Path.GetFullPath(args[dataAt + 1]);
        }

        Host.Start(data);
        var number = 0;
        foreach (var raw in File.ReadAllLines(args[0])) {
            // Counted before blank and comment lines are skipped, so error reports match the
            // script's own line numbers.
            number++;
            var line = raw.Trim();
            if (line == "" || line.StartsWith("#")) {
                continue;
            }
            if (Engine.hasQuit) {
                break;
            }
            if (!Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) {
                Console.Error.WriteLine(args[0] + ":" + number + ": cannot read '" + line + "'");
                return 1;
            }
        }
        Host.Log(Engine.hasQuit ? "quit" : "script ended");
        return 0;
    }

    /// <summary>
    /// Invariant culture makes '0.5' read the same on any machine; text that is not a number throws
    /// instead of being rejected.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static bool Execute(string[] words)
    {
        switch (words[0]) {
            case "wait" when words.Length == 2:
                Host.Run(Number(words[1]));
                return true;
            case "show" when words.Length == 1:
                Host.Show();
                return true;
            case "press" when words.Length == 2 && Enum.TryParse(words[1], out MappedButton pressed):
                Host.Press(pressed);
                return true;
            // The seconds are always the last word, so 'hold <Axis> 0.5 2' holds the axis at 0.5
            // for 2 seconds and 'hold <Axis> 2' at 1. A button accepts no value word.
            case "hold" when words.Length == 3 || words.Length == 4:
                var control = words[1];
                var shift = control.StartsWith("LeftShift+");
                control = shift ? control.Substring("LeftShift+".Length) : control;
                var seconds = Number(words[words.Length - 1]);
                if (Enum.TryParse(control, out MappedAxis axis)) {
                    Host.Hold(axis, words.Length == 4 ? Number(words[2]) : 1, seconds);
                    return true;
                }
                if (Enum.TryParse(control, out MappedButton button) && words.Length == 3) {
                    Host.Hold(button, seconds, shift);
                    return true;
                }
                return false;
        }
        return false;
    }
}
