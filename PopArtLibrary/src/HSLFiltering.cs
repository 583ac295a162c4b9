using System.Drawing;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Keeps the pixels whose hue lies in Int1..Int2 degrees (wrapping past 360 when Int1 is
	/// larger), saturation in Int3..Int4 percent and luminance in Int5..Int6 percent, and fills the
	/// others with Color1. Bool1 fills the pixels inside the ranges instead.
	/// </summary>
	public class HSLFiltering : Filter
	{
		public override void Init()
		{
			effectType = EffectType.HSLFiltering;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Hue, 330, 0, 359, LanguageItem.Min, "°"),
				new IntParameter(LanguageItem.DESC_Hue, 30, 0, 359, LanguageItem.Max, "°"),
				new IntParameter(LanguageItem.DESC_Saturation, 0, 0, 100, LanguageItem.Min, "%"),
				new IntParameter(LanguageItem.DESC_Saturation, 100, 0, 100, LanguageItem.Max, "%"),
				new IntParameter(LanguageItem.DESC_Luminance, 0, 0, 100, LanguageItem.Min, "%"),
				new IntParameter(LanguageItem.DESC_Luminance, 100, 0, 100, LanguageItem.Max, "%"),
				new BoolParameter(LanguageItem.DESC_Invert2, false, LanguageItem.Invert),
				new ColorParameter(LanguageItem.DESC_FillColor, Color.Black, LanguageItem.FillColor));
		}

		public override IFilter Clone()
		{
			return Clone(new HSLFiltering());
		}

		public HSLFiltering()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Color fill = info.Color1;
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				HSL hsl = ColorSpaceConverter.RGB2HSL(p[i + 2], p[i + 1], p[i]);
				double hue = hsl.H % 360, s = hsl.S * 100, l = hsl.L * 100;
				bool inHue = info.Int1 <= info.Int2 ? hue >= info.Int1 && hue <= info.Int2 : hue >= info.Int1 || hue <= info.Int2;
				bool inside = inHue && s >= info.Int3 && s <= info.Int4 && l >= info.Int5 && l <= info.Int6;
				if (inside == info.Bool1)
				{
					p[i + 2] = fill.R;
					p[i + 1] = fill.G;
					p[i] = fill.B;
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
