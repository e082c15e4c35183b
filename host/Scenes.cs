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
        { "sceneMenu", new[] { typeof(scriptMenu) } },
        { "sceneRondo", new[] { typeof(scriptRondo) } },
        { "scenePlay0", new[] { typeof(Play) } },
        { "scenePlay1", new[] { typeof(Play) } },
        { "scenePlay2", new[] { typeof(Play) } },
        { "scenePlay3", new[] { typeof(Play) } },
        { "scenePlay4", new[] { typeof(Play) } },
        { "scenePlay5", new[] { typeof(Play) } },
    };

    // The managers that live across scenes, made before the first scene.
    public static readonly Type[] Managers = { typeof(GameManager), typeof(AudioManager), typeof(FadeManager) };

    // guiEmblem: the 32 team emblems, then the 3 cups; guiPlay: the look buttons.
    public static readonly Dictionary<string, int> SpriteSheets = new Dictionary<string, int>
    {
        { "guiEmblem", 35 },
        { "guiPlay", 4 },
    };

    public static Type[] Get(string name)
    {
        Type[] scripts;
        return s_table.TryGetValue(name, out scripts) ? scripts : null;
    }
}
