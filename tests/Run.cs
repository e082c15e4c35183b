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
