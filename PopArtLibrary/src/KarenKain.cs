using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Warhol portrait "Karen Kain, 1980": a flat colour block on the background, the midtones in
	/// a second colour and the black threshold layer printed a little off register. MildredScheel
	/// and Sachiko are the same print with other blocks and colours.
	/// </summary>
	public class KarenKain : VectorThreshold
	{
		public override void RandomValues()
		{
			base.RandomValues();
			info.Int3 = Utility.Rand(rand, 0, 6);
			info.Color2 = PMS.GetLightColor(rand);
			info.Color3 = PMS.RandomColor(rand, true);
			info.Color4 = PMS.RandomColor(rand, true);
		}

		public override IFilter Clone()
		{
			return Clone(new KarenKain());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			info.Int1 = 50 + 5 * index;
			info.Int3 = 2;
		}

		public override String GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public KarenKain() : this(EffectType.KarenKain) { }

		/// <summary>
		/// The base constructor calls Init, which sets up this preset's parameters.
		/// </summary>
		protected KarenKain(EffectType effectType) : base(effectType) { }

		public override void Init()
		{
			base.Init();
			Color[] c = DefaultColors();
			info.intPar[2] = new IntParameter(LanguageItem.Threshold, 2, 0, 50, LanguageItem.Width, "%");
			info.colorPar[1] = new ColorParameter(c[0], LanguageItem.Color1);
			info.colorPar[2] = new ColorParameter(c[1], LanguageItem.Color2);
			info.colorPar[3] = new ColorParameter(LanguageItem.DESC_BackgroundColor, c[2], LanguageItem.Background);
		}

		/// <summary>
		/// Midtone, block and background colour.
		/// </summary>
		protected virtual Color[] DefaultColors()
		{
			return new Color[] { Color.FromArgb(246, 168, 184), Color.FromArgb(255, 214, 40), Color.FromArgb(36, 96, 200) };
		}

		/// <summary>
		/// The colour block drawn on the background, for a w x h picture.
		/// </summary>
		protected virtual GraphicsPath Block(int w, int h)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(new PointF[] { new PointF(w * 0.55f, 0), new PointF(w, 0), new PointF(w, h), new PointF(w * 0.15f, h) });
			return path;
		}

		public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
		{
			layerInfo.Clear();
			int w = srcImg.Width, h = srcImg.Height;
			// The black layer is shifted right by Int3 percent of the width.
			int dx = w * info.Int3 / 100;

			Bitmap dstImg = MyImage.NewImage(srcImg, info.Color4);
			using (Graphics g = Graphics.FromImage(dstImg))
			using (GraphicsPath path = Block(w, h))
			using (SolidBrush brush = new SolidBrush(info.Color3))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.FillPath(brush, path);
			}

			// Everything darker than 60 above the line threshold takes the midtone colour.
			Bitmap midImg = new Threshold(Math.Min(255, info.Int1 + 60), info.Color2, Color.White, true, true, true, false).Apply(srcImg);
			if (exportLayers && !isPreview)
			{
				bgImg = dstImg;
				layerInfo.Add(new LayerInfo(midImg, LP.Text(language, LanguageItem.Layer) + "1", 0, 0, 0, 100));
				layerInfo.Add(new LayerInfo((Bitmap)thresholdImg.Clone(), LP.Text(language, LanguageItem.Image), dx, 0, 0, 100));
				return null;
			}

			using (Graphics g = Graphics.FromImage(dstImg))
			{
				g.DrawImage(midImg, new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel);
				g.DrawImage(thresholdImg, new Rectangle(dx, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel);
			}
			Utility.DisposeImage(ref midImg);
			return dstImg;
		}
	}
}
