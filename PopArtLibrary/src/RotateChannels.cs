using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Rearranges the colour channels. RotateChannels moves red to green, green to blue and blue to
	/// red; the Blue tones mix the channels so greys stay grey while warm colours turn blue or
	/// split into blue and a second colour.
	/// </summary>
	public class RotateChannels : Filter
	{
		public override void Init()
		{
			info.Initialize(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return Clone(new RotateChannels(effectType));
		}

		public RotateChannels(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				int r = p[i + 2], g = p[i + 1], b = p[i];
				int min = Math.Min(r, Math.Min(g, b)), max = Math.Max(r, Math.Max(g, b));
				switch (effectType)
				{
					case EffectType.Blue:          // every colour a shade of blue
						r = min; g = (min + max) / 2; b = max; break;
					case EffectType.BlueGreen:     // green and blue swapped
						(g, b) = (b, g); break;
					case EffectType.BlueMagenta:   // blues stay blue, warm colours turn magenta
						g = Math.Min(r, b); b = Math.Max(r, b); break;
					case EffectType.BlueOrange:    // green dropped: blues against oranges
						g = (r + b) / 2; break;
					case EffectType.BlueYellow:    // red and green merged: blues against yellows
						r = g = (r + g) / 2; break;
					default:                       // red to green, green to blue, blue to red
						(r, g, b) = (b, r, g); break;
				}
				p[i + 2] = (byte)r;
				p[i + 1] = (byte)g;
				p[i] = (byte)b;
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
