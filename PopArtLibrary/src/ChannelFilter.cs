using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Shows one colour separation of the image: the red, green or blue channel alone (R, G, B), or
	/// the cyan, magenta or key (black) ink of a CMYK split printed on white.
	/// </summary>
	public class ChannelFilter : Filter
	{
		public override void Init()
		{
			info.Initialize(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return Clone(new ChannelFilter(effectType));
		}

		public ChannelFilter(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				byte r = p[i + 2], g = p[i + 1], b = p[i];
				switch (effectType)
				{
					case EffectType.PopArt_ArrangementCyan:    // cyan ink 255 - R
						g = b = 255; break;
					case EffectType.PopArt_ArrangementMagenta: // magenta ink 255 - G
						r = b = 255; break;
					case EffectType.PopArt_ArrangementKey:     // black ink 255 - max(R, G, B)
						r = g = b = Math.Max(r, Math.Max(g, b)); break;
					case EffectType.PopArt_ArrangementR:
						g = b = 0; break;
					case EffectType.PopArt_ArrangementG:
						r = b = 0; break;
					case EffectType.PopArt_ArrangementB:
						r = g = 0; break;
				}
				p[i + 2] = r;
				p[i + 1] = g;
				p[i] = b;
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
