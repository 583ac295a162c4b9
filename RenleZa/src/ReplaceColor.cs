/*
 * Recolours or clears every pixel that is close to one colour, working on a raw pixel buffer. Init
 * declares the tolerance, the transparency flag and the two colours. The parameter list offers
 * twenty tolerance steps as presets.
 */
using System;
using System.Drawing;

namespace RenleZa
{
	/// <summary>
	/// Pixels whose R, G and B each lie within Int1 of Color1 take the colour Color2 (alpha is at
	/// most Color2's). With Bool1 (make the area transparent) they become transparent instead.
	/// </summary>
	public class ReplaceColor : Filter
	{
		public override void Init()
		{
			effectType = EffectType.ReplaceColor;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Tolerance, 10, 0, 255, LanguageItem.Tolerance, ""),
				new BoolParameter(LanguageItem.DESC_MakeAreaTransparent, false, LanguageItem.Transparent),
				new ColorParameter(LanguageItem.DESC_OldColor, Color.White, LanguageItem.OldColor),
				new ColorParameter(LanguageItem.DESC_NewColor, Color.Black, LanguageItem.NewColor));
		}

		public override IFilter Clone()
		{
			return Clone(new ReplaceColor());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Index 0 to 19 gives a tolerance of 0 to 95 in steps of 5.
			info.Int1 = 5 * index;
		}

		public override string GetParamName(int language, int index)
		{
			// The tolerance is set first so that the name reflects that step's value.
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public ReplaceColor()
		{
			Init();
		}

		public ReplaceColor(Color from, Color to, int tolerance, bool transparent)
		{
			Init();
			info.Color1 = from;
			info.Color2 = to;
			info.Int1 = tolerance;
			info.Bool1 = transparent;
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Color from = info.Color1, to = info.Color2;
			byte[] p = PixelBuffer.Read(srcImg);
			// The buffer holds four bytes per pixel in B, G, R, A order. With Color1 white and
			// Int1 10, a pixel of R 250, G 248, B 252 differs by 5, 7 and 3 and is replaced. A
			// pixel with R 240 differs by 15 and is kept.
			for (int i = 0; i < p.Length; i += 4)
			{
				if (Math.Abs(p[i + 2] - from.R) <= info.Int1 && Math.Abs(p[i + 1] - from.G) <= info.Int1 && Math.Abs(p[i] - from.B) <= info.Int1)
				{
					p[i + 2] = to.R;
					p[i + 1] = to.G;
					p[i] = to.B;
					// The RGB bytes take Color2 even when Bool1 makes the pixel fully transparent.
					p[i + 3] = info.Bool1 ? (byte)0 : Math.Min(p[i + 3], to.A);
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
