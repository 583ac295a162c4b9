/*
 * Builds a 256-entry lookup table once from Int1, then runs the three colour bytes of every pixel
 * through it, leaving the fourth byte. The result goes through ApplyBrush.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Rounds every channel to the nearest of Int1 evenly spaced levels from 0 to 255.
	/// </summary>
	public class Posterize : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Posterize;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Levels, 4, 2, 255, LanguageItem.Levels, ""));
		}

		public override IFilter Clone()
		{
			return Clone(new Posterize());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Presets 0..19 give 2..21 levels.
			info.Int1 = 2 + index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public Posterize()
		{
			Init();
		}

		public Posterize(int levels)
		{
			Init();
			info.Int1 = levels;
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int steps = info.Int1 - 1;
			byte[] table = new byte[256];
			// Each value snaps to the nearest step, then scales back to 0..255: with Int1 = 4
			// (steps 3), v = 100 gives round(1.18) = 1, so 85, and v = 200 gives round(2.35) = 2,
			// so 170.
			for (int v = 0; v < 256; v++) table[v] = (byte)Math.Round(Math.Round(v * steps / 255.0) * 255.0 / steps);
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				p[i] = table[p[i]];
				p[i + 1] = table[p[i + 1]];
				p[i + 2] = table[p[i + 2]];
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
