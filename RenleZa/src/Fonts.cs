/*
 * Resolves font families by name and builds Font objects, replacing a requested style the family
 * lacks. The installed families and the Arial fallback are looked up once and cached in static
 * fields. The name-based GetFont overloads resolve through Find and end in the FontFamily
 * overload, which adjusts the style. The fitting overload measures text with MeasureString and
 * shrinks a pixel font until the text fits a box. PopulateFonts and RandomFontFamily work from the
 * same cached installed list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

namespace RenleZa
{
    /// <summary>
    /// Font helpers. A family that is not installed falls back to Arial, and Arial to the generic sans-serif family.
    /// </summary>
    public static class Fonts
    {
        /// <summary>
        /// Filled on the first read of Installed and never refreshed, so families installed while
        /// the program runs are not seen.
        /// </summary>
        private static FontFamily[] installed;
        private static FontFamily arial;

        private static FontFamily[] Installed
        {
            get { return installed ?? (installed = new InstalledFontCollection().Families); }
        }

        public static FontFamily ArialFontFamily
        {
            // Resolved only once. Find with no private families searches only the installed list.
            // When no family is named Arial, in any letter case, the generic sans-serif family is
            // cached instead.
            get { return arial ?? (arial = Find("Arial", null) ?? FontFamily.GenericSansSerif); }
        }

        public static string ArialFontFamilyName { get { return ArialFontFamily.Name; } }

        private static FontFamily Find(string name, FontFamily[] privateFamilies)
        {
            // Private families are searched before installed ones, so a private family sharing a
            // name with an installed one wins. The first case-insensitive match is returned, and
            // null when none matches.
            foreach (FontFamily[] families in new[] { privateFamilies, Installed })
                if (families != null)
                    foreach (FontFamily f in families)
                        if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }

        public static Font GetFont(FontFamily family, float size, FontStyle style, GraphicsUnit unit)
        {
            // A style the family lacks (a bold-only font asked for regular, say) would throw.
            if (!family.IsStyleAvailable(style))
                style = family.IsStyleAvailable(FontStyle.Regular) ? FontStyle.Regular : FontStyle.Bold;
            return new Font(family, size, style, unit);
        }

        public static Font GetFont(string familyName, float size, FontStyle style, GraphicsUnit unit, FontFamily[] privateFamilies)
        {
            // An unknown name falls back to Arial rather than failing, so the Font returned may be
            // of another family than asked.
            return GetFont(Find(familyName, privateFamilies) ?? ArialFontFamily, size, style, unit);
        }

        public static Font GetFont(string familyName, float size, FontStyle style, GraphicsUnit unit)
        {
            return GetFont(familyName, size, style, unit, null);
        }

        public static Font GetFont(string familyName, float size, FontStyle style) { return GetFont(familyName, size, style, GraphicsUnit.Point); }

        public static Font GetFont(string familyName, float size) { return GetFont(familyName, size, FontStyle.Regular); }

        /// <summary>
        /// The largest pixel font, starting at size and shrinking, in which text fits width (and height when above 0).
        /// </summary>
        public static Font GetFont(string familyName, FontStyle style, int width, int height, float size, string text)
        {
            Font font = GetFont(familyName, size, style, GraphicsUnit.Pixel);
            // Makes at most 100 tries and stops at size 1. The height ratio counts only when
            // height is above 0, and Max(1, ...) keeps an empty measurement from dividing by zero.
            for (int i = 0; i < 100 && font.Size > 1; i++)
            {
                Size s = MeasureString(font, text);
                float scale = Math.Min((float)width / Math.Max(1, s.Width), height > 0 ? (float)height / Math.Max(1, s.Height) : 1f);
                if (scale >= 1) break;
                // Jumps straight to the predicted size but shrinks by at least 5%. With width 100
                // and text 200 px wide at size 40, scale is 0.5 and next is min(20, 38) = 20. Text
                // 105 px wide gives next min(38.1, 38) = 38.
                float next = Math.Max(1, Math.Min(font.Size * scale, font.Size * 0.95f));
                // Each discarded font is disposed; the caller owns the one returned.
                font.Dispose();
                font = GetFont(familyName, next, style, GraphicsUnit.Pixel);
            }
            return font;
        }

        public static Font GetArialFont(float size) { return GetArialFont(size, FontStyle.Regular, GraphicsUnit.Pixel); }

        public static Font GetArialFont(float size, FontStyle style, GraphicsUnit unit) { return GetFont(ArialFontFamily, size, style, unit); }

        public static Font GetSegoeUI(float size) { return GetFont("Segoe UI", size); }

        public static FontStyle GetFontStyle(bool bold, bool italic, bool underline, bool strikeout)
        {
            return (bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0) | (underline ? FontStyle.Underline : 0) |
                (strikeout ? FontStyle.Strikeout : 0);
        }

        /// <summary>The size of text in font, in pixels, rounded up.</summary>
        public static Size MeasureString(Font font, string text)
        {
            // A 1 x 1 bitmap only supplies a Graphics to measure with, and both are disposed
            // before returning.
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
                return Size.Ceiling(g.MeasureString(text, font));
        }

        public static StringFormat GetStringFormat(StringAlignment alignment, StringAlignment lineAlignment)
        {
            return new StringFormat { Alignment = alignment, LineAlignment = lineAlignment };
        }

        /// <summary>The project ships no font files, so there are no private families.</summary>
        public static FontFamily[] GetPrivateFontFamilies() { return new FontFamily[0]; }

        /// <summary>The installed and the private families, sorted by name.</summary>
        public static FontFamily[] PopulateFonts(FontFamily[] privateFamilies)
        {
            // Builds a new list, so sorting it leaves the cached installed array in its own order.
            List<FontFamily> list = new List<FontFamily>(Installed);
            if (privateFamilies != null) list.AddRange(privateFamilies);
            list.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            return list.ToArray();
        }

        /// <summary>A random family of families; symbol fonts (Symbol, Wingdings, Webdings, Marlett...) only when allowed.</summary>
        public static FontFamily RandomFontFamily(FontFamily[] families, Random rand, bool allowSymbolFont)
        {
            List<FontFamily> list = new List<FontFamily>();
            foreach (FontFamily f in families ?? new FontFamily[0])
            {
                string name = f.Name.ToLowerInvariant();
                // Tests run on the lower-cased name, so any name containing symbol, such as Segoe
                // UI Symbol, is left out too. With no families, or none left after filtering,
                // Arial's family is returned.
                if (allowSymbolFont || !(name.Contains("symbol") || name.Contains("dings") || name.Contains("dingbat") || name == "marlett"))
                    list.Add(f);
            }
            return list.Count > 0 ? list[rand.Next(list.Count)] : ArialFontFamily;
        }
    }
}
