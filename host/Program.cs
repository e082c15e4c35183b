// The start: `Host [scene] [--seconds N] [--input FILE] [--screen WxH] [--platform P] [--prefs FILE]`.
// It makes the managers that live across scenes, loads the boot scene or the scene named, runs N
// seconds of game time at 60 frames a second, feeds the input script's events at their times, and
// prints what a player would see.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host
{
    public static int Main(string[] args)
    {
        return Run(args, Console.Out);
    }

    public static int Run(string[] args, TextWriter output)
    {
        EngineLoop.Reset();
        string scene = Scenes.Boot;
        float seconds = 5f;
        InputScript script = new InputScript();
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--seconds":
                    seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
                    break;
                case "--input":
                    script = InputScript.Parse(File.ReadAllLines(args[++i]), 0f);
                    break;
                case "--screen":
                    string[] size = args[++i].Split('x');
                    Screen.s_width = int.Parse(size[0]);
                    Screen.s_height = int.Parse(size[1]);
                    break;
                case "--platform":
                    Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
                    break;
                case "--prefs":
                    PlayerPrefs.File = args[++i];
                    break;
                default:
                    scene = args[i];
                    break;
            }
        }

        EngineLoop.Out = output;
        EngineLoop.SceneTable = Scenes.Get;
        foreach (var sheet in Scenes.SpriteSheets) EngineLoop.s_spriteSheets[sheet.Key] = sheet.Value;
        PlayerPrefs.Reload();
        foreach (Type manager in Scenes.Managers) new GameObject(manager.Name).AddComponent(manager);
        EngineLoop.LoadScene(scene);
        return Frames(script, seconds);
    }

    // Runs the frames of so many seconds of game time, feeding the script; then says how it ended.
    internal static int Frames(InputScript script, float seconds)
    {
        int frames = (int)Math.Round(seconds * EngineLoop.FrameRate);
        for (int frame = 0; frame < frames; frame++)
        {
            script.Apply(Time.time);
            EngineLoop.Step();
        }
        EngineLoop.Show("end" + (EngineLoop.Exceptions.Count > 0 ? ", " + EngineLoop.Exceptions.Count + " exception(s)" : ""));
        return EngineLoop.Exceptions.Count > 0 ? 1 : 0;
    }
}
