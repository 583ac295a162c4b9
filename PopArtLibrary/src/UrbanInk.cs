/*
 * Turns a photo into two-colour ink after an edge-preserving blur and a Sobel pass. A pixel
 * becomes Color1 when its edge strength reaches Int2, when its luminance is under Int1, or when it
 * lies on a hatching line for its tone band. Every other pixel becomes Color2 paper, and the
 * source alpha is kept.
 */
using System;
using System.Drawing;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
	/// <summary>
	/// Pen-and-ink drawing: outlines where the photo has edges, solid ink in the shadows and
	/// cross-hatching, then single hatching, in the lighter tones above them.
	/// </summary>
	public class UrbanInk : Filter
	{
		public override void Init()
		{
			effectType = EffectType.UrbanInk;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Threshold, 60, 0, 255, LanguageItem.Threshold),
				new IntParameter(LanguageItem.DESC_Threshold, 50, 1, 255, LanguageItem.Edge),
				new IntParameter(LanguageItem.DESC_PenLineSpacing, 5, 2, 20, LanguageItem.LineSpacing, "px"),
				new ColorParameter(LanguageItem.DESC_LineColor, Color.FromArgb(20, 22, 36), LanguageItem.LineColor),
				new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.FromArgb(246, 240, 226), LanguageItem.Paper));
		}

		public override void RandomValues()
		{
			info.Int1 = Utility.Rand(rand, 30, 60);
			info.Int2 = Utility.Rand(rand, 30, 60);
			info.Int3 = Utility.Rand(rand, 3, 6);
			info.Color1 = PMS.GetDarkColor(rand);
			info.Color2 = PMS.GetLightColor(rand);
		}

		public override IFilter Clone()
		{
			return base.Clone(new UrbanInk());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Presets step the shadow threshold by 5, from 20 to 115.
			info.Int1 = 20 + 5 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public UrbanInk() { Init(); }

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height, step = info.Int3, t = info.Int1;
			// Edges of the smoothed photo, so grain and noise draw no lines.
			Bitmap smooth = new EdgePreservingBlur().Apply(srcImg);
			Bitmap edgeImg = new Sobel(false).Apply(smooth);
			byte[] p = PixelBuffer.Read(smooth), e = PixelBuffer.Read(edgeImg);
			Utility.DisposeImage(ref smooth);
			Utility.DisposeImage(ref edgeImg);
			byte[] a = PixelBuffer.Read(srcImg);

			for (int y = 0, i = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++, i += 4)
				{
					// Rec. 709 luma weights scaled by 10000 sum to 10000, so lum stays within
					// 0–255; the bytes are taken in B, G, R order.
					int lum = (2125 * p[i + 2] + 7154 * p[i + 1] + 721 * p[i]) / 10000;
					int edge = Math.Max(e[i + 2], Math.Max(e[i + 1], e[i]));
					// Tones from t to t + 49 get lines in both diagonals, and t + 50 to t + 109
					// get only the x + y lines. Adding h keeps x + h - y positive for %. With t 60
					// and step 5, lum 80 is cross-hatched, 140 single-hatched and 170 left as
					// paper.
					bool ink = edge >= info.Int2 || lum < t
						|| (lum < t + 50 && (x + h - y) % step == 0)
						|| (lum < t + 110 && (x + y) % step == 0);
					Color c = ink ? info.Color1 : info.Color2;
					p[i] = c.B; p[i + 1] = c.G; p[i + 2] = c.R; p[i + 3] = a[i + 3];
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
