// Stand-in for TextMeshPro's TMP_Text and TextMeshProUGUI (plug-in absent): hold their text; preferred size is measured with fixed glyph metrics instead of a font.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Measuring: every glyph advances half the font size, an inline sprite a whole font size, a line
    /// is 1.2 font sizes tall; rich-text tags take no room. Words wrap at the width given less the left
    /// and right margins (margin is left, top, right, bottom).
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        private const float GlyphAdvance = 0.5f;
        private const float SpriteAdvance = 1f;
        private const float LineHeight = 1.2f;
        private const char SpriteGlyph = '\uFFFC';

        private static readonly Regex Tag = new Regex("<[^<>]*>");

        private string m_Text = "";
        private float m_FontSize = 36f;
        private Vector4 m_Margin;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public float fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public virtual Vector4 margin
        {
            get { return m_Margin; }
            set { m_Margin = value; }
        }

        /// <summary>The size the text needs when laid out inside width x height (wrapping at width).</summary>
        public Vector2 GetPreferredValues(float width, float height)
        {
            float horizontal = m_Margin.x + m_Margin.z;
            float vertical = m_Margin.y + m_Margin.w;
            float wrapWidth = width - horizontal;
            List<float> lines = Layout(Visible(m_Text), wrapWidth);
            float widest = 0f;
            foreach (float line in lines)
            {
                widest = Mathf.Max(widest, line);
            }
            return new Vector2(widest + horizontal, lines.Count * LineHeight * m_FontSize + vertical);
        }

        /// <summary>The text as laid out: tags dropped, sprites one placeholder glyph, line breaks kept.</summary>
        private static string Visible(string text)
        {
            return Tag.Replace(text, m =>
            {
                string tag = m.Value.ToLowerInvariant();
                if (tag.StartsWith("<sprite"))
                {
                    return SpriteGlyph.ToString();
                }
                if (tag == "<br>")
                {
                    return "\n";
                }
                return "";
            });
        }

        private float Advance(char c)
        {
            return (c == SpriteGlyph ? SpriteAdvance : GlyphAdvance) * m_FontSize;
        }

        private float Measure(string s)
        {
            float w = 0f;
            foreach (char c in s)
            {
                w += Advance(c);
            }
            return w;
        }

        /// <summary>
        /// Widths of the laid-out lines; an empty text has no lines. A width of zero or less wraps
        /// nothing; a word wider than a whole line breaks between glyphs.
        /// </summary>
        private List<float> Layout(string text, float wrapWidth)
        {
            List<float> lines = new List<float>();
            if (text.Length == 0)
            {
                return lines;
            }
            bool wrap = wrapWidth > 0f;
            foreach (string paragraph in text.Replace("\r", "").Split('\n'))
            {
                float line = 0f;
                bool started = false;
                foreach (string word in paragraph.Split(' '))
                {
                    float w = Measure(word);
                    float space = started ? Advance(' ') : 0f;
                    if (wrap && line > 0f && line + space + w > wrapWidth)
                    {
                        lines.Add(line);
                        line = 0f;
                        space = 0f;
                    }
                    if (wrap && line == 0f && w > wrapWidth)
                    {
                        foreach (char c in word)
                        {
                            float a = Advance(c);
                            if (line > 0f && line + a > wrapWidth)
                            {
                                lines.Add(line);
                                line = 0f;
                            }
                            line += a;
                        }
                    }
                    else
                    {
                        line += space + w;
                    }
                    started = true;
                }
                lines.Add(line);
            }
            return lines;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
