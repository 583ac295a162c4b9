/*
 * Paints a mosaic of overlapping rectangles on a copy of the source. Each rectangle is filled with
 * the source colour at a grid point plus random jitter of up to Int2 per channel, and some are
 * randomly outlined in a slightly varied shade. A first pass covers every grid point and a second
 * pass repaints a random subset with less growth. The source alpha is copied back before blending
 * through ApplyBrush.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace PopArtLibrary
{
	public class Klee : Filter
	{
		public override void Init()
		{
			this.effectType = EffectType.Klee;
			this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.Slice,10,5,100,LanguageItem.Pixels,"px")  , new IntParameter(LanguageItem.Divergence,40,0,255,LanguageItem.Amount,""));
		}
		public override void RandomValues()
		{
			this.info.Int1 = Utility.Rand(this.rand, 5, 36);
			this.info.Int2 = Utility.Rand(this.rand, 101);
		}
		public override IFilter Clone()
		{
			return base.Clone(new Klee());
		}
		public override int GetParamCount()
		{
			return 24;
		}
		/// <summary>
		/// The 24 presets raise the cell size from 5 to 28 pixels and alternate the divergence
		/// between 20 for even indices and 40 for odd ones.
		/// </summary>
		public override void SetParam(int index)
		{
			this.info.Int1 = 5 + index;
			this.info.Int2 = ((index % 2 == 0) ? 20 : 40);
		}
		public override string GetParamName(int language, int index)
		{
			this.SetParam(index);
			return this.info.TextInt12(language);
		}
		public Klee()
		{
			this.Init();
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap bitmap = (Bitmap)srcImg.Clone();
			int cellSize = this.info.Int1;
			int colorJitter = this.info.Int2;
			// Columns and rows are floored, and the loops below run to them inclusively so that
			// partial cells at the right and bottom edges are covered. For example, width 105 with
			// cellSize 10 gives columns 10 and a last cell at x = 100.
			int columns = bitmap.Width / cellSize;
			int rows = bitmap.Height / cellSize;
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			SolidBrush solidBrush = new SolidBrush(Color.White);
			Pen pen = new Pen(Color.Black, 1f);
			for (int i = 0; i < 2; i++)
			{
				for (int j = 0; j < columns + 1; j++)
				{
					for (int k = 0; k < rows + 1; k++)
					{
						// The second pass touches a grid point only when its roll is below 10.
						if (i == 0 || Utility.Rand(this.rand, 100) < 10)
						{
							Color pixel = Utility.GetPixel(srcImg, j * cellSize, k * cellSize);
							// Each channel is the sampled value shifted by −Int2 plus a draw from
							// Utility.Rand(2·Int2 + 1), then clamped to 0–255. For example, a red
							// of 250 with Int2 = 40 can exceed 255 and is clamped.
							solidBrush.Color = Color.FromArgb(Math.Min(255, Math.Max(0, pixel.R - colorJitter + Utility.Rand(this.rand, 2 * colorJitter + 1))), Math.Min(255, Math.Max(0, pixel.G - colorJitter + Utility.Rand(this.rand, 2 * colorJitter + 1))), Math.Min(255, Math.Max(0, pixel.B - colorJitter + Utility.Rand(this.rand, 2 * colorJitter + 1))));
							// Rectangles grow past their cell by a random amount, so neighbouring
							// cells overlap. Rand with cellSize/2 relies on Int1 being at least 2, as
							// the range minimum of 5 gives.
							int grow = (i == 0) ? Utility.Rand(this.rand, cellSize) : Utility.Rand(this.rand, cellSize / 2);
							int rectWidth = cellSize + grow + Utility.Rand(this.rand, cellSize / 2);
							int rectHeight = cellSize + grow + Utility.Rand(this.rand, cellSize / 2);
							graphics.FillRectangle(solidBrush, j * cellSize, k * cellSize, rectWidth, rectHeight);
							if (Utility.Rand(this.rand, 2) == 0)
							{
								// Outlines vary less than fills: their jitter around the fill
								// colour is capped at 20, and the pen width is drawn between 1 and
								// half the cell.
								int outlineJitter = Math.Min(colorJitter, 20);
								pen.Width = (float)Utility.Rand(this.rand, 1, cellSize / 2);
								pen.Color = Color.FromArgb(Math.Min(255, Math.Max(0, solidBrush.Color.R - outlineJitter + Utility.Rand(this.rand, 2 * outlineJitter + 1))), Math.Min(255, Math.Max(0, solidBrush.Color.G - outlineJitter + Utility.Rand(this.rand, 2 * outlineJitter + 1))), Math.Min(255, Math.Max(0, solidBrush.Color.B - outlineJitter + Utility.Rand(this.rand, 2 * outlineJitter + 1))));
								graphics.DrawRectangle(pen, j * cellSize, k * cellSize, rectWidth, rectHeight);
							}
						}
					}
				}
			}
			graphics.Dispose();
			graphics = null;
			solidBrush.Dispose();
			solidBrush = null;
			pen.Dispose();
			pen = null;
			MyImage.CopyAlpha(srcImg, bitmap);
			return base.ApplyBrush(srcImg, bitmap);
		}
	}
}
