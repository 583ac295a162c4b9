/*
 * Converts each pixel from its BGRA bytes to HSL, mirrors the lightness and writes the RGB result
 * back over the same bytes, leaving alpha unchanged.
 */
using System.Drawing;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Inverts the HSL lightness of every pixel and keeps its hue and saturation.
	/// </summary>
	public class InvertLuminance : Filter
	{
		public override void Init()
		{
			effectType = EffectType.InvertLuminance;
			info.Initialize(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return Clone(new InvertLuminance());
		}

		public InvertLuminance()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				HSL hsl = ColorSpaceConverter.RGB2HSL(p[i + 2], p[i + 1], p[i]);
				// Lightness 0.2 becomes 0.8; black and white swap, while 0.5 stays.
				hsl.L = 1 - hsl.L;
				RGB rgb = ColorSpaceConverter.HSL2RGB(hsl);
				p[i + 2] = rgb.Red;
				p[i + 1] = rgb.Green;
				p[i] = rgb.Blue;
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
