/*
 * Paints a vertical gradient from the first sky color to the second into a new bitmap. It then
 * draws over it a thresholded, blurred copy of the source, which is inverted unless the invert
 * flag is set. A clouds image is built from the same size, strength and colors and made
 * transparent against that copy. Settings live in the shared info object, which SetParam and
 * GetParamName overwrite, and ApplyBrush makes the returned image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
	public class CloudsPortrait : Filter
	{
		Clouds clouds = new Clouds(EffectType.Clouds);
		GaussianBlur gaussianBlur = new GaussianBlur(60);
		Threshold threshold = new Threshold();
		Invert invert = new Invert();

		public CloudsPortrait()
		{
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.CloudsPortrait;
			// Defaults are size 250 px in 2..2000, strength 50 in 0..100, invert off, and sky,
			// lower-sky and cloud colors.
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.SIZE, 250, 2, 2000, LanguageItem.SIZE_, "px"),
				new IntParameter(LanguageItem.STRENGTH, 50, 0, 100, LanguageItem.IMAGE_, ""),
				null,
				null,
				new BoolParameter(LanguageItem.INVERT, false, LanguageItem.INVERT_),
				null,
				null,
				null,
				new ColorParameter(LanguageItem.SKY, Color.FromArgb(57, 93, 158), LanguageItem.COLOR_PRIMARY_),
				new ColorParameter(LanguageItem.SKY_BOTTOM, Color.FromArgb(103, 173, 240), LanguageItem.COLOR_SECONDARY_),
				new ColorParameter(LanguageItem.CLOUDS, Color.FromArgb(0xEB, 0xF5, 0xFA), LanguageItem.COLOR_TERTIARY_));
		}

		public override int GetParamCount()
		{
			return 12 + 12;
		}

		public override int GetParamMainIndex()
		{
			return 0;
		}

		public override void SetParam(int index)
		{
			// Presets 0..11 raise Int1 by 10 and Int2 by 2 with Bool1 false; 12..23 lower them
			// with Bool1 true, e.g. index 15 gives Int1 150 and Int2 34.
			if (index < 12)
			{
				info.Int1 = 180 + 10 * (index);
				info.Int2 = 40 + 2 * (index);
				info.Bool1 = false;
			}
			else
			{
				info.Int1 = 180 + 10 * (12 - index);
				info.Int2 = 40 + 2 * (12 - index);
				info.Bool1 = true;
			}
		}

		public override string GetParamName(int language, int index)
		{
			// The preset is written into info before the text is built, so asking for a name also
			// changes the filter's current settings.
			SetParam(index);
			return info.TextInt2Bool1(language, 1, 2, 1);
		}

		public override IFilter Clone()
		{
			return base.Clone(new CloudsPortrait());
		}

		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap result = MyImage.NewImage(srcImg, info.Color1);

			int w = result.Width;
			int h = result.Height;
			BitmapData bmp = Utility.LockBits(result, w, h);
			// Padding bytes at the end of each row; pixels are 4 bytes in BGRA order, which is why
			// red is written to ptr[2] and the alpha byte is left as it is.
			int pixel = bmp.Stride - w * 4;
			byte* ptr = (byte*)bmp.Scan0.ToPointer();

			for (int y = 0; y < h; ++y)
			{
				for (int x = 0; x < w; ++x)
				{
					// The fraction depends only on the row: with h 100 and y 50, f is 0.5 and red
					// becomes 57 + 0.5 * (103 - 57) = 80.
					double f = (double)y / h;

					ptr[2] = Utility.ClampToByte(Lerp(info.Color1.R, info.Color2.R, f));
					ptr[1] = Utility.ClampToByte(Lerp(info.Color1.G, info.Color2.G, f));
					ptr[0] = Utility.ClampToByte(Lerp(info.Color1.B, info.Color2.B, f));

					ptr += 4;
				}
				ptr += pixel;
			}

			Utility.UnlockBits(result, bmp);

			Bitmap img1 = threshold.Apply(srcImg);
			if (!info.Bool1)
			{
				invert.Apply(ref img1);
			}
			// The blur amount is set to 50 before each use, so the 60 given to the constructor
			// does not reach this call.
			this.gaussianBlur.info.Int1 = 50;
			this.gaussianBlur.Apply(ref img1);

			this.clouds.info.Int1 = info.Int1;
			this.clouds.info.Int2 = info.Int2;
			this.clouds.info.Color1 = info.Color1;
			this.clouds.info.Color2 = info.Color2;
			this.clouds.info.Color3 = info.Color3;
			Bitmap img2 = clouds.Apply(srcImg);

			MyImage.MakeTransparent(img2, img1);

			Graphics g2 = Graphics.FromImage(result);
			g2.DrawImage(img1, 0, 0);
			g2.Dispose();

			Utility.DisposeImage(ref img1);
			Utility.DisposeImage(ref img2);

			return ApplyBrush(srcImg, result);
		}

		/// <summary>
		/// Linearly interpolates between from and to based on frac
		/// eg. Lerp(0, 255, 0.5) would result in 127.5
		/// </summary>
		/// <param name="from">Starting point</param>
		/// <param name="to">End point</param>
		/// <param name="frac">Fraction to interpolate between</param>
		double Lerp(double from, double to, double frac)
		{
			return from + frac * (to - from);
		}
	}
}
