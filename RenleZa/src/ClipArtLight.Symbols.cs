using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenleZa {
	/// <summary>
	/// The built-in clip art for effects the host has given none: groups of symbol characters,
	/// outlined from a font that has them and moved to the origin like ClipArtIO's shapes.
	/// </summary>
	public partial class ClipArtLight {
		private static readonly string[,] GROUPS = {
			{ "Hearts", "♥♡❤❥❣" },
			{ "Stars", "★☆✦✧✩✪✫✬✭✮✯✰✶✷✸✹✺❂" },
			{ "Cards", "♠♣♦♤♧♢" },
			{ "Symbols", "☀☁☂☃☎☮☯☺☻♪♫✈✉✌✍✎✂⚓⚡" },
			{ "Arrows", "➔➘➙➚➛➜➝➞➟➠➡➢➣➤" },
		};
		private static List<List<ClipArtItem>> groupedItems;

		/// <summary>
		/// One list per group, each item named after its group (the name the effects list shows).
		/// Built once and shared; a character the font lacks is left out.
		/// </summary>
		public static List<List<ClipArtItem>> GetGroupedItems() {
			if (groupedItems != null) return groupedItems;
			groupedItems = new List<List<ClipArtItem>>();
			FontFamily family = SymbolFontFamily();
			using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center }) {
				for (int g = 0; g < GROUPS.GetLength(0); g++) {
					List<ClipArtItem> group = new List<ClipArtItem>();
					foreach (char c in GROUPS[g, 1]) {
						GraphicsPath path = new GraphicsPath();
						path.AddString(c.ToString(), family, (int)FontStyle.Regular, 1000, new RectangleF(0, 0, 1000, 1000), format);
						if (path.PointCount == 0) {
							path.Dispose();
							continue;
						}
						RectangleF bounds = path.GetBounds();
						using (Matrix m = new Matrix()) {
							m.Translate(-bounds.X, -bounds.Y);
							path.Transform(m);
						}
						group.Add(new ClipArtItem(path, GROUPS[g, 0], c.ToString(), Color.Black));
					}
					if (group.Count > 0) groupedItems.Add(group);
				}
			}
			return groupedItems;
		}

		/// <summary>
		/// Fills an empty list with the outlines of all built-in clip art.
		/// </summary>
		public static void InitClipArt(List<GraphicsPath> gp) {
			if (gp.Count > 0) return;
			foreach (List<ClipArtItem> group in GetGroupedItems())
				foreach (ClipArtItem item in group) gp.Add(item.gp);
		}

		// A font with the symbol characters: Windows' or Linux's, else the default sans serif.
		private static FontFamily SymbolFontFamily() {
			foreach (string name in new string[] { "Segoe UI Symbol", "DejaVu Sans" }) {
				try {
					return new FontFamily(name);
				} catch (ArgumentException) {
				}
			}
			return FontFamily.GenericSansSerif;
		}
	}
}
