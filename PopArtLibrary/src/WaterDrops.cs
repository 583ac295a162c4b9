/*
 * Scatters water drops over a grid of square cells Int1 pixels wide, deciding at random per cell
 * whether to place a drop and picking its size, tilt and corner. One shared WaterDrop is
 * configured from this filter's settings. For each drop it either renders into a copy of the
 * source or, when layer export is active, produces a separate image recorded in layerInfo. The
 * copy goes with the source to ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
	//WaterDrops
	//---------------------------------------------------------------
	public class WaterDrops : Filter
	{
		private WaterDrop waterDrop = new WaterDrop();

		public WaterDrops()
		{
			Init();
		}

		public override void Init()
		{
			this.effectType = EffectType.WaterDrops;

			info.Initialize(this.effectType, false, true, true,     //(itExpand, itColor, itRandom)
			               new IntParameter(LP.MaximumWidth, 120, 20, 1000, LP.Unit, "px"),     //Width
			               new IntParameter(LP.TiltAngle, 0, -180, +180, LP.Angle, ""),    //RANDOM ANGLE
			               new IntParameter(LP.DropShadowShadowSize, 80, 0, 100, LP.Percentage, "%"),     //SHADOW SIZE
			               null,
			               new BoolParameter(LP.SmoothImage, true, LP.SmoothImage_Help),    //SMOOTH IMAGE
			               new BoolParameter(LP.CutImage, false, LP.CutImage_Help),    //CUT CIRCLE       
			               null,
			               null,
			               null,
			               null,
			               null,
			               null,
			               null);

			// Actual export also needs exportLayers set and a non-preview run.
			info.ExportAsLayers = true;
		}

		public override void RandomValues()
		{
			info.Int1 = Utility.Rand(rand, 50, 151);
			info.Int2 = 5;
			info.Int3 = Utility.Rand(rand, 50, 51);
		}

		public override IFilter Clone()
		{
			return base.Clone(new WaterDrops());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Presets step the maximum width by 5 px from 20, so index 19 gives 115 px.
			info.Int1 = 20 + 5 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			// Layer names default to English.
			return Apply(srcImg, LanguageType.English);
		}

		public override Bitmap Apply(Bitmap srcImg, LanguageType language)
		{
			// Clearing per run keeps layers from earlier calls out of the result.
			layerInfo.Clear();

			waterDrop.info.Bool1 = info.Bool1;
			waterDrop.info.Bool2 = info.Bool2;
			waterDrop.info.Int2 = info.Int2;

			int w = srcImg.Width;
			int h = srcImg.Height;
			Bitmap br = (Bitmap)srcImg.Clone();

			int max = this.info.Int1;
			// Splitting the leftover into margins centres the grid. A 1000 px width with Int1 120
			// gives 8 columns and a margin of 40/2 = 20, while an image narrower than Int1 gets no
			// drops.
			int tw = w / max;
			int th = h / max;
			int jw = (w % max) / 2;
			int jh = (h % max) / 2;

			for (int tx = 0; tx < tw; tx++)
			{
				for (int ty = 0; ty < th; ty++)
				{
					// Each drop's tilt is jittered a few degrees around Int2.
					waterDrop.info.Int2 = info.Int2 - 4 + Utility.Rand(rand, 9);

					// Size falls between half of Int1 and Int1, a quarter of drops are halved, and
					// 20 is the floor; with Int1 120 that is 60–119, or 30–59 when halved.
					int size = max / 2 + Utility.Rand(rand, max / 2);
					if (Utility.Rand(rand, 100) < 25)
						size /= 2;
					if (size < 20)
						size = 20;

					// Two independent draws make a drop likelier than Int3 alone; at 50 the chance
					// is 1 - 0.5² = 75%.
					if (Utility.Rand(rand, 100) < info.Int3 || Utility.Rand(rand, 100) < info.Int3)
					{
						int x = jw + tx * max;
						int y = jh + ty * max;

						// About half the drops shift so their bottom-right edge meets the cell's.
						if (Utility.Rand(rand, 100) > 50)
						{
							x = x + max - size;
							y = y + max - size;
						}

						// Otherwise ApplyDrop draws straight into br, reading pixels from srcImg.
						if (info.ExportAsLayers && exportLayers && !isPreview)
						{
							Bitmap tImg = waterDrop.GetDropImage(srcImg, br, x, y, size);
							// A null drop image adds no layer; layers are numbered from 1 in the
							// order they are made.
							if (tImg != null)
								layerInfo.Add(new LayerInfo(tImg, LP.Name((int)language, EffectType.WaterDrop) + (layerInfo.Count + 1).ToString(), x, y, info.Int2, 100));
						}
						else
							waterDrop.ApplyDrop(srcImg, br, x, y, size);							
					}
				}
			}

			return ApplyBrush(srcImg, br);
		}
	}
}
