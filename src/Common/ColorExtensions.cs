namespace FendaTo.Common
{
    using System.Globalization;
    using UnityEngine;

    /// <summary>
    /// Conversions between colours and the hex text used in rich text tags.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// Reads "RRGGBB", "RRGGBBAA" or "RGB", also after a '#' as in "&lt;color=#FF0000&gt;".
        /// Any other form gives black.
        /// </summary>
        public static Color HexToColor(this string hex)
        {
            int hash = hex.LastIndexOf('#');
            if (hash >= 0) hex = hex.Substring(hash + 1);

            int length = 0;
            while (length < hex.Length && System.Uri.IsHexDigit(hex[length])) length++;
            hex = hex.Substring(0, length);

            if (length == 3)
            {
                hex = new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
                length = 6;
            }
            if (length != 6 && length != 8) return Color.black;

            float a = length == 8 ? HexByte(hex, 6) : 1f;
            return new Color(HexByte(hex, 0), HexByte(hex, 2), HexByte(hex, 4), a);
        }

        /// <summary>
        /// Gives "RRGGBB" without '#'; alpha is left out.
        /// </summary>
        public static string ColorToHex(this Color color)
        {
            return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
        }

        public static string ColorToHex(this Color32 color)
        {
            return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        }

        /// <summary>
        /// Inverts red, green and blue; alpha is kept.
        /// </summary>
        public static Color Invert(this Color color)
        {
            return new Color(1f - color.r, 1f - color.g, 1f - color.b, color.a);
        }

        /// <summary>
        /// Where value lies on the line from a to b in red, green and blue, clamped to 0..1.
        /// With invert the result is 1 minus that, so the smallest result marks the b closest
        /// to value. Equal a and b give 0 before inverting.
        /// </summary>
        public static float InverseLerp(Color a, Color b, Color value, bool invert)
        {
            float dr = b.r - a.r, dg = b.g - a.g, db = b.b - a.b;
            float lengthSquared = dr * dr + dg * dg + db * db;
            float t = 0f;
            if (lengthSquared > 0f)
            {
                t = ((value.r - a.r) * dr + (value.g - a.g) * dg + (value.b - a.b) * db) / lengthSquared;
                t = Mathf.Clamp01(t);
            }
            return invert ? 1f - t : t;
        }

        private static float HexByte(string hex, int start)
        {
            return int.Parse(hex.Substring(start, 2), NumberStyles.AllowHexSpecifier) / 255f;
        }

        private static int ToByte(float channel)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f);
        }
    }
}
