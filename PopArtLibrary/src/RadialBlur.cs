using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Blur that grows with the distance from a centre (Int3, Int4 in percent of the width and
	/// height): sharp inside Int2 percent of the way to the farthest corner, then blending into a
	/// Gaussian blur of radius Int1 at that corner.
	/// </summary>
	public class RadialBlur : Filter
	{
		public override void Init()
		{
			effectType = EffectType.RadialBlur;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_BlurRadius, 20, 1, 200, LanguageItem.Radius, "px"),
				new IntParameter(LanguageItem.DESC_Default, 30, 0, 99, LanguageItem.Size, "%"),
				new IntParameter(LanguageItem.DESC_HorizontalOffset, 50, 0, 100, LanguageItem.X, "%"),
				new IntParameter(LanguageItem.DESC_VerticalOffset, 50, 0, 100, LanguageItem.Y, "%"));
		}

		public override IFilter Clone()
		{
			return Clone(new RadialBlur());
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

		public RadialBlur()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height;
			double cx = (w - 1) * info.Int3 / 100.0, cy = (h - 1) * info.Int4 / 100.0;
			double far = Math.Sqrt(Math.Pow(Math.Max(cx, w - 1 - cx), 2) + Math.Pow(Math.Max(cy, h - 1 - cy), 2));
			double inner = info.Int2 / 100.0;
			Bitmap blurImg = new GaussianBlur(info.Int1).Apply(srcImg);
			byte[] p = PixelBuffer.Read(srcImg), blur = PixelBuffer.Read(blurImg);
			Utility.DisposeImage(ref blurImg);
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					double d = Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy)) / Math.Max(1, far);
					double t = Utility.Clamp((d - inner) / (1 - inner), 0, 1);
					int o = (y * w + x) * 4;
					for (int c = 0; c < 4; c++) p[o + c] = Utility.ClampToByte(p[o + c] + (blur[o + c] - p[o + c]) * t + 0.5);
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
