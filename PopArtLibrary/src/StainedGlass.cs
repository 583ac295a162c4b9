/*
 * Renders the image as stained glass. It posterizes the image, samples one color per grid cell,
 * merges matching cells into panes outlined with rounded dark lines, frames the whole picture and
 * optionally sharpens it. The grid fields cx, cy, s, colors and done and the posterize filter come
 * from the base class, and Init(srcImg) sets them up before the loops.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
	public class StainedGlass : LegoBase
	{
		public override void Init() 
		{
			effectType = EffectType.PopStainedGlass;
			info.Initialize(effectType, false, false, true,
				new IntParameter[]{
					new IntParameter(LanguageItem.SmallestBlockSize, 20, 5, 200, LanguageItem.pixels, "px"),
					new IntParameter(LanguageItem.ColorReduction, 220, 1, 255, LanguageItem.rgb, ""),
					new IntParameter(LanguageItem.Sharpness, 25, 0, 100, LanguageItem.percent, "%")});
		}
		public override void RandomValues()
		{
			info.Int1 = Utility.Rand(rand, 10, 41);
			info.Int2 = 155 + Utility.Rand(rand, 101);
		}
		public override IFilter Clone() 
		{
			return base.Clone(new StainedGlass());
		}
		UnsharpMask unsharpMask = new UnsharpMask(EffectType.Sharpen);
		public StainedGlass() 
		{
			Init();
		}
		public override int GetParamCount()
		{
			return 20;
		}
		public override int GetParamMainIndex()
		{
			return 5;
		}
		/// <summary>
		/// Presets fix the block size at 20 px and step Int3 by 5. Index 0 gives 0, which skips
		/// sharpening, and index 19 gives 95.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 20;
			info.Int3 = 5 * index;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 3);
		}
		public override Bitmap Apply(Bitmap srcImg) 
		{
			Bitmap bmp = Init(srcImg);

			posterize.info.Int1 = info.Int2;
			posterize.Apply(ref bmp);

			for (int j = 0; j < cx; j++)
			{
				for (int i = 0; i < cy; i++)
				{
					Color color = bmp.GetPixel(j*s, i*s);
					// Sampled colors below 32 in every channel are lifted to (32, 32, 32), so no
					// pane is as dark as the black outlines.
					if (color.R < 32 && color.G < 32 && color.B < 32)
					{
						colors[j, i] = Color.FromArgb(255, 32, 32, 32);
					}
					else
					{
						colors[j, i] = color;
					}
				}
			}
			Graphics grPsr = Graphics.FromImage(bmp);
			grPsr.SmoothingMode = SmoothingMode.AntiAlias;
			Pen pen = new Pen(Color.Black, Math.Max(1f, s/10f));
			pen.LineJoin = LineJoin.Round;
			SolidBrush brush = new SolidBrush(Color.Black);
			for (int i = 0; i < cy; i++) 
			{
				for (int j = 0; j < cx; j++)
				{
					if (!done[j, i])
					{
						// The target width is fixed at a quarter of the grid, while the height
						// still varies at random.
						int countx = cx/4;
						int canx = GetX(j, i, countx);
						int[] canxy = new int[canx];
					
						// varX of varY
						countx = Utility.Rand(rand, 2) == 0 ? canx : cy/4 + Utility.Rand(rand, cy/2);
					
						for (int k = 0; k < canx; k++)
						{
							canxy[k] = 1;
							for (int l = i+1; l < i+countx; l++)
							{
								if (!MatchColors(j, i, j+k, l))
									break;
								canxy[k]++;
							}
						}

						int cany = canxy[0];
						for (int k = 1; k < canxy.Length; k++)
						{
							if (canxy[k] < cany)
								cany = canxy[k];
						}
					
						for (int k = 0; k < canx; k++)
						{
							for (int l = 0; l < cany; l++)
							{
								done[j+k, i+l] = true;
							}
						}
						brush.Color = colors[j, i];
						Rectangle rect = new Rectangle(j*s, i*s, canx*s, cany*s);
						Utility.FillClearRectangle(grPsr, brush, rect);
						grPsr.DrawRectangle(pen, rect);
					}
				}
			}
			// The frame is inset by half the pen width so its whole stroke stays inside the
			// bitmap.
			grPsr.DrawRectangle(pen, pen.Width/2, pen.Width/2, bmp.Width-pen.Width, bmp.Height-pen.Width);

			if (info.Int3 > 0)
			{
				// Int3 = 25 gives the sharpener Int1 = 12 and Int2 = 60. Int2 is capped at 200,
				// which is reached from Int3 = 84 upward.
				unsharpMask.info.Int1 = info.Int3/2;
				unsharpMask.info.Int2 = Math.Min(200, 12*info.Int3/5);
				unsharpMask.Apply(ref bmp);
			}

			pen.Dispose();
			pen = null;
			brush.Dispose();
			brush = null;
			grPsr.Dispose();
			grPsr = null;

			return ApplyBrush(srcImg, bmp);
		}
	}
}
