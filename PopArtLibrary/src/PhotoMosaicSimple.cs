/*
 * Tiles a shrunken copy of the whole image in a grid of Int1 by Int1 copies. Apply downscales the
 * source to one cell and resizes the source to an exact multiple of that cell. It then draws the
 * small copy into every cell and passes the result to ApplyBrush with Opacity taken from Int2.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
	public class PhotoMosaicSimple : Filter
	{
		public override void Init()
		{
			effectType = EffectType.PHOTO_MOSAIC_SIMPLE;
			
			info.Initialize(effectType, false, false, true, 
			                new IntParameter(LanguageItem.TILE_COUNT,  20, 2, 100, LanguageItem.TILE_COUNT_HINT, ""),
			                new IntParameter(LanguageItem.OPACITY,  50, 0, 100,  LanguageItem.OPACITY_HINT, "")); // opacity
		}
		
		public override RenleZa.IFilter Clone()
		{
			return base.Clone(new PhotoMosaicSimple());
		}
		
		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			info.Int1 = 2 + index;
			info.Int2 = 50;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public PhotoMosaicSimple() {Init();}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			var ptNum = info.Int1;
			info.Opacity = info.Int2;
			// For 1000x750 and 20 tiles each cell is 50x37, and the canvas becomes 1000x740.
			var width2 = srcImg.Width / ptNum;
			var height2 = srcImg.Height / ptNum;
			
			Bitmap lt;
			Bitmap small = new Resize (width2, height2).Apply(srcImg);
			
			// The clone skips a resize when the source already divides evenly.
			if(ptNum * width2 == srcImg.Width && ptNum * height2 == srcImg.Height)
				lt = (Bitmap)srcImg.Clone();
			else
				lt = new Resize(ptNum * width2, ptNum * height2).Apply(srcImg);
			
			Graphics g = Graphics.FromImage(lt);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			// The grid fully covers lt, so lt serves only as a canvas of the right size.
			for (var x = 0; x < ptNum; ++x)
			{
				for (var y = 0; y < ptNum; ++y)
				{
					g.DrawImage(small, new Rectangle(x * width2, y * height2, width2, height2), 0, 0, width2, height2, GraphicsUnit.Pixel);
				}
			}
			g.Dispose();
			g = null;
			return ApplyBrush(srcImg, lt);
		}
	}
}
