/*
 * Overlays two copies of the subject on a Color3 background the size of the source. A threshold
 * layer in Color2 sits in place, and thresholdImg is shifted right by Int3 percent of the width at
 * 65 percent opacity. In layer export it lists both layers and returns null.
 */
using RenleZa;
using ColorSpace;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	public class WillyBrandt : VectorThreshold
	{
		public override void RandomValues()
		{
			base.RandomValues();
			// Random shift of 4 to 15 percent, with a random light layer colour and a random dark
			// background.
			info.Int3 = Utility.Rand(rand, 4, 15);
			info.Color2 = PMS.GetLightColor(rand);
			info.Color3 = PMS.GetDarkColor(rand);
		}

		public override IFilter Clone()
		{
			return Clone(new WillyBrandt());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			info.Int1 = 50 + 5 * index;
			// Every preset uses a 3 percent shift.
			info.Int3 = 3;
		}

		public override String GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public WillyBrandt()
			: base(EffectType.PopArtWillyBrandt)
		{
			this.effectType = EffectType.PopArtWillyBrandt;
			InitParams();
		}

		public override void Init()
		{
			base.Init();
			InitParams();
		}

		void InitParams()
		{
			info.intPar[2] = new IntParameter(LanguageItem.Threshold, 2, 0, 50, LanguageItem.Width, "%");
			info.colorPar[1] = new ColorParameter(Color.FromArgb(128, 176, 180), LanguageItem.Color1);
			info.colorPar[2] = new ColorParameter(LanguageItem.Background, Color.FromArgb(230, 182, 150), LanguageItem.TransparentIfEmpty);
		}

		public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
		{
			layerInfo.Clear();

			var dstImg = MyImage.NewImage(srcImg, info.Color3);
			var srcImgWidth = srcImg.Width;
			var srcImgHeight = srcImg.Height;
			// For example, a 600 px wide source with Int3 4 gives a 24 px shift; the canvas isn't
			// enlarged, so the shifted copy loses its right 24 px.
			var offsetX = srcImgWidth * info.Int3 / 100;

			if (exportLayers && !isPreview)
			{
				// bgImg gets a copy that holds just the background.
				bgImg = (Bitmap)dstImg.Clone();
			}

			int opacity = 65;
			using (Bitmap t1 = ApplyThreshold(srcImg, info.Color2))
			{
				if (exportLayers && !isPreview)
				{
					// Cloned because the using block disposes t1 on return.
					layerInfo.Add(new LayerInfo((Bitmap)t1.Clone(), LP.Text(language, LanguageItem.Layer) + "2", 0, 0, 0, 100));
					layerInfo.Add(new LayerInfo((Bitmap)thresholdImg.Clone(), LP.Text(language, LanguageItem.Image), offsetX, 0, 0, opacity));
					return null;
				}

				using (Graphics g = Graphics.FromImage(dstImg))
				{
					g.DrawImage(t1, new Rectangle(0, 0, srcImgWidth, srcImgHeight), 0, 0, srcImgWidth, srcImgHeight, GraphicsUnit.Pixel);
					using (ImageAttributes imgA = MyGraphics.GetImageAttributes(opacity))
					{
						g.DrawImage(thresholdImg, new Rectangle(offsetX, 0, srcImgWidth, srcImgHeight), 0, 0, srcImgWidth, srcImgHeight, GraphicsUnit.Pixel, imgA);
					}
				}
			}
			return dstImg;
		}
	}
}
