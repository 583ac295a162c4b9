/*
 * Builds a two-colour stencil over a canvas filled with Color3. Two smoothed threshold copies of
 * the source are made: Color2 at the higher cut and Color1 at Int1. Each copy is stamped eight
 * times at random offsets through faint attributes, then drawn once in place. Finally the source
 * alpha is copied back before the brush step.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
	/// <summary>
	/// Two sprayed stencil layers on a wall colour: the midtones in Color2, the shadows in Color1,
	/// each with a faint overspray around its edges.
	/// </summary>
	public class StreetArtStencil : Filter
	{
		public override void Init()
		{
			effectType = EffectType.StreetArtStencil;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Threshold, 80, 0, 255, LanguageItem.Threshold),
				new IntParameter(LanguageItem.DESC_Threshold, 150, 0, 255, LanguageItem.Threshold2),
				new IntParameter(LanguageItem.DESC_AmountNoise, 4, 0, 20, LanguageItem.Noise, "px"),
				new ColorParameter(LanguageItem.DESC_ForegroundColor, Color.FromArgb(24, 24, 24), LanguageItem.ForegroundColor),
				new ColorParameter(Color.FromArgb(204, 30, 45), LanguageItem.Color2),
				new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.FromArgb(228, 224, 214), LanguageItem.BackgroundColor));
		}

		public override void RandomValues()
		{
			info.Int1 = Utility.Rand(rand, 40, 60);
			// Int2 is derived from Int1, so the midtone cut lands above the shadow cut; for
			// example, Int1 50 plus 40 gives Int2 90.
			info.Int2 = info.Int1 + Utility.Rand(rand, 30, 70);
			info.Int3 = Utility.Rand(rand, 8);
			info.Color2 = PMS.RandomColor(rand, true);
			info.Color3 = PMS.GetLightColor(rand);
		}

		public override IFilter Clone()
		{
			return base.Clone(new StreetArtStencil());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Presets step the shadow cut by 5, from 40 at index 0 to 135 at index 19, and keep
			// the midtone cut 60 above it.
			info.Int1 = 40 + 5 * index;
			info.Int2 = info.Int1 + 60;
		}

		public override string GetParamName(int language, int index)
		{
			// The label is read from Int1, so the preset is written into info first, which changes
			// the current settings.
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public StreetArtStencil() { Init(); }

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height, spray = info.Int3;
			Bitmap dstImg = MyImage.NewImage(srcImg, info.Color3);
			// Smoothed thresholds give the clean islands of a cut stencil.
			Bitmap[] layers = {
				new Threshold(Math.Max(info.Int1, info.Int2), info.Color2, Color.White, true, true, true, false).Apply(srcImg),
				new Threshold(info.Int1, info.Color1, Color.White, true, true, true, false).Apply(srcImg)
			};
			using (Graphics g = Graphics.FromImage(dstImg))
			using (ImageAttributes overspray = MyGraphics.GetImageAttributes(10))
			{
				// Layer 0 (Color2) is drawn before layer 1 (Color1), so shadows cover midtones.
				// Math.Max keeps the midtone cut no lower than Int1 even when Int2 is set below
				// it.
				for (int i = 0; i < layers.Length; i++)
				{
					// Faint copies scattered up to Int3 pixels blur the layer's edge like paint mist.
					for (int k = 0; spray > 0 && k < 8; k++)
						g.DrawImage(layers[i], new Rectangle(rand.Next(-spray, spray + 1), rand.Next(-spray, spray + 1), w, h), 0, 0, w, h, GraphicsUnit.Pixel, overspray);
					g.DrawImage(layers[i], new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel);
					Utility.DisposeImage(ref layers[i]);
				}
			}
			MyImage.CopyAlpha(srcImg, dstImg);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
