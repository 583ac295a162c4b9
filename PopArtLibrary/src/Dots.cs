using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
	/// <summary>
	/// Ben-Day dots: a grid of dots, every other row set off by half a step, in four printing
	/// inks on paper. Each dot takes the ink and the size that best mix with the paper into the
	/// colour under it; with Uniform every dot that is printed has the full size.
	/// </summary>
	public class Dots : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Dots;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_DotSize, 10, 3, 100, LanguageItem.DotSize, "px"),
				new IntParameter(LanguageItem.DESC_DotSize, 100, 10, 140, LanguageItem.Size, "%"),
				new BoolParameter(LanguageItem.DESC_DotSize, false, LanguageItem.Uniform),
				new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.FromArgb(250, 246, 236), LanguageItem.Paper),
				new ColorParameter(Color.FromArgb(228, 30, 44), LanguageItem.Color1),
				new ColorParameter(Color.FromArgb(255, 214, 0), LanguageItem.Color2),
				new ColorParameter(Color.FromArgb(0, 110, 200), LanguageItem.Color3),
				new ColorParameter(Color.FromArgb(24, 24, 24), LanguageItem.Color4));
		}

		public override void RandomValues()
		{
			info.Int1 = Utility.Rand(rand, 5, 20);
			info.Bool1 = Utility.Rand(rand, 100) > 66;
			info.Color2 = PMS.RandomColor(rand, true);
			info.Color3 = PMS.RandomColor(rand, true);
			info.Color4 = PMS.RandomColor(rand, true);
		}

		public override IFilter Clone()
		{
			return base.Clone(new Dots());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			info.Int1 = 4 + 2 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public Dots() { Init(); }

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height, s = info.Int1;
			byte[] p = PixelBuffer.Read(srcImg);
			Color paper = info.Color1;
			Color[] inks = { info.Color2, info.Color3, info.Color4, info.Color5 };

			Bitmap dstImg = MyImage.NewImage(srcImg, paper);
			using (Graphics g = Graphics.FromImage(dstImg))
			using (SolidBrush brush = new SolidBrush(paper))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				for (int row = 0; row * s < h + s; row++)
				{
					for (int cx = (row % 2) * s / 2; cx < w + s; cx += s)
					{
						int cy = row * s;
						// Mean colour of the step x step cell around the dot.
						double r = 0, gr = 0, b = 0;
						int n = 0;
						for (int y = Math.Max(0, cy - s / 2); y < Math.Min(h, cy + (s + 1) / 2); y++)
							for (int x = Math.Max(0, cx - s / 2); x < Math.Min(w, cx + (s + 1) / 2); x++, n++)
							{
								int i = (y * w + x) * 4;
								r += p[i + 2]; gr += p[i + 1]; b += p[i];
							}
						if (n == 0)
							continue;
						r /= n; gr /= n; b /= n;

						// Coverage k of ink c mixes with the paper into k*c + (1-k)*paper; take the ink
						// and coverage with the smallest error.
						double best = double.MaxValue, cover = 0;
						foreach (Color c in inks)
						{
							double dr = c.R - paper.R, dg = c.G - paper.G, db = c.B - paper.B;
							double len = dr * dr + dg * dg + db * db;
							if (len == 0)
								continue;
							double k = Math.Max(0, Math.Min(1, ((r - paper.R) * dr + (gr - paper.G) * dg + (b - paper.B) * db) / len));
							double er = paper.R + k * dr - r, eg = paper.G + k * dg - gr, eb = paper.B + k * db - b;
							double err = er * er + eg * eg + eb * eb;
							if (err < best)
							{
								best = err;
								cover = k;
								brush.Color = c;
							}
						}
						if (info.Bool1)
							cover = cover > 0.3 ? 1 : 0;
						// A dot of diameter d covers pi*d*d/4 of the s*s cell; Int2 scales the largest.
						float d = (float)(s * Math.Sqrt(4 * cover / Math.PI) * info.Int2 / 100);
						if (d > 0.5f)
							g.FillEllipse(brush, cx - d / 2, cy - d / 2, d, d);
					}
				}
			}
			MyImage.CopyAlpha(srcImg, dstImg);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
