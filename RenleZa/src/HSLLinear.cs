/*
 * Remaps each pixel's HSL lightness from one range to another, keeping hue and saturation. The two
 * ranges are stored as 0..255 integers in info.Int1..Int4 and exposed as 0..1 RangeD values
 * through InLuminance and OutLuminance, which Apply reads.
 */
using System.Drawing;
using ColorSpace;

namespace RenleZa
{
	/// <summary>
	/// Maps the HSL luminance range InLuminance linearly onto OutLuminance (luminance outside the
	/// input range is clamped). The ranges are kept in 0..255 in Int1..Int4, like Levels.
	/// </summary>
	public class HSLLinear : Filter
	{
		public override void Init()
		{
			effectType = EffectType.HSLLinear;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Luminance, 0, 0, 255, LanguageItem.Min, "", false, Color.Black, Color.White),
				new IntParameter(LanguageItem.DESC_Luminance, 255, 0, 255, LanguageItem.Max, "", false, Color.Black, Color.White),
				new IntParameter(LanguageItem.DESC_Luminance, 0, 0, 255, LanguageItem.Min, "", false, Color.Black, Color.White),
				new IntParameter(LanguageItem.DESC_Luminance, 255, 0, 255, LanguageItem.Max, "", false, Color.Black, Color.White));
		}

		public override IFilter Clone()
		{
			return Clone(new HSLLinear());
		}

		public HSLLinear()
		{
			Init();
		}

		public RangeD InLuminance
		{
			get { return new RangeD(info.Int1 / 255.0, info.Int2 / 255.0); }
			set
			{
				// Rounds to the nearest step, so a Min of 0.5 gives 127.5, stored as 128.
				info.Int1 = (int)System.Math.Round(value.Min * 255);
				info.Int2 = (int)System.Math.Round(value.Max * 255);
			}
		}

		public RangeD OutLuminance
		{
			get { return new RangeD(info.Int3 / 255.0, info.Int4 / 255.0); }
			set
			{
				info.Int3 = (int)System.Math.Round(value.Min * 255);
				info.Int4 = (int)System.Math.Round(value.Max * 255);
			}
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			RangeD inL = InLuminance, outL = OutLuminance;
			// An empty or inverted input range gives scale 0, so every pixel gets outL.Min.
			double scale = inL.Max > inL.Min ? (outL.Max - outL.Min) / (inL.Max - inL.Min) : 0;
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				// Bytes are read in blue, green, red order; alpha at i + 3 is never written.
				HSL hsl = ColorSpaceConverter.RGB2HSL(p[i + 2], p[i + 1], p[i]);
				// With input 0.2..0.6 and output 0..1, scale is 2.5, and L 0.4 becomes (0.4 - 0.2)
				// x 2.5 = 0.5. L 0.1 is first raised to 0.2 and becomes 0.
				hsl.L = outL.Min + (Utility.Clamp(hsl.L, inL.Min, inL.Max) - inL.Min) * scale;
				RGB rgb = ColorSpaceConverter.HSL2RGB(hsl);
				p[i + 2] = rgb.Red;
				p[i + 1] = rgb.Green;
				p[i] = rgb.Blue;
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
