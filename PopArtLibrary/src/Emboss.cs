/*
 * Embosses a bitmap toward an angle parameter. Apply rebuilds a 3x3 directional kernel from the
 * angle and convolves each pixel's luminance with it. The signed response then raises or lowers
 * the HSL lightness of a copy of the image. Flat areas give zero and keep their colour, while
 * edges facing the angle brighten and opposite edges darken.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
	/// <summary>
	/// Emboss
	/// </summary>
	public class Emboss: Filter
	{
		public double[,] kernel;

		#region Init
		public override void Init()
		{
			base.effectType = EffectType.Emboss;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.Angle, 45, 0, 360, LanguageItem.Value, ""));
		}

		public override IFilter Clone()
		{
			return Clone(new Emboss());
		}

		public override int GetParamCount()
		{
			return 24;
		}

		public override void SetParam(int index)
		{
			// Presets step the angle by 15 degrees, so the 24 indices cover 0 to 345.
			info.Int1 = 15 * index;
		}

		public override string GetParamName(int language, int index)
		{
			// SetParam writes the preset into info, so asking for a name also changes the current
			// angle.
			SetParam(index);
			return info.TextInt1(language, 1);
		}
		#endregion

		#region Constructors
		public Emboss()
		{
			Init();
		}

		public Emboss(Emboss emboss)
		{
			Init();
			info.Int1 = emboss.info.Int1; // Angl
		}

		/// <param name="angle">0..360</param>
		public Emboss(int angle)
		{
			Init();
			info.Int1 = angle; // Angl
		}
		#endregion

		private void UpdateKernel()
		{
			if (kernel != null)
			{
				kernel = null;
			}
			kernel = new double[3, 3];

			// d is 45 degrees, and each neighbour gets the cosine of its direction relative to the
			// angle. Opposite cells differ by 180 degrees and cancel, so the weights sum to zero.
			// At angle 0 the left column is 0.707, 1, 0.707 and the right column is its negation.
			double a = info.Int1 * 2 * Math.PI / 360.0;
			double d = Math.PI / 4.0;

			kernel[0, 0] = Math.Cos(a + d);
			kernel[0, 1] = Math.Cos(a + 2 * d);
			kernel[0, 2] = Math.Cos(a + 3 * d);

			kernel[1, 0] = Math.Cos(a);
			kernel[1, 1] = 0;
			kernel[1, 2] = Math.Cos(a + 4 * d);

			kernel[2, 0] = Math.Cos(a - d);
			kernel[2, 1] = Math.Cos(a - 2 * d);
			kernel[2, 2] = Math.Cos(a - 3 * d);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			UpdateKernel();

			int srcW = srcImg.Width;
			int srcH = srcImg.Height;

			BitmapData srcData =
				Utility.LockBits(srcImg, srcW, srcH, ImageLockMode.ReadOnly);

			Bitmap dstImg = (Bitmap)srcImg.Clone();
			BitmapData dstData =
				Utility.LockBits(dstImg, srcW, srcH);

			int scanline = srcData.Stride;
			int offset = scanline - srcW * 4;
			int x, y, fx, fy;
			int avg;
			double sum;
			int filterSize = 3;
			int filterOffset = filterSize >> 1;
			unsafe
			{
				byte* src = (byte*)srcData.Scan0.ToPointer();
				byte* dst = (byte*)dstData.Scan0.ToPointer();
				for (y = 0; y < srcH; y++)
				{
					for (x = 0; x < srcW; x++)
					{
						sum = 0.0;

						for (fy = 0; fy < filterSize; fy++)
						{
							int iY = fy - filterOffset;
							int ky = y + iY;
							// At the border the offset is pulled back to 0, so missing neighbours
							// read the current row or column.
							if ((y + iY) < 0)
								iY++;
							if (ky > srcH - 1)
								iY--;

							for (fx = 0; fx < filterSize; fx++)
							{
								int iX = fx - filterOffset;
								int kx = x + iX;
								if ((x + iX) < 0)
									iX++;
								if (kx > srcW - 1)
									iX--;

								byte* p = &src[(iY) * scanline + (iX) * 4];
								// Intensity is 0..1. At angle 0, a white left column gives 255 *
								// (0.707 + 1 + 0.707) ≈ 615, which is 743 after the +128 and
								// clamps to 255.
								sum += kernel[fy, fx] * 255 * GetIntensity(p[2], p[1], p[0]);
							}
						}

						avg = (int)sum;

						avg += 128;

						if (avg > 255)
							avg = 255;

						if (avg < 0)
							avg = 0;


						// Lightness moves toward 1 by (avg-128)/128 or toward 0 by (128-avg)/128.
						// At 255, a lightness of 0.5 becomes about 0.996, and exactly 128 leaves
						// the pixel as cloned.
						if (avg > 128)
						{
							// dst still holds the cloned source colour, so hue and saturation are
							// kept.
							HSL hsl = ColorSpaceConverter.RGB2HSL(dst[2], dst[1], dst[0]);
							hsl.L = hsl.L + (1.0 - hsl.L) * (avg - 128) / 128.0;
							RGB rgb = ColorSpaceConverter.HSL2RGB(hsl);
							dst[2] = rgb.Red;
							dst[1] = rgb.Green;
							dst[0] = rgb.Blue;
						}
						else if (avg < 128)
						{
							HSL hsl = ColorSpaceConverter.RGB2HSL(dst[2], dst[1], dst[0]);
							hsl.L = hsl.L - hsl.L * (128 - avg) / 128.0;
							RGB rgb = ColorSpaceConverter.HSL2RGB(hsl);
							dst[2] = rgb.Red;
							dst[1] = rgb.Green;
							dst[0] = rgb.Blue;
						}

						src += 4; // next pixel
						dst += 4;
					}
					src += offset;
					dst += offset;
				} // for y
			} // unsafe

			Utility.UnlockBits(dstImg, dstData);
			Utility.UnlockBits(srcImg, srcData);

			return ApplyBrush(srcImg, dstImg);

		}

		private double GetIntensity(byte red, byte green, byte blue)
		{
			// Rec. 601 luma weights, scaled so white gives 1.
			return (0.114 * (float)blue + 0.587 * (float)green + 0.299 * (float)red) / 255;
		}
	}
}
