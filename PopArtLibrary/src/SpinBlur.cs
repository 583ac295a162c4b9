using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Rotational blur: each pixel is averaged along the arc of Int1 degrees through it around the
	/// centre (Int2, Int3 in percent of the width and height).
	/// </summary>
	public class SpinBlur : Filter
	{
		public override void Init()
		{
			effectType = EffectType.SpinBlur;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Angle, 10, 1, 180, LanguageItem.Angle, "°"),
				new IntParameter(LanguageItem.DESC_HorizontalOffset, 50, 0, 100, LanguageItem.X, "%"),
				new IntParameter(LanguageItem.DESC_VerticalOffset, 50, 0, 100, LanguageItem.Y, "%"));
		}

		public override IFilter Clone()
		{
			return Clone(new SpinBlur());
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

		public SpinBlur()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height;
			double cx = (w - 1) * info.Int2 / 100.0, cy = (h - 1) * info.Int3 / 100.0;
			double spin = info.Int1 * Math.PI / 180;
			byte[] src = PixelBuffer.Read(srcImg);
			byte[] dst = new byte[src.Length];
			double[] acc = new double[4];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					double rx = x - cx, ry = y - cy;
					// About one sample per pixel of arc length, at most 64; the offset from the
					// centre is turned step by step, starting half the spin back.
					int count = Utility.Clamp((int)(Math.Sqrt(rx * rx + ry * ry) * spin) + 1, 1, 64);
					double step = spin / count, first = step / 2 - spin / 2;
					double cs = Math.Cos(step), sn = Math.Sin(step);
					double ox = rx * Math.Cos(first) - ry * Math.Sin(first), oy = rx * Math.Sin(first) + ry * Math.Cos(first);
					Array.Clear(acc, 0, 4);
					for (int s = 0; s < count; s++)
					{
						PixelBuffer.AddBilinear(src, w, h, cx + ox, cy + oy, acc);
						double t = ox * cs - oy * sn;
						oy = ox * sn + oy * cs;
						ox = t;
					}
					int o = (y * w + x) * 4;
					for (int c = 0; c < 4; c++) dst[o + c] = Utility.ClampToByte(acc[c] / count + 0.5);
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(dst, srcImg));
		}
	}
}
