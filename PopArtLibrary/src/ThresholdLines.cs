/*
 * Turns a threshold image into line art on a coloured background. ApplyEffect fills a canvas with
 * Color2 and draws the threshold image over it. GridLines then applies a line step of Int3 with
 * Color2, and the source alpha is restored. In layer-export mode (not preview), the background is
 * kept in bgImg and the line image goes into layerInfo, and ApplyEffect returns null.
 */
using System.Drawing;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
	public class ThresholdLines : VectorThreshold
	{
		public override void RandomValues()
		{
			info.Color1 = PMS.GetDarkColor(rand);
			info.Color2 = PMS.RandomColor(rand, false);
		}
		public override RenleZa.IFilter Clone(){ return base.Clone(new ThresholdLines()); }

		public override int GetParamCount() { return 20; }
		public override int GetParamMainIndex() { return 9; }
		public override void SetParam(int index)
		{
			info.Int1 = 50 + 5*index;
			info.Bool1 = true;
			info.Color1 = PMS.GetDarkColor(rand);
			info.Color2 = PMS.RandomColor(rand, false);
		}
		
		public override string GetParamName(int language, int index)
		{
			// This returns the current Int1 text without calling SetParam, unlike the sibling
			// filters.
			return info.TextInt1(language, 1);
		}
		
		public ThresholdLines() : base(EffectType.THRESHOLD_LINES)
		{
			effectType = EffectType.THRESHOLD_LINES;

			// The base constructor has already run, so these overrides are applied on top of the
			// base parameter setup.
			InitParams();
		}

		public override void Init()
		{
			// InitParams runs after base.Init, so the third integer becomes line step and the
			// colour slots become line and background colours.
			base.Init();
			InitParams();
		}

		void InitParams()
		{
			info.intPar[2] = new IntParameter(LanguageItem.LINE_STEP, 3, 1, 50, LanguageItem.LINE_STEP_HINT, "px");
			info.colorPar[0] = new ColorParameter(LanguageItem.LINE_COLOR, Color.Black, LanguageItem.LINE_COLOR_HINT);
			info.colorPar[1] = new ColorParameter(LanguageItem.BACKGROUND_COLOR, Color.White, LanguageItem.BACKGROUND_COLOR_HINT);
		}

		public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
		{
			layerInfo.Clear();
			Bitmap result = MyImage.NewImage(thresholdImg, info.Color2);
			// In export mode the Color2 canvas becomes the background layer, and the lines work on
			// a plain copy of the threshold image.
			if (exportLayers && !isPreview)
			{
				bgImg = result; 
				result = (Bitmap) thresholdImg.Clone();
			}
			else
			{
				using (Graphics gr = Graphics.FromImage(result))
				{
					gr.DrawImage(thresholdImg, new Rectangle(0, 0, result.Width, result.Height), 0, 0,
					             thresholdImg.Width,thresholdImg.Height, GraphicsUnit.Pixel);
				}
			}

			var gridLines = new GridLines(info.Int3,info.Color2);
			// The result goes by ref, so GridLines may replace it.
			gridLines.Apply(ref result);

			MyImage.CopyAlpha(srcImg, result);
			
			if (exportLayers && !isPreview)
			{
				// In export mode the threshold alpha is copied after the source alpha, so it is
				// the one that stays on the layer.
				MyImage.CopyAlpha(thresholdImg, result);
				layerInfo.Add(new LayerInfo(result, LP.Text(language, LanguageItem.LINES), 100));
				return null;
			}
			return result;
		}
	}
}
