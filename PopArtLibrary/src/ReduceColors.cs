using System;
using System.Collections.Generic;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Reduces the image to at most Int1 colours by median cut: the box of colours with the widest
	/// channel spread is split at its weighted median until there are Int1 boxes, and each colour
	/// becomes its box's weighted average. palette holds those colours after Apply.
	/// </summary>
	public class ReduceColors : Filter
	{
		public Color[] palette;

		public override void Init()
		{
			effectType = EffectType.ReduceColors;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_NumberOfColors, 16, 2, 256, LanguageItem.Colors, ""));
		}

		public override IFilter Clone()
		{
			return Clone(new ReduceColors());
		}

		public override int GetParamCount()
		{
			return 8;
		}

		public override void SetParam(int index)
		{
			info.Int1 = 2 << index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public ReduceColors()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			byte[] p = PixelBuffer.Read(srcImg);
			Dictionary<int, int> counts = new Dictionary<int, int>();
			for (int i = 0; i < p.Length; i += 4)
			{
				int rgb = p[i + 2] << 16 | p[i + 1] << 8 | p[i];
				counts.TryGetValue(rgb, out int count);
				counts[rgb] = count + 1;
			}

			List<List<int>> boxes = new List<List<int>> { new List<int>(counts.Keys) };
			List<int> spreads = new List<int> { Spread(boxes[0], out int firstShift) }, shifts = new List<int> { firstShift };
			while (boxes.Count < info.Int1)
			{
				// The box with the widest channel; stop when every box is a single colour.
				int best = 0;
				for (int b = 1; b < boxes.Count; b++)
					if (spreads[b] > spreads[best]) best = b;
				if (spreads[best] == 0) break;

				List<int> box = boxes[best];
				int shift = shifts[best];
				box.Sort((c1, c2) => (c1 >> shift & 255).CompareTo(c2 >> shift & 255));
				long total = 0, half = 0;
				foreach (int c in box) total += counts[c];
				int split = 1;
				while (split < box.Count - 1 && (half += counts[box[split - 1]]) * 2 < total) split++;
				List<int> upper = box.GetRange(split, box.Count - split);
				box.RemoveRange(split, box.Count - split);
				spreads[best] = Spread(box, out shift);
				shifts[best] = shift;
				boxes.Add(upper);
				spreads.Add(Spread(upper, out shift));
				shifts.Add(shift);
			}

			palette = new Color[boxes.Count];
			Dictionary<int, int> index = new Dictionary<int, int>();
			for (int b = 0; b < boxes.Count; b++)
			{
				double r = 0, g = 0, bl = 0, n = 0;
				foreach (int c in boxes[b])
				{
					int count = counts[c];
					r += (c >> 16 & 255) * count;
					g += (c >> 8 & 255) * count;
					bl += (c & 255) * count;
					n += count;
					index[c] = b;
				}
				palette[b] = Color.FromArgb((int)(r / n + 0.5), (int)(g / n + 0.5), (int)(bl / n + 0.5));
			}

			for (int i = 0; i < p.Length; i += 4)
			{
				Color c = palette[index[p[i + 2] << 16 | p[i + 1] << 8 | p[i]]];
				p[i + 2] = c.R;
				p[i + 1] = c.G;
				p[i] = c.B;
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}

		/// <summary>
		/// Largest channel range in the box; shift gives that channel (16 red, 8 green, 0 blue).
		/// </summary>
		private static int Spread(List<int> box, out int shift)
		{
			shift = 0;
			int spread = 0;
			for (int s = 0; s <= 16; s += 8)
			{
				int min = 255, max = 0;
				foreach (int c in box)
				{
					min = Math.Min(min, c >> s & 255);
					max = Math.Max(max, c >> s & 255);
				}
				if (max - min > spread)
				{
					spread = max - min;
					shift = s;
				}
			}
			return spread;
		}
	}
}
