/*
 * Blurs along one straight direction by averaging d + 1 bilinear samples centred on each pixel,
 * treating all four byte channels alike, then passes the result through ApplyBrush. SetParam
 * defines sixteen presets, and GetParamName also applies them to info.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Averages each pixel with the pixels on a line of length Int2 through it, at angle Int1
	/// (degrees, counter-clockwise from the x axis).
	/// </summary>
	public class MotionBlur : Filter
	{
		public override void Init()
		{
			effectType = EffectType.MotionBlur;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_DirectionMotion, 0, 0, 360, LanguageItem.Angle, "°"),
				new IntParameter(LanguageItem.DESC_Blur, 20, 1, 200, LanguageItem.Distance, "px"));
		}

		public override IFilter Clone()
		{
			return Clone(new MotionBlur());
		}

		public override int GetParamCount()
		{
			return 16;
		}

		/// <summary>
		/// Angles 0, 45, 90 and 135, each with distances 10, 20, 30 and 40.
		/// </summary>
		public override void SetParam(int index)
		{
			// Index 6, for example, gives angle 45 and distance 30.
			info.Int1 = 45 * (index / 4);
			info.Int2 = 10 + 10 * (index % 4);
		}

		public override string GetParamName(int language, int index)
		{
			// Calling this overwrites Int1 and Int2 with the preset.
			SetParam(index);
			return info.TextInt12(language);
		}

		public MotionBlur()
		{
			Init();
		}

		/// <summary>
		/// Arguments come in distance, angle order, the reverse of Int1 and Int2.
		/// </summary>
		public MotionBlur(int distance, int angle)
		{
			Init();
			info.Int1 = angle;
			info.Int2 = distance;
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height, d = info.Int2;
			double angle = info.Int1 * Math.PI / 180;
			// The y step is negated because image rows grow downward, so positive angles turn
			// counter-clockwise on screen.
			double dx = Math.Cos(angle), dy = -Math.Sin(angle);
			byte[] src = PixelBuffer.Read(srcImg);
			byte[] dst = new byte[src.Length];
			double[] acc = new double[4];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					Array.Clear(acc, 0, 4);
					for (int s = 0; s <= d; s++)
					{
						// With d = 20, t runs from -10 to 10, which gives 21 samples.
						double t = s - d / 2.0;
						PixelBuffer.AddBilinear(src, w, h, x + t * dx, y + t * dy, acc);
					}
					int o = (y * w + x) * 4;
					// Adding 0.5 rounds the mean to the nearest byte value.
					for (int c = 0; c < 4; c++) dst[o + c] = Utility.ClampToByte(acc[c] / (d + 1) + 0.5);
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(dst, srcImg));
		}
	}
}
