/*
 * Copies each output pixel from a randomly offset source pixel near it, then blurs the scattered
 * image with GaussianBlur when the radius Int2 is above zero.
 */
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Frosted glass: every pixel takes the colour of a random pixel up to Int1 pixels away, and
	/// the scattered image is softened by a Gaussian blur of radius Int2.
	/// </summary>
	public class FrostedGlass : Filter
	{
		public override void Init()
		{
			effectType = EffectType.FrostedGlass;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_StrengthEffect, 5, 1, 50, LanguageItem.Distance, "px"),
				new IntParameter(LanguageItem.DESC_BlurRadius, 2, 0, 20, LanguageItem.Radius, "px"));
		}

		public override IFilter Clone()
		{
			return Clone(new FrostedGlass());
		}

		public override int GetParamCount()
		{
			return 10;
		}

		public override void SetParam(int index)
		{
			// Presets give distances 2, 4, … 20 for indices 0 to 9.
			info.Int1 = 2 + 2 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public FrostedGlass()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height, d = info.Int1;
			byte[] src = PixelBuffer.Read(srcImg);
			byte[] dst = new byte[src.Length];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					// Clamping keeps the sample inside the image, so pixels near a border repeat
					// edge colours.
					int sx = Utility.Clamp(x + Utility.Rand(rand, -d, 2 * d + 1), 0, w - 1);
					int sy = Utility.Clamp(y + Utility.Rand(rand, -d, 2 * d + 1), 0, h - 1);
					// All four bytes are copied, so the alpha moves along with the colour.
					System.Array.Copy(src, (sy * w + sx) * 4, dst, (y * w + x) * 4, 4);
				}
			}
			Bitmap scattered = PixelBuffer.Write(dst, srcImg);
			// Radius 0 skips the blur entirely.
			if (info.Int2 > 0)
			{
				Bitmap blurred = new GaussianBlur(info.Int2).Apply(scattered);
				// Only the blurred bitmap is returned, so the scattered one is released here.
				Utility.DisposeImage(ref scattered);
				scattered = blurred;
			}
			return ApplyBrush(srcImg, scattered);
		}
	}
}
