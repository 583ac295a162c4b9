/*
 * Builds a canvas larger than the photo by margin m on each side, filled with Color5, and draws
 * two anti-aliased slanted bands in Color3 and Color4. The colour layer is a Threshold of the
 * source in Color2. Three shifted copies of it are drawn at rising opacity, then the layer itself,
 * then thresholdImg on top. When layers are exported outside preview, bgImg gets the band canvas,
 * the colour layer and a clone of thresholdImg go to layerInfo at offset (m, m), and null is
 * returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Warhol poster "Speed Skater, 1983" (2) and (3): two slanted colour bands behind the
	/// thresholded photo, whose colour layer trails fading copies like motion. Variant 2 rises to
	/// the right and trails to the left, variant 3 is mirrored. Variant 1 is SpeedSkater1.
	/// </summary>
	public class SpeedSkater : VectorThreshold
	{
		public override void RandomValues()
		{
			base.RandomValues();
			// Int3 sets the trail spacing used in ApplyEffect.
			info.Int3 = Utility.Rand(rand, 2, 15);
			info.Color2 = PMS.RandomColor(rand, true);
			info.Color3 = PMS.RandomColor(rand, true);
			info.Color4 = PMS.GetLightColor(rand);
			info.Color5 = PMS.GetLightColor(rand);
		}

		public override IFilter Clone()
		{
			return Clone(new SpeedSkater(effectType));
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Presets 0..19 give Int1 from 50 to 145 in steps of 5.
			info.Int1 = 50 + 5 * index;
		}

		public override String GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public SpeedSkater(EffectType effectType) : base(effectType) { }

		public override void Init()
		{
			base.Init();
			bool three = effectType == EffectType.SpeedSkater3;
			info.intPar[2] = new IntParameter(LanguageItem.Threshold, 6, 0, 50, LanguageItem.Width, "%");
			info.colorPar[1] = new ColorParameter(three ? Color.FromArgb(0, 150, 220) : Color.FromArgb(240, 90, 66), LanguageItem.SkaterShirt);
			info.colorPar[2] = new ColorParameter(three ? Color.FromArgb(250, 60, 140) : Color.FromArgb(0, 40, 160), LanguageItem.Color1);
			info.colorPar[3] = new ColorParameter(three ? Color.FromArgb(255, 228, 64) : Color.FromArgb(120, 210, 120), LanguageItem.Color2);
			info.colorPar[4] = new ColorParameter(LanguageItem.DESC_BackgroundColor, three ? Color.FromArgb(235, 235, 225) : Color.FromArgb(255, 240, 200), LanguageItem.Background);
		}

		public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
		{
			layerInfo.Clear();
			// m is a twentieth of the width, at least 1: w = 400 gives m = 20 and a canvas 440
			// wide.
			int w = srcImg.Width, h = srcImg.Height, m = Math.Max(1, w / 20);
			int W = w + 2 * m, H = h + 2 * m;
			// dir is 1 when the bands rise to the right and the trail runs left.
			int dir = effectType == EffectType.SpeedSkater3 ? -1 : 1;
			// step is Int3/3 percent of the width: w = 600 and Int3 = 6 give 12, so the copies sit
			// 12, 24 and 36 pixels back; Int3 = 0 still gives 1.
			int step = Math.Max(1, w * info.Int3 / 300);

			Bitmap dstImg = MyImage.NewImage(srcImg, W, H, info.Color5);
			using (Graphics g = Graphics.FromImage(dstImg))
			using (SolidBrush brush = new SolidBrush(info.Color3))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				// Each band is a parallelogram across the canvas, its right end raised by H/3.
				float lift = dir * H / 3f;
				// With H = 300 the lift is 100, so the first band's top edge runs from y = 95 on
				// the left to y = -5 on the right, partly off the canvas.
				g.FillPolygon(brush, Band(W, H * 0.15f, H * 0.3f, lift));
				brush.Color = info.Color4;
				g.FillPolygon(brush, Band(W, H * 0.6f, H * 0.25f, lift));
			}

			// The colour layer's threshold is 60 above Int1, capped at 255.
			Bitmap colorImg = new Threshold(Math.Min(255, info.Int1 + 60), info.Color2, Color.White, true, true, true, false).Apply(srcImg);
			if (exportLayers && !isPreview)
			{
				// Nothing is disposed on this path, since bgImg and layerInfo keep the canvas and
				// both layers.
				bgImg = dstImg;
				layerInfo.Add(new LayerInfo(colorImg, LP.Text(language, LanguageItem.Layer) + "1", m, m, 0, 100));
				layerInfo.Add(new LayerInfo((Bitmap)thresholdImg.Clone(), LP.Text(language, LanguageItem.Image), m, m, 0, 100));
				return null;
			}

			using (Graphics g = Graphics.FromImage(dstImg))
			{
				// Three trailing copies, the farthest the faintest.
				for (int k = 3; k > 0; k--)
				{
					// k = 3, 2, 1 passes 25, 50 and 75, and the offset m - dir*k*step puts copies
					// left of the photo when dir is 1, right when it is -1.
					using (ImageAttributes attr = MyGraphics.GetImageAttributes(100 - 25 * k))
					{
						g.DrawImage(colorImg, new Rectangle(m - dir * k * step, m, w, h), 0, 0, w, h, GraphicsUnit.Pixel, attr);
					}
				}
				g.DrawImage(colorImg, new Rectangle(m, m, w, h), 0, 0, w, h, GraphicsUnit.Pixel);
				// The threshold image is drawn last so its dark lines stay over the colour layer
				// and its trail.
				g.DrawImage(thresholdImg, new Rectangle(m, m, w, h), 0, 0, w, h, GraphicsUnit.Pixel);
			}
			// colorImg is disposed only here, after its last draw; the export path keeps it.
			Utility.DisposeImage(ref colorImg);
			return dstImg;
		}

		/// <summary>
		/// Corners run top-left, top-right, bottom-right, bottom-left; half the lift goes down at x
		/// = 0 and half up at width, so the band's edges cross top and top + height at mid-width.
		/// </summary>
		static PointF[] Band(float width, float top, float height, float lift)
		{
			return new PointF[] { new PointF(0, top + lift / 2), new PointF(width, top - lift / 2),
				new PointF(width, top + height - lift / 2), new PointF(0, top + height + lift / 2) };
		}
	}
}
