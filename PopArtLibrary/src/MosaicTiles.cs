/*
 * Redraws the image as bevelled square tiles. Apply samples one source pixel at the top-left of
 * each Int1-pixel cell and may jitter each channel by up to Int2. It fills a tile inset by the
 * spacing Int3 and then draws three darker outlines and three lighter left and bottom edges for a
 * raised look. Cells whose sample has alpha below 16 are skipped. When spacing is nonzero, the
 * gaps show Color1.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
public class MosaicTiles : Filter
	{
		public override void Init()
		{
			effectType = EffectType.MOSAIC_TILES;
			
			info.Initialize(effectType, false, false, true, 
			                new IntParameter(LanguageItem.TILE_SIZE,  20, 5, 100, LanguageItem.TILE_SIZE_HINT, "px"),
			                new IntParameter(LanguageItem.RANDOMIZE,  0, 0,  100, LanguageItem.RANDOMIZE_HINT, "%"),
			                new IntParameter(LanguageItem.SPACING,  0, 0,  200, LanguageItem.SPACING_HINT, "px"),
			                null,
			                null, null, null, null,
			                new ColorParameter(LanguageItem.SPACING_COLOR, Color.LightGray, LanguageItem.SPACING_COLOR_HINT)
			               );
		}
		
		public override void RandomValues()
		{
			info.Int1 = Utility.Rand(rand, 5, 96);
			// Half the time randomization is off, otherwise it is drawn with upper bound 256,
			// which can exceed the 0..100 parameter range.
			info.Int2 = Utility.Rand(rand, 2) == 0 ? 0 : Utility.Rand(rand, 256);
			// Spacing is drawn only occasionally and kept small; otherwise it is 0.
			info.Int3 = Utility.Rand(rand, 100) < 25 ? Utility.Rand(rand, 5) : 0;
			info.Color1 = PMS.RandomColor(rand, false);
		}
		
		public override RenleZa.IFilter Clone()
		{
			return base.Clone(new MosaicTiles());
		}
		
		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Preset index 0..19 gives tile sizes 5..24 with fixed randomization 20 and no
			// spacing.
			info.Int1 = 5 + index;
			info.Int2 = 20;
			info.Int3 = 0;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}

		public MosaicTiles() {Init();}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width, height = srcImg.Height;
			Bitmap resultImg = MyImage.NewImage(srcImg);
			
			var size = info.Int1;
			// Integer division drops the partial cell at the edges, and the loops below use
			// columns + 1 and rows + 1 to cover it.
			var columns = width /size;
			var rows = height/size;
			Graphics gr = Graphics.FromImage(resultImg);
			gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			// The background gets the spacing colour only when there are gaps to show.
			if (info.Int3 != 0) gr.Clear(info.Color1);
			SolidBrush tileBrush = new SolidBrush(info.Color1);
			Pen pen = new Pen(Color.Black, 1f);
			
			int tileWidth, tileHeight;
			var shadeStep = 10;
			var spacing = info.Int3;
			int randomization = info.Int2;
			
			for (var x = 0; x < columns + 1; ++x)
			{
				for (var y = 0; y < rows + 1; ++y)
				{
					Color pixel = Utility.GetPixel(srcImg, x*size, y*size);
					// Nearly transparent samples get no tile, so that cell stays as NewImage
					// created it.
					if (pixel.A >= 16)
					{
						// Each channel is moved by a random amount around its value and clamped,
						// so randomization 0 keeps the sampled colour.
						var rndR = Utility.ClampToByte( pixel.R  - randomization + Utility.Rand(rand, 2*randomization + 1) );
						var rndG = Utility.ClampToByte( pixel.G  - randomization + Utility.Rand(rand, 2*randomization + 1) );
						var rndB = Utility.ClampToByte( pixel.B  - randomization + Utility.Rand(rand, 2*randomization + 1) );
						tileBrush.Color = Color.FromArgb((int) rndR, (int) rndG, (int) rndB);
						
						// For size 20 and spacing 2 the tile spans 17 px starting at x*20 + 2,
						// leaving a 3 px gap before the next tile.
						tileWidth = size-spacing-1;
						tileHeight = size-spacing-1;
						gr.FillRectangle(tileBrush, x * size + spacing, y * size + spacing, tileWidth, tileHeight);
						// Three nested outlines at insets 0, 1 and 2 are 30, 20 and 10 darker: a
						// 100 channel gives 70, 80 and 90.
						pen.Color = Color.FromArgb((int)Utility.ClampToByte(tileBrush.Color.R-3*shadeStep), (int)Utility.ClampToByte(tileBrush.Color.G-3*shadeStep), (int)Utility.ClampToByte(tileBrush.Color.B-3*shadeStep));
						gr.DrawRectangle(pen, x*size + spacing, y*size + spacing, tileWidth, tileHeight);
						pen.Color = Color.FromArgb((int)Utility.ClampToByte(tileBrush.Color.R-2*shadeStep), (int)Utility.ClampToByte(tileBrush.Color.G-2*shadeStep), (int)Utility.ClampToByte(tileBrush.Color.B-2*shadeStep));
						gr.DrawRectangle(pen, x*size + spacing+1, y*size + spacing+1, tileWidth-2, tileHeight-2);
						pen.Color = Color.FromArgb((int)Utility.ClampToByte(tileBrush.Color.R-shadeStep), (int)Utility.ClampToByte(tileBrush.Color.G-shadeStep), (int)Utility.ClampToByte(tileBrush.Color.B-shadeStep));
						gr.DrawRectangle(pen, x*size + spacing+2, y*size + spacing+2, tileWidth-4, tileHeight-4);
						
						// Left and bottom edges are lightened by 30, 20 and 10 at the same insets,
						// so 100 becomes 130, 120 and 110. They overdraw part of the dark
						// outlines.
						pen.Color = Color.FromArgb((int)Utility.ClampToByte(tileBrush.Color.R+3*shadeStep), (int)Utility.ClampToByte(tileBrush.Color.G+3*shadeStep), (int)Utility.ClampToByte(tileBrush.Color.B+3*shadeStep));
						gr.DrawLine(pen, x*size + spacing, y*size + spacing, x*size + spacing, y*size + spacing + tileHeight);
						gr.DrawLine(pen, x*size + spacing, y*size + spacing + tileHeight, x*size + spacing + tileWidth, y*size + spacing + tileHeight);
						pen.Color = Color.FromArgb((int)Utility.ClampToByte(tileBrush.Color.R+2*shadeStep), (int)Utility.ClampToByte(tileBrush.Color.G+2*shadeStep), (int)Utility.ClampToByte(tileBrush.Color.B+2*shadeStep));
						gr.DrawLine(pen, x*size + spacing+1, y*size + spacing+1, x*size + spacing+1, y*size + spacing + tileHeight-1);
						gr.DrawLine(pen, x*size + spacing+1, y*size + spacing + tileHeight-1, x*size + spacing + tileWidth-1, y*size + spacing + tileHeight-1);
						pen.Color = Color.FromArgb((int)Utility.ClampToByte(tileBrush.Color.R+shadeStep), (int)Utility.ClampToByte(tileBrush.Color.G+shadeStep), (int)Utility.ClampToByte(tileBrush.Color.B+shadeStep));
						gr.DrawLine(pen, x*size + spacing+2, y*size + spacing+2, x*size + spacing+2, y*size + spacing + tileHeight-2);
						gr.DrawLine(pen, x*size + spacing+2, y*size + spacing + tileHeight-2, x*size + spacing + tileWidth-2, y*size + spacing + tileHeight-2);
					}
				}
			}
			gr.Dispose();
			gr = null;
			tileBrush.Dispose();
			tileBrush = null;
			pen.Dispose();
			pen = null;
			// ApplyBrush combines the tiled result with the source.
			return ApplyBrush(srcImg, resultImg);
		}
	}
}
