using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the program as the host starts it, from a fresh process's state: the game's statics as they
// were before the first run, and an input script of the given lines.
static class Run
{
    static readonly Dictionary<FieldInfo, object> s_initial = typeof(GameState).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    public static void Fresh()
    {
        foreach (var field in s_initial) field.Key.SetValue(null, field.Value);
    }

    public static string Host(params string[] args) { return Script(new string[0], args); }

    public static string Script(string[] input, params string[] args)
    {
        Fresh();
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, input);
        StringWriter output = new StringWriter();
        global::Host.Run(args.Concat(new[] { "--input", file }).ToArray(), output);
        File.Delete(file);
        return output.ToString();
    }
}
