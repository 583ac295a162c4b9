/*
 * Builds a wallpaper: it shrinks the source, makes it seamless with a SeamlessTile, then repeats
 * that tile Int3 times across and Int4 times down. Int1 and Int2 go to the tile filter as its
 * horizontal and vertical slice percentages.
 */
using System.Drawing;

using RenleZa;

namespace PopArtLibrary
{
	public class SeamlessBackground : Filter
	{
		/// <summary>
		/// This filter is reused on each Apply, and its Int1 and Int2 are overwritten first.
		/// </summary>
		private SeamlessTile seamlessTile = new SeamlessTile();
		
		public SeamlessBackground()
		{
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.SeamlessBackground;
			info.Initialize(effectType, false, false, true,
			                new IntParameter[] {
			                new IntParameter(LanguageItem.Slice, 20, 0, 50, LanguageItem.Pcs, "%"),
			                new IntParameter(LanguageItem.DrawAngle, 20, 0, 50, LanguageItem.Degree, "%"),
			                new IntParameter(LanguageItem.MultiplyWidth, 4, 1, 100, LanguageItem.HorizontalTiles, ""), 
			                new IntParameter(LanguageItem.MultiplyHeight, 4, 1, 100, LanguageItem.VerticalTiles, "") }
			               );
		}

		public override IFilter Clone()
		{
			SeamlessBackground filter = new SeamlessBackground();
			return base.Clone(filter);
		}

		public override int GetParamCount()
		{
			return 12;
		}

		public override void SetParam(int index)
		{
			// Presets keep 20% slices and use index + 1 tiles each way, from 1x1 for index 0 to
			// 12x12 for index 11.
			info.Int1 = info.Int2 = 20;
			info.Int3 = info.Int4 = 1 + index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt2(language, 3, 4);
		}

		public override System.Drawing.Bitmap Apply(System.Drawing.Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			
			Bitmap bmSlice;
			int nx = info.Int3;
			int ny = info.Int4;
			seamlessTile.info.Int1 = info.Int1;
			seamlessTile.info.Int2 = info.Int2;
			
			// Scales the source by 4/(nx + ny): 800x600 with 4 by 4 tiles becomes 400x300 before
			// the seamless pass.
			Bitmap bm2 = (new Resize(4 * width / (nx + ny), 4 * height / (nx + ny), System.Drawing.Drawing2D.InterpolationMode.Bicubic)).Apply(srcImg);
			bmSlice = seamlessTile.Apply(bm2);
			Utility.DisposeImage(ref bm2);
			
			int bw = bmSlice.Width;
			int bh = bmSlice.Height;
			
			// The canvas size comes from the returned tile, which SeamlessTile has already cropped
			// by its slices.
			Bitmap bm = MyImage.NewImage(srcImg, nx * bw, ny * bh);
			Graphics graphics = Graphics.FromImage(bm);
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			for (int ix = 0; ix < nx; ix++) {
				for (int iy = 0; iy < ny; iy++) {
					graphics.DrawImage(bmSlice, ix * bw, iy * bh, bw, bh);
				}
			}
			Utility.DisposeImage(ref bmSlice);
			
			return ApplyBrush(srcImg, bm);
		}
	}

}
