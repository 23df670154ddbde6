// Stand-in for the Unity engine: ColorUtility, parsing HTML colour strings for real.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        /// <summary>Parses #RGB, #RGBA, #RRGGBB, #RRGGBBAA and a few colour names; on failure color is (0,0,0,0) and false is returned.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            if (htmlString[0] != '#')
            {
                switch (htmlString.ToLowerInvariant())
                {
                    case "red": color = new Color(1f, 0f, 0f, 1f); return true;
                    case "cyan": color = new Color(0f, 1f, 1f, 1f); return true;
                    case "blue": color = new Color(0f, 0f, 1f, 1f); return true;
                    case "darkblue": color = new Color(0f, 0f, 160f / 255f, 1f); return true;
                    case "lightblue": color = new Color(173f / 255f, 216f / 255f, 230f / 255f, 1f); return true;
                    case "purple": color = new Color(128f / 255f, 0f, 128f / 255f, 1f); return true;
                    case "yellow": color = new Color(1f, 1f, 0f, 1f); return true;
                    case "lime": color = new Color(0f, 1f, 0f, 1f); return true;
                    case "fuchsia": case "magenta": color = new Color(1f, 0f, 1f, 1f); return true;
                    case "white": color = new Color(1f, 1f, 1f, 1f); return true;
                    case "silver": color = new Color(192f / 255f, 192f / 255f, 192f / 255f, 1f); return true;
                    case "grey": case "gray": color = new Color(128f / 255f, 128f / 255f, 128f / 255f, 1f); return true;
                    case "black": color = new Color(0f, 0f, 0f, 1f); return true;
                    case "orange": color = new Color(1f, 165f / 255f, 0f, 1f); return true;
                    case "brown": color = new Color(165f / 255f, 42f / 255f, 42f / 255f, 1f); return true;
                    case "maroon": color = new Color(128f / 255f, 0f, 0f, 1f); return true;
                    case "green": color = new Color(0f, 128f / 255f, 0f, 1f); return true;
                    case "olive": color = new Color(128f / 255f, 128f / 255f, 0f, 1f); return true;
                    case "navy": color = new Color(0f, 0f, 128f / 255f, 1f); return true;
                    case "teal": color = new Color(0f, 128f / 255f, 128f / 255f, 1f); return true;
                    case "aqua": color = new Color(0f, 1f, 1f, 1f); return true;
                }
                return false;
            }
            string hex = htmlString.Substring(1);
            uint value;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value)) return false;
            float r, g, b, a = 1f;
            switch (hex.Length)
            {
                case 3:
                    r = ((value >> 8) & 0xF) * 17 / 255f; g = ((value >> 4) & 0xF) * 17 / 255f; b = (value & 0xF) * 17 / 255f;
                    break;
                case 4:
                    r = ((value >> 12) & 0xF) * 17 / 255f; g = ((value >> 8) & 0xF) * 17 / 255f; b = ((value >> 4) & 0xF) * 17 / 255f; a = (value & 0xF) * 17 / 255f;
                    break;
                case 6:
                    r = ((value >> 16) & 0xFF) / 255f; g = ((value >> 8) & 0xFF) / 255f; b = (value & 0xFF) / 255f;
                    break;
                case 8:
                    r = ((value >> 24) & 0xFF) / 255f; g = ((value >> 16) & 0xFF) / 255f; b = ((value >> 8) & 0xFF) / 255f; a = (value & 0xFF) / 255f;
                    break;
                default:
                    return false;
            }
            color = new Color(r, g, b, a);
            return true;
        }

        /// <summary>RRGGBBAA in upper-case hex, without the '#'.</summary>
        public static string ToHtmlStringRGBA(Color color)
        {
            Func<float, int> b = c => (int)Math.Round(Math.Max(0f, Math.Min(1f, c)) * 255f);
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", b(color.r), b(color.g), b(color.b), b(color.a));
        }
    }
}
