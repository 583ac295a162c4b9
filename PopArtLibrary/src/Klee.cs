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
		/// <summary>
		/// Paints blocks of size Int1, jittering each colour channel by up to ±Int2.
		/// </summary>
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap bitmap = (Bitmap)srcImg.Clone();
			int num = this.info.Int1;
			int num2 = this.info.Int2;
			int num3 = num;
			int num4 = num3;
			int num5 = bitmap.Width / num3;
			int num6 = bitmap.Height / num4;
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			SolidBrush solidBrush = new SolidBrush(Color.White);
			Pen pen = new Pen(Color.Black, 1f);
			// The first pass paints every cell. The second pass repaints about 10% of cells with
			// less size jitter, which breaks up the grid.
			for (int i = 0; i < 2; i++)
			{
				// The loops run one cell past the whole number of cells so the partial cells on
				// the right and bottom edges are covered.
				for (int j = 0; j < num5 + 1; j++)
				{
					for (int k = 0; k < num6 + 1; k++)
					{
						if (i == 0 || Utility.Rand(this.rand, 100) < 10)
						{
							Color pixel = Utility.GetPixel(srcImg, j * num3, k * num4);
							solidBrush.Color = Color.FromArgb(Math.Min(255, Math.Max(0, pixel.R - num2 + Utility.Rand(this.rand, 2 * num2 + 1))), Math.Min(255, Math.Max(0, pixel.G - num2 + Utility.Rand(this.rand, 2 * num2 + 1))), Math.Min(255, Math.Max(0, pixel.B - num2 + Utility.Rand(this.rand, 2 * num2 + 1))));
							// Rectangles grow past their cell by a random amount, so neighbouring
							// cells overlap. Rand with num/2 relies on Int1 being at least 2, as
							// the range minimum of 5 gives.
							int num7 = (i == 0) ? Utility.Rand(this.rand, num) : Utility.Rand(this.rand, num / 2);
							int num8 = num + num7 + Utility.Rand(this.rand, num / 2);
							int num9 = num + num7 + Utility.Rand(this.rand, num / 2);
							graphics.FillRectangle(solidBrush, j * num3, k * num4, num8, num9);
							if (Utility.Rand(this.rand, 2) == 0)
							{
								// The outline colour varies from the fill by at most 20 per
								// channel.
								int num10 = Math.Min(num2, 20);
								pen.Width = (float)Utility.Rand(this.rand, 1, num / 2);
								pen.Color = Color.FromArgb(Math.Min(255, Math.Max(0, solidBrush.Color.R - num10 + Utility.Rand(this.rand, 2 * num10 + 1))), Math.Min(255, Math.Max(0, solidBrush.Color.G - num10 + Utility.Rand(this.rand, 2 * num10 + 1))), Math.Min(255, Math.Max(0, solidBrush.Color.B - num10 + Utility.Rand(this.rand, 2 * num10 + 1))));
								graphics.DrawRectangle(pen, j * num3, k * num4, num8, num9);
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
			// The fills are opaque, so the source alpha is copied back afterwards.
			MyImage.CopyAlpha(srcImg, bitmap);
			return base.ApplyBrush(srcImg, bitmap);
		}
	}
}
