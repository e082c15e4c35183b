using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the program as the host starts it, from a fresh process's state: the game's statics as they
// were before the first run, a saved-prefs file of its own unless the arguments name one, and an
// input script of the given lines.
static class Run
{
    static readonly Dictionary<FieldInfo, object> s_initial = typeof(GameState).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    static StringWriter s_output = new StringWriter();
    static int s_read;

    public static void Fresh()
    {
        foreach (var field in s_initial) field.Key.SetValue(null, field.Value);
    }

    public static string NewPrefs()
    {
        string file = Path.GetTempFileName();
        File.Delete(file);
        return file;
    }

    // A saved-prefs file holding these "key=value" lines, as an earlier run would have left it.
    public static string Prefs(params string[] lines)
    {
        string file = NewPrefs();
        File.WriteAllLines(file, lines);
        return file;
    }

    public static readonly string[] Start = { "1 click OnButtonPlay" };

    public static string[] Joined(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

    // A run played by touch, with its own saved prefs.
    public static string Android(string[] input, float seconds, string prefs)
    {
        return Script(input, "--seconds", seconds.ToString(System.Globalization.CultureInfo.InvariantCulture), "--platform", "Android", "--prefs", prefs);
    }

    // A finger flicked over the ground from one point to another in a fifth of a second.
    public static string[] Flick(float time, float x0, float z0, float x1, float z1)
    {
        string[] lines = new string[5];
        for (int k = 0; k < 5; k++)
        {
            string at = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} touch {1} at {2} {3}",
                time + 0.05f * k, k == 0 ? "began" : k == 4 ? "ended" : "moved", x0 + (x1 - x0) * k / 4f, z0 + (z1 - z0) * k / 4f);
            lines[k] = at;
        }
        return lines;
    }

    // The play scene's Play, and what it holds.
    public static Play Play { get { return (Play)UnityEngine.Object.FindObjectOfType(typeof(Play)); } }

    public static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }

    public static Play.PLAYER Player(int n, int i) { return Field<Play.PLAYER[,]>(Play, "m_player_")[n, i]; }

    public static string Host(params string[] args) { return Script(new string[0], args); }

    public static string Script(string[] input, params string[] args) { return Prepared(null, input, args); }

    // As Script, with the statics set up first, as if an earlier part of the program had left them so.
    public static string Prepared(System.Action setup, string[] input, params string[] args)
    {
        Fresh();
        if (setup != null) setup();
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, input);
        if (!args.Contains("--prefs")) args = args.Concat(new[] { "--prefs", NewPrefs() }).ToArray();
        s_output = new StringWriter();
        s_read = 0;
        global::Host.Run(args.Concat(new[] { "--input", file }).ToArray(), s_output);
        File.Delete(file);
        return Printed();
    }

    // Goes on from where the last run stopped: loads the scene if one is named, then runs the
    // seconds with the input lines, their times counted from now.
    public static string More(string scene, float seconds, params string[] input)
    {
        if (scene != null) EngineLoop.LoadScene(scene);
        global::Host.Frames(InputScript.Parse(input, Time.time), seconds);
        return Printed();
    }

    static string Printed()
    {
        string all = s_output.ToString();
        string text = all.Substring(s_read);
        s_read = all.Length;
        return text;
    }
}
