/*
 * Turns an image into a Mondrian-style grid of flat palette-colored rectangles with black
 * outlines. Apply samples one pixel per grid cell and snaps it to the six-color palette. It then
 * walks the cells row by row, grows each unclaimed cell into a rectangle and marks that
 * rectangle's cells in done, so later starts skip them. The grid fields cx, cy, s, colors and done
 * come from the base Init(srcImg), which Apply calls first.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
	public class MondriaanMosaic : LegoBase
	{
		public override void Init() 
		{
			effectType = EffectType.PopMondriaan;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.SmallestBlockSize, 20, 5, 200, LanguageItem.pixels, "px"),
				null,
				null,
				null,
				null,
				null,
				null,
				null,
				new ColorParameter(Color.Black, LanguageItem.Color1),
				new ColorParameter(Color.White, LanguageItem.Color2),
				new ColorParameter(Color.FromArgb(255, 0, 0), LanguageItem.Color3),
				new ColorParameter(Color.FromArgb(255, 255, 0), LanguageItem.Color4),
				new ColorParameter(Color.FromArgb(0, 0, 255), LanguageItem.Color5),
				new ColorParameter(Color.FromArgb(0, 160, 0), LanguageItem.Color6),
				null);
		}
		public override void RandomValues()
		{
			info.Int1 = Utility.Rand(rand, 10, 41);
		}
		public override IFilter Clone() 
		{
			return base.Clone(new MondriaanMosaic());
		}

		public MondriaanMosaic() 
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
		/// Presets step the block size by two: index 0 gives 10 px and index 19 gives 48 px.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 10 + index*2;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}
		public override Bitmap Apply(Bitmap srcImg) 
		{
			Bitmap bmp = Init(srcImg);

			for (int j = 0; j < cx; j++)
			{
				for (int i = 0; i < cy; i++)
				{
					colors[j, i] = GetMondriaanColor(bmp.GetPixel(j*s, i*s));
				}
			}
			Graphics grPsr = Graphics.FromImage(bmp);
			grPsr.SmoothingMode = SmoothingMode.None;
			// Outline width follows the cell size, about 3.3 px for s = 20, and is never under 1
			// px.
			Pen pen = new Pen(Color.Black, Math.Max(1f, s/6f));
			SolidBrush brush = new SolidBrush(Color.Black);
			for (int i = 0; i < cy; i++) 
			{
				for (int j = 0; j < cx; j++)
				{
					if (!done[j, i])
					{
						int countx = cx/4 + Utility.Rand(rand, cx/2);
						int canx = GetX(j, i, countx);
						int[] canxy = new int[canx];
					
						// varX of varY
						countx = Utility.Rand(rand, 2) == 0 ? canx : cy/4 + Utility.Rand(rand, cy/2);
					
						// For each column, canxy counts the rows from i downward that pass
						// MatchColors against the start cell, up to countx rows. By this point
						// countx holds either canx or a random height.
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

						// The shortest column run sets the height, so the rectangle holds only
						// matched cells: runs {4, 2, 3} give cany = 2.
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
						Rectangle rect = new Rectangle(j*s, i*s, canx*s, cany*s);
						brush.Color = colors[j, i];
						Utility.FillClearRectangle(grPsr, brush, rect);
						grPsr.DrawRectangle(pen, rect);
					}
				}
			}

			pen.Dispose();
			pen = null;
			brush.Dispose();
			brush = null;
			grPsr.Dispose();
			grPsr = null;

			return ApplyBrush(srcImg, bmp);
		}

		/// <summary>
		/// Returns whichever of Color1 to Color6 GetNearestColor picks for the sampled pixel.
		/// </summary>
		Color GetMondriaanColor(Color color)
		{
			return ColorSpace.MyColor.GetNearestColor(new Color[]{
															info.Color1,
															info.Color2,
															info.Color3,
															info.Color4,
															info.Color5,
															info.Color6}, color);
		}
	}
}
