// Stands in for Unity's engine type UnityEngine.Font. From a TrueType/OpenType file it knows the
// characters that the file's cmap maps; a font without such a table (a blank placeholder) has
// every printable character, as a dynamic font falling back to the system's does.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Font : Object
    {
        private HashSet<char> m_characters;

        public Font()
        {
        }

        // The size of the font's glyphs in points; 0 when not set (GUIStyle then uses its default).
        internal int fontSize { get; private set; }

        public bool HasCharacter(char c)
        {
            return m_characters != null ? m_characters.Contains(c) : !char.IsControl(c);
        }

        internal static Font FromFile(byte[] data, string extension)
        {
            Font font = new Font();
            if (extension == ".fontsettings")
            {
                Match m = Regex.Match(Encoding.UTF8.GetString(data), @"m_FontSize:\s*(\d+)");
                font.fontSize = m.Success ? int.Parse(m.Groups[1].Value) : 0;
            }
            else
            {
                font.m_characters = ReadCmap(data);
            }
            return font;
        }

        // The characters of the first Unicode cmap subtable of format 4 or 12; null if none.
        private static HashSet<char> ReadCmap(byte[] d)
        {
            if (d.Length < 12)
            {
                return null;
            }
            int tables = Images.Be16(d, 4);
            for (int t = 0; t < tables && 12 + 16 * t + 16 <= d.Length; t++)
            {
                int rec = 12 + 16 * t;
                if (Encoding.ASCII.GetString(d, rec, 4) != "cmap")
                {
                    continue;
                }
                int cmap = (int)Images.Be32(d, rec + 8);
                for (int s = 0; s < Images.Be16(d, cmap + 2); s++)
                {
                    int platform = Images.Be16(d, cmap + 4 + 8 * s);
                    int sub = cmap + (int)Images.Be32(d, cmap + 8 + 8 * s);
                    if (platform == 1)
                    {
                        continue;
                    }
                    if (Images.Be16(d, sub) == 4)
                    {
                        return Format4(d, sub);
                    }
                    if (Images.Be16(d, sub) == 12)
                    {
                        HashSet<char> chars = new HashSet<char>();
                        for (uint g = 0; g < Images.Be32(d, sub + 12); g++)
                        {
                            int grp = sub + 16 + 12 * (int)g;
                            for (uint c = Images.Be32(d, grp); c <= Images.Be32(d, grp + 4) && c <= 0xFFFF; c++)
                            {
                                chars.Add((char)c);
                            }
                        }
                        return chars;
                    }
                }
            }
            return null;
        }

        private static HashSet<char> Format4(byte[] d, int sub)
        {
            HashSet<char> chars = new HashSet<char>();
            int segX2 = Images.Be16(d, sub + 6);
            for (int i = 0; i < segX2; i += 2)
            {
                int end = Images.Be16(d, sub + 14 + i);
                int start = Images.Be16(d, sub + 16 + segX2 + i);
                int delta = Images.Be16(d, sub + 16 + 2 * segX2 + i);
                int rangePos = sub + 16 + 3 * segX2 + i;
                int range = Images.Be16(d, rangePos);
                for (int c = start; c <= end && c != 0xFFFF; c++)
                {
                    int glyph = range == 0 ? (c + delta) & 0xFFFF : Images.Be16(d, rangePos + range + 2 * (c - start));
                    if (glyph != 0)
                    {
                        chars.Add((char)c);
                    }
                }
            }
            return chars;
        }
    }
}
