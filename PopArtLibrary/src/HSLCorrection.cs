/*
 * Converts each pixel from its BGRA bytes to HSL, shifts the hue, pushes saturation and luminance
 * towards 1 or 0, and writes the RGB result back over the same bytes, leaving alpha unchanged.
 */
using System.Drawing;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Shifts the hue by Int1 degrees and moves saturation (Int2) and luminance (Int3) by a
	/// percentage of the way towards 1 (positive) or 0 (negative).
	/// </summary>
	public class HSLCorrection : Filter
	{
		public override void Init()
		{
			effectType = EffectType.HSLCorrection;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_HueShift, 0, -180, 180, LanguageItem.Hue, "°"),
				new IntParameter(LanguageItem.DESC_Saturation, 0, -100, 100, LanguageItem.Saturation, "%"),
				new IntParameter(LanguageItem.DESC_Luminance, 0, -100, 100, LanguageItem.Luminance, "%"));
		}

		public override IFilter Clone()
		{
			return Clone(new HSLCorrection());
		}

		public override int GetParamCount()
		{
			return 19;
		}

		public override void SetParam(int index)
		{
			// Nineteen presets step the hue from -180 to 180 in 20 degree steps.
			info.Int1 = -180 + 20 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public HSLCorrection()
		{
			Init();
		}

		public HSLCorrection(int hue, int saturation, int luminance)
		{
			Init();
			info.Int1 = hue;
			info.Int2 = saturation;
			info.Int3 = luminance;
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			// s and l are fractions from -1 to 1.
			double s = info.Int2 / 100.0, l = info.Int3 / 100.0;
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				HSL hsl = ColorSpaceConverter.RGB2HSL(p[i + 2], p[i + 1], p[i]);
				hsl.H += info.Int1;
				// With S = 0.4, s = 0.5 gives 0.4 + 0.6 * 0.5 = 0.7, while s = -0.5 gives 0.2;
				// -100 % makes the result grey.
				hsl.S = s > 0 ? hsl.S + (1 - hsl.S) * s : hsl.S * (1 + s);
				// The same rule applies to luminance: -100 % gives black and +100 % gives white.
				hsl.L = l > 0 ? hsl.L + (1 - hsl.L) * l : hsl.L * (1 + l);
				RGB rgb = ColorSpaceConverter.HSL2RGB(hsl);
				p[i + 2] = rgb.Red;
				p[i + 1] = rgb.Green;
				p[i] = rgb.Blue;
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
