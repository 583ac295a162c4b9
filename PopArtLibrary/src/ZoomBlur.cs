using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Zoom blur: each pixel is averaged along the ray towards the centre (Int2, Int3 in percent
	/// of the width and height), over Int1 percent of its distance from the centre.
	/// </summary>
	public class ZoomBlur : Filter
	{
		public override void Init()
		{
			effectType = EffectType.ZoomBlur;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_StrengthEffect, 20, 1, 100, LanguageItem.Amount, "%"),
				new IntParameter(LanguageItem.DESC_HorizontalOffset, 50, 0, 100, LanguageItem.X, "%"),
				new IntParameter(LanguageItem.DESC_VerticalOffset, 50, 0, 100, LanguageItem.Y, "%"));
		}

		public override IFilter Clone()
		{
			return Clone(new ZoomBlur());
		}

		public override int GetParamCount()
		{
			return 10;
		}

		public override void SetParam(int index)
		{
			info.Int1 = 5 + 5 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public ZoomBlur()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height;
			double cx = (w - 1) * info.Int2 / 100.0, cy = (h - 1) * info.Int3 / 100.0;
			double amount = info.Int1 / 100.0;
			byte[] src = PixelBuffer.Read(srcImg);
			byte[] dst = new byte[src.Length];
			double[] acc = new double[4];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					double rx = x - cx, ry = y - cy;
					// About one sample per pixel of streak length, at most 64.
					int count = Utility.Clamp((int)(Math.Sqrt(rx * rx + ry * ry) * amount) + 1, 1, 64);
					Array.Clear(acc, 0, 4);
					for (int s = 0; s < count; s++)
					{
						double scale = 1 - amount * s / count;
						PixelBuffer.AddBilinear(src, w, h, cx + rx * scale, cy + ry * scale, acc);
					}
					int o = (y * w + x) * 4;
					for (int c = 0; c < 4; c++) dst[o + c] = Utility.ClampToByte(acc[c] / count + 0.5);
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(dst, srcImg));
		}
	}
}
