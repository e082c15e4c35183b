// The host's input script: one event a line, "TIME EVENT ARGS", TIME in seconds of game time; each
// event is fed at the start of the first frame at or after its time. Blank lines and lines starting
// with # are skipped.
//   click HANDLER              a UI button: calls HANDLER on the scene's MonoBehaviour that has it
//   key Escape                 a key pressed this frame
//   mouse move DX DY           the "Mouse X" / "Mouse Y" axes for this frame
//   mouse down|up B            mouse button B (0 left, 1 right, 2 middle) pressed or released
//   touch began|moved|ended X Y        the finger at screen point X Y
//   touch began|moved|ended at X Z     the finger over ground point X Z, through the main camera
//   dialog ANSWER              answers the oldest native dialog on screen (RATED, REMIND, DECLINED, close)
//   dump [PREFIX]              prints the positions of the scene's objects (whose path starts so)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

sealed class InputScript
{
    readonly List<KeyValuePair<float, string[]>> m_events = new List<KeyValuePair<float, string[]>>();
    int m_next;
    Touch? m_touch;

    // The script's lines; their times count from the given start.
    public static InputScript Parse(string[] lines, float start)
    {
        InputScript script = new InputScript();
        foreach (string raw in lines)
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            script.m_events.Add(new KeyValuePair<float, string[]>(start + Num(words[0]), words.Skip(1).ToArray()));
        }
        script.m_events.Sort((a, b) => a.Key.CompareTo(b.Key));
        return script;
    }

    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public void Apply(float now)
    {
        // A finger that was lifted last frame is gone; one that stays down is still.
        if (m_touch.HasValue)
        {
            Touch t = m_touch.Value;
            if (t.phase == TouchPhase.Ended) m_touch = null;
            else m_touch = new Touch { position = t.position, phase = TouchPhase.Stationary };
        }
        while (m_next < m_events.Count && m_events[m_next].Key <= now + 0.0001f)
        {
            string[] e = m_events[m_next++].Value;
            try
            {
                Feed(e);
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
            {
                EngineLoop.Show("input: cannot read \"" + string.Join(" ", e) + "\"");
            }
        }
        Input.s_touches = m_touch.HasValue ? new[] { m_touch.Value } : new Touch[0];
        if (m_touch.HasValue) Input.mousePosition = m_touch.Value.position;
    }

    void Feed(string[] e)
    {
        switch (e[0])
        {
            case "click":
                Click(e[1]);
                break;
            case "key":
                Input.s_keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), e[1]));
                break;
            case "mouse":
                if (e[1] == "move")
                {
                    Input.s_mouseX = Num(e[2]);
                    Input.s_mouseY = Num(e[3]);
                }
                else
                {
                    int b = int.Parse(e[2]);
                    bool down = e[1] == "down";
                    Input.s_button[b] = down;
                    (down ? Input.s_buttonDown : Input.s_buttonUp)[b] = true;
                }
                break;
            case "touch":
                Vector2 pos = e[2] == "at"
                    ? (Vector2)Camera.main.WorldToScreenPoint(new Vector3(Num(e[3]), 0f, Num(e[4])))
                    : new Vector2(Num(e[2]), Num(e[3]));
                TouchPhase phase = e[1] == "began" ? TouchPhase.Began : e[1] == "moved" ? TouchPhase.Moved : TouchPhase.Ended;
                m_touch = new Touch { position = pos, phase = phase };
                break;
            case "dialog":
                if (EngineLoop.s_dialogs.Count == 0)
                {
                    EngineLoop.Show("input: no dialog to answer");
                    break;
                }
                Action<string> dialog = EngineLoop.s_dialogs[0];
                EngineLoop.s_dialogs.RemoveAt(0);
                dialog(e[1]);
                break;
            case "dump":
                foreach (GameObject root in EngineLoop.Roots()) Dump(root, e.Length > 1 ? e[1] : "");
                break;
            default:
                EngineLoop.Show("input: unknown event " + e[0]);
                break;
        }
    }

    // As a Button does: the handler of that name on the scene's MonoBehaviour that has one.
    static void Click(string handler)
    {
        foreach (GameObject root in EngineLoop.Roots())
        {
            if (root.m_persistent) continue;
            foreach (MonoBehaviour mb in root.m_components.OfType<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null) continue;
                EngineLoop.Show("click " + handler);
                EngineLoop.Invoke(mb, handler, null);
                return;
            }
        }
        EngineLoop.Show("click " + handler + ": no such handler in the scene");
    }

    static void Dump(GameObject go, string prefix)
    {
        if (!go.activeInHierarchy) return;
        if (go.path.StartsWith(prefix)) EngineLoop.Show("at " + go.path + " " + go.transform.position);
        foreach (Transform child in go.transform.m_children) Dump(child.gameObject, prefix);
    }
}
