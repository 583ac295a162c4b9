/*
 * Builds a multi-layer pop-art composite: three threshold layers for BillCutbill and five for the
 * other effect types. The layers sit at staggered offsets on a canvas enlarged by a margin, which
 * is Int3 percent of the source width. InitParams sets the palette and the width, grayscale and
 * twisting options for the chosen type. ApplyEffect either draws every layer at its opacity onto
 * the background-filled canvas or, when layers are exported, hands them to layerInfo and returns
 * null.
 */
using RenleZa;
using ColorSpace;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	public class TripleElvis : VectorThreshold
	{
		Grayscale grayscale = new Grayscale();

		public override void RandomValues()
		{
			base.RandomValues();
			info.Int3 = Utility.Rand(rand, 5, 25);
		}

		public override IFilter Clone()
		{
			return Clone(new TripleElvis(effectType));
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Indexes 0 to 19 give Int1 values 50 to 145 in steps of 5, each with a 20 percent
			// width.
			info.Int1 = 50 + 5 * index;
			info.Int3 = 20;
		}

		public override String GetParamName(int language, int index)
		{
			// Sets Int1 and Int3 as a side effect before the label is built.
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public TripleElvis(EffectType effectType)
			: base(effectType)
		{
			this.effectType = effectType;
			hasColorPalette = true;
			InitParams();
		}

		public override void Init()
		{
			// base.Init runs first, so the type-specific parameters below are laid over what it
			// sets.
			base.Init();
			InitParams();
		}

		void InitParams()
		{
			info.intPar[2] = new IntParameter(LanguageItem.Threshold, effectType == EffectType.BillCutbill ? 20 : 25, 0, 50, LanguageItem.Width, "%");
			info.boolPar[2] = new BoolParameter(LanguageItem.RandomizeWidth, false, LanguageItem.AllParametersOfThePopArtEffectWillBeRandomized);
			info.boolPar[4] = new BoolParameter(LanguageItem.DESC_Grayscale, false, LanguageItem.Grayscale);
			info.Color1 = Color.FromArgb(32, 32, 32);
			info.colorPar[1] = new ColorParameter(Color.FromArgb(229, 4, 118), LanguageItem.Color1);
			info.colorPar[2] = new ColorParameter(Color.FromArgb(255, 233, 0), LanguageItem.Color2);
			// BillCutbill stops here, so its background is colorPar[3] (read as Color4) and it has
			// no twisting option. The five-layer types use colorPar[5] (read as Color6) as their
			// background.
			if (effectType == EffectType.BillCutbill)
			{
				info.colorPar[3] = new ColorParameter(LanguageItem.Background, Color.FromArgb(0, 153, 217), LanguageItem.TransparentIfEmpty);
				return;
			}
			info.boolPar[3] = new BoolParameter(LanguageItem.AllowTwistingStrip, false, LanguageItem.AllowTwistingOneOfTheHalfStrips);
			info.colorPar[3] = new ColorParameter(Color.FromArgb(9, 88, 51), LanguageItem.Color3);
			info.colorPar[4] = new ColorParameter(Color.FromArgb(0, 128, 181), LanguageItem.Color4);
			info.colorPar[5] = new ColorParameter(LanguageItem.Background, Color.FromArgb(135, 206, 250), LanguageItem.TransparentIfEmpty);
		}

		public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
		{
			layerInfo.Clear();

			var srcImgWidth = srcImg.Width;
			var srcImgHeight = srcImg.Height;

			// Margin in pixels: for example, a 400 px wide source with Int3 25 gives dX 100 and a
			// 600 px wide canvas. BillCutbill adds no vertical margin.
			var dX = srcImgWidth * info.Int3 / 100;
			var dY = effectType == EffectType.BillCutbill ? 0 : dX;

			var c = effectType == EffectType.BillCutbill ? info.Color4 : info.Color6;

			// Bool5 turns the whole composition grey, so the background is converted with the same
			// BT.709 weights as the layers.
			if (info.Bool5)
			{
				var g = GrayscaleBT709.GetGrayscaleBT709(c.R, c.G, c.B);
				c = Color.FromArgb(g, g, g);
			}

			var dstImg = MyImage.NewImage(srcImg, srcImg.Width + 2 * dX, srcImg.Height + 2 * dY, c);

			if (exportLayers && !isPreview)
			{
				// In export mode the canvas, which holds only the background, becomes bgImg.
				bgImg = dstImg;
			}

			// Opacities in percent: oM1 for the middle layers and oM2 for the last layer; the
			// first layer is drawn opaque.
			int oM1 = effectType == EffectType.BillCutbill ? 80 : 90, oM2 = 85;

			var t1 = ApplyThreshold(srcImg, info.Color2);
			if (info.Bool5)
			{
				grayscale.Apply(ref t1);
			}

			var t2 = ApplyThreshold(srcImg, info.Color3);
			if (info.Bool5)
			{
				grayscale.Apply(ref t2);
			}

			Bitmap t3 = null, t4 = null, t5 = null;
			if (effectType == EffectType.BillCutbill)
			{
				// The clone keeps the final DisposeImage calls away from the caller's
				// thresholdImg.
				t3 = info.Bool5 ? grayscale.Apply(thresholdImg) : (Bitmap)thresholdImg.Clone();
			}
			else
			{
				t3 = ApplyThreshold(srcImg, info.Color4);
				if (info.Bool5)
				{
					grayscale.Apply(ref t3);
				}

				t4 = ApplyThreshold(srcImg, info.Color5);
				if (info.Bool5)
				{
					grayscale.Apply(ref t4);
				}

				t5 = info.Bool5 ? grayscale.Apply(thresholdImg) : (Bitmap)thresholdImg.Clone();
			}

			// With dX 100, the first layer spans -100 to 300, the second 300 to 700 and the third
			// 100 to 500 on the 600 px canvas, so the outer two are each cut off by dX at the
			// canvas edges.
			int[] offsetXs = { -dX, 3 * dX, dX, dX, dX }, offsetYs = { dY, dY, dY, 3 * dY, dY };
			if (effectType != EffectType.BillCutbill)
			{
				// The five-layer types form a cross: left, right, above, below and centre, with
				// the thresholdImg copy in the centre.
				offsetYs[2] = -dY;
				// Bool4 moves the four coloured layers to the four corners instead.
				if (info.Bool4)
				{
					offsetXs = new int[] { -dX, 3 * dX, -dX, 3 * dX, dX };
					offsetYs = new int[] { -dY, -dY, 3 * dY, 3 * dY, dY };
				}
			}

			if (exportLayers && !isPreview)
			{
				// Exported layers carry the same offsets and opacities as the drawn ones, and
				// their bitmaps pass to layerInfo instead of being disposed.
				layerInfo.Add(new LayerInfo(t1, LP.Text(language, LanguageItem.Layer) + "1", offsetXs[0], offsetYs[0], 0, 100));
				layerInfo.Add(new LayerInfo(t2, LP.Text(language, LanguageItem.Layer) + "2", offsetXs[1], offsetYs[1], 0, oM1));
				if (effectType == EffectType.BillCutbill)
				{
					layerInfo.Add(new LayerInfo(t3, LP.Text(language, LanguageItem.Layer) + "3", offsetXs[2], offsetYs[2], 0, oM2));
				}
				else
				{
					layerInfo.Add(new LayerInfo(t3, LP.Text(language, LanguageItem.Layer) + "3", offsetXs[2], offsetYs[2], 0, oM1));
					layerInfo.Add(new LayerInfo(t4, LP.Text(language, LanguageItem.Layer) + "4", offsetXs[3], offsetYs[3], 0, oM1));
					layerInfo.Add(new LayerInfo(t5, LP.Text(language, LanguageItem.Layer) + "5", offsetXs[4], offsetYs[4], 0, oM2));
				}

				return null;
			}

			using (Graphics g = Graphics.FromImage(dstImg))
			{
				g.DrawImage(t1, new Rectangle(offsetXs[0], offsetYs[0], srcImgWidth, srcImgHeight), 0, 0, srcImgWidth, srcImgHeight, GraphicsUnit.Pixel);
				using (ImageAttributes opacity1 = MyGraphics.GetImageAttributes(oM1))
				{
					g.DrawImage(t2, new Rectangle(offsetXs[1], offsetYs[1], srcImgWidth, srcImgHeight), 0, 0, srcImgWidth, srcImgHeight, GraphicsUnit.Pixel, opacity1);
					using (ImageAttributes opacity2 = MyGraphics.GetImageAttributes(oM2))
					{
						if (effectType == EffectType.BillCutbill)
						{
							g.DrawImage(t3, new Rectangle(offsetXs[2], offsetYs[2], srcImgWidth, srcImgHeight), 0, 0, srcImgWidth, srcImgHeight, GraphicsUnit.Pixel, opacity2);
						}
						else
						{
							g.DrawImage(t3, new Rectangle(offsetXs[2], offsetYs[2], srcImgWidth, srcImgHeight), 0, 0, srcImgWidth, srcImgHeight, GraphicsUnit.Pixel, opacity1);
							g.DrawImage(t4, new Rectangle(offsetXs[3], offsetYs[3], srcImgWidth, srcImgHeight), 0, 0, srcImgWidth, srcImgHeight, GraphicsUnit.Pixel, opacity1);
							g.DrawImage(t5, new Rectangle(offsetXs[4], offsetYs[4], srcImgWidth, srcImgHeight), 0, 0, srcImgWidth, srcImgHeight, GraphicsUnit.Pixel, opacity2);
						}
					}
				}
			}
			// All layer bitmaps are disposed here; t4 and t5 exist only for the five-layer types.
			Utility.DisposeImage(ref t1);
			Utility.DisposeImage(ref t2);
			Utility.DisposeImage(ref t3);
			Utility.DisposeImage(ref t4);
			Utility.DisposeImage(ref t5);
			return dstImg;
		}
	}
}
