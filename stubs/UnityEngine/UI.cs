// Stand-in for Unity's UI (UnityEngine.Canvas and UnityEngine.UI's Graphic, Image, Text, Button and
// Slider): nothing is drawn; each change a player would see is printed with the game time.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        internal override void OnEnabledChanged() { EngineLoop.Show("canvas " + path + (enabled ? " on" : " off")); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        Color m_color = new Color(1f, 1f, 1f, 1f);

        public Color color
        {
            get { return m_color; }
            set
            {
                if (m_color.Equals(value)) return;
                m_color = value;
                EngineLoop.Show(Kind + " " + path + " color " + value);
            }
        }

        internal virtual string Kind { get { return "graphic"; } }

        internal override void OnEnabledChanged() { EngineLoop.Show(Kind + " " + path + (enabled ? " on" : " off")); }
    }

    public class Image : Graphic
    {
        Sprite m_sprite;

        internal override string Kind { get { return "image"; } }

        public Sprite sprite
        {
            get { return m_sprite; }
            set
            {
                if (m_sprite == value) return;
                m_sprite = value;
                EngineLoop.Show("image " + path + " sprite " + (value == null ? "none" : value.name));
            }
        }
    }

    public class Text : Graphic
    {
        string m_text = "";

        internal override string Kind { get { return "text"; } }

        public string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value) return;
                m_text = value;
                EngineLoop.Show("text " + path + " \"" + (value ?? "").Replace("\n", "\\n") + "\"");
            }
        }
    }

    /// <summary>
    /// Unity's Button has an onClick event and answers pointer clicks; this one is empty and has
    /// only what Behaviour gives it.
    /// </summary>
    public class Button : Behaviour { }

    public class Slider : Behaviour
    {
        float m_value;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        public float value
        {
            get { return m_value; }
            set
            {
                float v = value < minValue ? minValue : value > maxValue ? maxValue : value;
                if (m_value == v) return;
                m_value = v;
                EngineLoop.Show("slider " + path + " " + v + " of " + maxValue);
            }
        }
    }
}
