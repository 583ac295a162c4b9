using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Colour negative: each of R, G and B becomes 255 minus itself; alpha is kept.
	/// </summary>
	public class Invert : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Invert;
			info.Initialize(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return Clone(new Invert());
		}

		public Invert()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				p[i] = (byte)(255 - p[i]);
				p[i + 1] = (byte)(255 - p[i + 1]);
				p[i + 2] = (byte)(255 - p[i + 2]);
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
