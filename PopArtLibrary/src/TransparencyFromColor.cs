using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Makes the pixels whose R, G and B each lie within Int1 of Color1 transparent (Bool1: all the
	/// others instead). Bool2 grades the alpha with the colour distance instead of cutting it.
	/// </summary>
	public class TransparencyFromColor : Filter
	{
		public override void Init()
		{
			effectType = EffectType.TransparencyFromColor;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_TransparencyThreshold, 64, 0, 255, LanguageItem.Tolerance, ""),
				new BoolParameter(LanguageItem.DESC_Invert2, false, LanguageItem.Invert),
				new BoolParameter(LanguageItem.DESC_Antialias, false, LanguageItem.Antialias),
				new ColorParameter(LanguageItem.DESC_Color, Color.White, LanguageItem.Color));
		}

		public override IFilter Clone()
		{
			return Clone(new TransparencyFromColor());
		}

		public TransparencyFromColor()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Color key = info.Color1;
			int tolerance = info.Int1;
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				int d = Math.Max(Math.Abs(p[i + 2] - key.R), Math.Max(Math.Abs(p[i + 1] - key.G), Math.Abs(p[i] - key.B)));
				// Share of the pixel that stays opaque: 0 at the key colour, 1 from the tolerance on.
				double keep = info.Bool2 ? Math.Min(1, d / (tolerance + 1.0)) : (d <= tolerance ? 0 : 1);
				if (info.Bool1) keep = 1 - keep;
				p[i + 3] = (byte)(p[i + 3] * keep + 0.5);
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
