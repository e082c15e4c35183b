// The host's scene table: what Unity's scene files would hold, the game's MonoBehaviours of each
// scene by name, and the sizes of the sprite sheets the game loads. A scene not in the table loads
// empty.
using System;
using System.Collections.Generic;

static class Scenes
{
    public const string Boot = "boot";

    static readonly Dictionary<string, Type[]> s_table = new Dictionary<string, Type[]>
    {
        { Boot, new[] { typeof(scriptOpening) } },
    };

    public static readonly Dictionary<string, int> SpriteSheets = new Dictionary<string, int>();

    public static Type[] Get(string name)
    {
        Type[] scripts;
        return s_table.TryGetValue(name, out scripts) ? scripts : null;
    }
}
