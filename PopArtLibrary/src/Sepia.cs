/*
 * Replaces the three colour bytes of each pixel with weighted sums of its original red, green and
 * blue, clamped to 0..255, and passes the result to ApplyBrush.
 */
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Sepia tone through the usual warm colour matrix; alpha is kept.
	/// </summary>
	public class Sepia : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Sepia;
			info.Initialize(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return Clone(new Sepia());
		}

		public Sepia()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				// All three originals are read first because every output uses all of them. White
				// overflows: its red sum is 1.351*255, about 344, and clamps to 255.
				int r = p[i + 2], g = p[i + 1], b = p[i];
				p[i + 2] = Utility.ClampToByte(0.393 * r + 0.769 * g + 0.189 * b);
				p[i + 1] = Utility.ClampToByte(0.349 * r + 0.686 * g + 0.168 * b);
				p[i] = Utility.ClampToByte(0.272 * r + 0.534 * g + 0.131 * b);
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
