/*
 * Describes one help entry for an EffectType in a given language, with its displayed strings,
 * images and shortcuts obtained from LP calls each time they are read. The parent and menu level
 * are looked up lazily and cached, unless an Init overload supplies them. They feed the Group1 to
 * Group3 breadcrumb, which Path joins with Name and Action1 embeds in its sentence.
 */
using System;

namespace RenleZa
{
	public class HelpItem
	{
		public int language;
		public bool isSpecial;
		public EffectType effectType = EffectType.Null;
		/// <summary>
		/// EffectType.Null and -1 mean not yet known; Parent and Menulevel fill them on first read,
		/// and call LP again on each read while the result is still Null or -1.
		/// </summary>
		EffectType parent = EffectType.Null;
		int menulevel = -1;
		public bool hasAction = true;

		public HelpItem(int language)
		{
			this.language = language;
		}
		public HelpItem(EffectType effectType, int language)
		{
			this.effectType = effectType;
			this.language = language;
		}
		public void Init(EffectType effectType)
		{
			this.effectType = effectType;
		}
		public void Init(EffectType effectType, EffectType parent)
		{
			this.effectType = effectType;
			this.parent = parent;
            // The level comes from the parent's LP.Menulevel plus one, e.g. a parent at 1 gives 2,
            // without asking LP about this item's own level.
            this.menulevel = LP.Menulevel(parent) + 1;
		}
        public void Init(EffectType effectType, bool isSpecial)
        {
            this.effectType = effectType;
            this.isSpecial = isSpecial;
            // Special entries carry no action, so Action1, Action2 and Action2Image return empty
            // strings for them.
            hasAction = false;
        }

        public int Language { get { return language; } set { language = value; } }

		public bool HasChildren(HelpItem[] items)
		{
			// Linear scan over items; reading x.Parent may trigger and cache a lookup on each item
			// visited.
			foreach (var x in items) if (x.Parent == this.effectType) return true;
			return false;
		}
		public EffectType Parent
		{
			get
			{
				if (parent == EffectType.Null) parent = LP.Parent(effectType);
				return parent;
			}
		}
		public int Menulevel
		{
			get
			{
				if (menulevel == -1) menulevel = LP.Menulevel(effectType);
				return menulevel;
			}
		}
		public string Group1 // "Adjust"
		{
			get
			{
                var mlevel = Menulevel;
                // Group1 steps up through Parent and LP.Parent three times for level 3, twice for
                // level 2 and once for level 1; any other level gives an empty string.
                if (mlevel == 3) return LP.Name(language, LP.Parent(LP.Parent(this.Parent)));
				if (mlevel == 2) return LP.Name(language, LP.Parent(this.Parent));
				if (mlevel == 1) return LP.Name(language, this.Parent);
				return "";
			}
		}
		public string Group2 // "Classic"
		{
			get
			{
				var mlevel = Menulevel;
				if (mlevel == 3) return LP.Name(language, LP.Parent(this.Parent));
				if (mlevel == 2) return LP.Name(language, this.Parent);
				return "";
			}
		}
		public string Group3 // "Gamma"
		{
			get
			{
				if (Menulevel == 3) return LP.Name(language, this.Parent);
				return "";
			}
		}
		public string Path
		{
			get
			{
				var g1 = Group1;
				var g2 = Group2;
				var g3 = Group3;
				// Empty groups are dropped with their separators, so a level-3 item reads like
				// "Adjust > Classic > Gamma > Name", while a level-0 item is just its Name.
				return (g1 == "" ? "" : g1 + " > ") + (g2 == "" ? "" : g2 + " > ") + (g3 == "" ? "" : g3 + " > ") + Name;
			}
		}
		public string Name
		{
			get { return LP.Name(language, effectType); }
		}
		public string Description
		{
			// Any <name> placeholder in the description is replaced with this item's localized
			// name.
			get { return LP.Description(language, effectType).Replace("<name>", Name); }
		}
		public string Action1
		{
			get
			{
				if (!hasAction || isSpecial) return "";
				return LP.Text(language, LanguageItem.Choose) + " " + Path + " " + LP.Text(language, LanguageItem.FromTheMenu);
			}
		}
		public string Action2
		{
			get
			{
				if (!hasAction || isSpecial) return "";
				return LP.Action2(language, effectType);
			}
		}
		public string Action2Image
		{
			get
			{
				if (!hasAction || isSpecial) return "";
				return LP.Action2Image(language, effectType);
			}
		}
		public string ShortcutKeys
		{
			get
			{
				return LP.ShortcutKeys(effectType);
			}
		}
		public string Icon
		{
            get { return Utility.GetIcon(effectType, null); }
		}
		public string EffectImage
		{
			get { return LP.EffectImage(effectType); }
		}
		public LanguageItem[] EffectImageText
		{
			get { return LP.EffectImageText(language, effectType); }
		}
		public string[] Options
		{
			get { return LP.Options(effectType); }
		}
	}
}
