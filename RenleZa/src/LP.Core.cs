using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace RenleZa
{
    public partial class LP
    {
        /// <summary>
        /// Picks the text of column i: English, Dutch, German, French, Spanish, Portuguese, Italian,
        /// Russian, Polish, Japanese. A language outside these columns gets the English text.
        /// </summary>
        private static string Text(int i, string en, string nl, string de, string fr, string es, string pt, string it, string ru, string pl, string ja)
        {
            switch (i)
            {
                case 1: return nl;
                case 2: return de;
                case 3: return fr;
                case 4: return es;
                case 5: return pt;
                case 6: return it;
                case 7: return ru;
                case 8: return pl;
                case 9: return ja;
                default: return en;
            }
        }

        // LanguageItems that effects name through LP (OldPhoto, WaterDrops).
        public const LanguageItem Noise = LanguageItem.Noise, Hue = LanguageItem.Hue, Red = LanguageItem.Red, Green = LanguageItem.Green,
            Blue = LanguageItem.Blue, Angle = LanguageItem.Angle, Percentage = LanguageItem.Percentage,
            SmoothLevel = LanguageItem.SmoothLevel, RandomDust = LanguageItem.RandomDust, RandomDust_Help = LanguageItem.RandomDust_Help, MaximumWidth = LanguageItem.MaximumWidth,
            Unit = LanguageItem.Unit, TiltAngle = LanguageItem.TiltAngle, DropShadowShadowSize = LanguageItem.DropShadowShadowSize, SmoothImage = LanguageItem.SmoothImage,
            SmoothImage_Help = LanguageItem.SmoothImage_Help, CutImage = LanguageItem.CutImage, CutImage_Help = LanguageItem.CutImage_Help;

        // Effects applied through a filter: the items of the Adjust, Andy Warhol and Pop Art menus and of the Effects submenus that
        // are no submenu themselves (the Effects menu's own items are commands: Effect Browser, Repeat Last Action...).
        private static readonly EffectType[] filterEffects = FilterEffects();

        public LP(int language) { Language = language; }

        /// <summary>The LP column used by the instance members.</summary>
        public int Language { get; set; }

        /// <summary>
        /// No translation table exists, so every language gets the item's name split into words: MaintainAspectRatio and
        /// MAINTAIN_ASPECT_RATIO give "Maintain Aspect Ratio"; a group prefix (MSG_, DESC_, COMMENT_, TEXT_, ACTION_, web_) is dropped.
        /// ISOLanguage gives the language's ISO 639-1 code.
        /// </summary>
        public static string Text(int language, LanguageItem item)
        {
            if (item == LanguageItem.ISOLanguage) return Text(language, "en", "nl", "de", "fr", "es", "pt", "it", "ru", "pl", "ja");
            string s = Regex.Replace(itemNames.TryGetValue(item, out string name) ? name : item.ToString(), "^(MSG|DESC|COMMENT|TEXT|ACTION|web)_", "");
            if (s.ToUpperInvariant() == s) s = s.ToLowerInvariant();
            s = Regex.Replace(s, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", "_");
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(string.Join(" ", s.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries)));
        }

        // An alias shares its value with the member it names again, and ToString may give either: the first declared name is the item's own.
        private static readonly Dictionary<LanguageItem, string> itemNames = typeof(LanguageItem).GetFields(BindingFlags.Public | BindingFlags.Static)
            .GroupBy(f => (LanguageItem)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);

        public string Text(LanguageItem item) { return Text(Language, item); }
        public string Name(EffectType type) { return Name(Language, type); }
        public string Description(EffectType type) { return Description(Language, type); }
        public LanguageItem[] EffectImageText(EffectType type) { return EffectImageText(Language, type); }

        // No description, help step, shortcut or help-image data exists in the project; callers treat "" and null as "none".
        public static string Description(int i, EffectType type) { return ""; }
        public static string Action2(int i, EffectType type) { return ""; }
        public static string Action2Image(int i, EffectType type) { return ""; }
        public static string ShortcutKeys(EffectType type) { return ""; }
        public static EffectType[] ShortcutKeys() { return new EffectType[0]; }
        public static string[] Options(EffectType type) { return null; }
        public static string Icon(EffectType type) { return ""; }
        public static string EffectImage(EffectType type) { return ""; }
        public static LanguageItem[] EffectImageText(int i, EffectType type) { return null; }
        public static string OptionIcon(LanguageItem item) { return ""; }
        public static string OptionImage(LanguageItem item) { return ""; }
        public static LanguageItem[] OptionImageText(LanguageItem item) { return null; }

        /// <summary>The tooltip text: the description with its name filled in, or the name when there is no description.</summary>
        public static string NameDescription(int i, EffectType type)
        {
            string d = Description(i, type);
            return d.Length == 0 ? Name(i, type) : d.Replace("<name>", Name(i, type));
        }

        /// <summary>The effects an effect brush can paint with.</summary>
        public static EffectType[] BrushEffectTypes() { return (EffectType[])filterEffects.Clone(); }

        /// <summary>
        /// The PreviewForm an item opens, 0 for none (callers add "..." and preview-window help for non-zero). Gradient tools use
        /// PreviewForm1 and the Tetris pen PreviewForm16 (see those forms); every filter effect gets the general PreviewForm1.
        /// </summary>
        public static int GetPreviewIndex(EffectType type)
        {
            if (type == EffectType.TetrisPen) return 16;
            return type == EffectType.Gradient || type == EffectType.TransparencyGradient || Array.IndexOf(filterEffects, type) >= 0 ? 1 : 0;
        }

        private static EffectType[] FilterEffects()
        {
            var all = ((EffectType[])Enum.GetValues(typeof(EffectType))).Distinct().ToArray();
            var submenus = new HashSet<EffectType>(all.Select(Parent));
            var roots = new[] { EffectType.Adjust, EffectType.Effects, EffectType.AndyWarhol, EffectType.PopArt };
            return all.Where(t => !submenus.Contains(t) && roots.Contains(Root(t)) && Parent(t) != EffectType.Effects).ToArray();
        }

        private static EffectType Root(EffectType type)
        {
            while (Parent(type) != EffectType.Null) type = Parent(type);
            return type;
        }
    }
}
