/*
 * Builds a bitmap of square spiral tiles, one of six patterns chosen by Int2, and passes it with
 * the source to ApplyBrush. Init defines the parameters and tiles, SetParam maps a preset index
 * onto them, and Apply calls ApplyMeander once, or twice for a double border. In border mode,
 * ApplyMeander draws one strip of tiles, rotates it onto all four edges and fits a scaled copy of
 * the source inside. The Bool slots mean different things for PFBClassic3 and for other types.
 */
using System.Drawing;

using RenleZa;

namespace PopArtLibrary
{
	public class Meander : Filter
	{
		public Meander(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		/// <summary>
		/// Index i holds a tile 4 + 2*i cells square, so Turn 3 gives a 10 by 10 tile.
		/// </summary>
		private SquareTile[] square = new SquareTile[TURN_COUNT];
		private const int TURN_COUNT = 6;

		public override void Init()
		{
			if (effectType == EffectType.PFBClassic3) {
				// For PFBClassic3, ApplyMeander reads Bool1 as colour inversion and DoubleBorder
				// reads Bool2; the Border property is always true for this type.
				info.Initialize(effectType, false, true, true,
								new IntParameter[] { new IntParameter(LanguageItem.Rows, 8, 3, 100, LanguageItem.Pixels, ""), new IntParameter(LanguageItem.Turn, 4, 0, TURN_COUNT - 1, LanguageItem.Turns, "") },
								new BoolParameter[] {
			                    new BoolParameter(LanguageItem.FillAntiAlias, false, LanguageItem.Default),
			                    new BoolParameter(LanguageItem.Twist, false, LanguageItem.Twisted) },
								new ColorParameter[] {
			                    new ColorParameter(Color.FromArgb(00, 32, 064), LanguageItem.Color1),
								new ColorParameter(Color.FromArgb(220, 020, 060), LanguageItem.Color2),
								new ColorParameter(Color.FromArgb(249, 224, 140), LanguageItem.Color3),
								new ColorParameter(Color.FromArgb(00, 32, 064), LanguageItem.Color4) },
								(ListParameter[])null
		       );
			} else {
				// For other types, ApplyMeander reads Bool1 as twist, Bool2 as colour inversion
				// and Bool3 as separator rows; Bool4 turns on the border only for PFBClassic, and
				// Bool5 together with Bool4 makes it double.
				info.Initialize(effectType, false, true, true,
								new IntParameter[] { new IntParameter(LanguageItem.Rows, 8, 1, 100, LanguageItem.Pixels, ""), new IntParameter(LanguageItem.Turn, 4, 0, TURN_COUNT - 1, LanguageItem.Turns, "") },
								new BoolParameter[] {
			                    new BoolParameter(LanguageItem.Shift, true, LanguageItem.Transparent), 
			                    new BoolParameter(LanguageItem.FillAntiAlias, false, LanguageItem.Default), 
								new BoolParameter(LanguageItem.Border, true, LanguageItem.Rounder), 
			                    new BoolParameter(LanguageItem.DoubleBorder, false, LanguageItem.Inner), 
			                    new BoolParameter(LanguageItem.Twist, false, LanguageItem.Twisted) },
								new ColorParameter[] {
								new ColorParameter(Color.FromArgb(00, 32, 064), LanguageItem.Color1),
								new ColorParameter(Color.FromArgb(220, 020, 060), LanguageItem.Color2),
								new ColorParameter(Color.FromArgb(249, 224, 140), LanguageItem.Color3),
								new ColorParameter(Color.FromArgb(00, 32, 064), LanguageItem.Color4) },
								(ListParameter[])null
		       );
			}

			int i = 0;
			// Each string has size*size characters, 16 here; ApplyMeander paints the cells whose
			// tiles value is 0.
			square[i++] = new SquareTile(4, 
"0001" +
"0101" +
"0100" +
"1111");
			square[i++] = new SquareTile(6,
"000001" +
"011101" +
"010001" +
"010111" +
"010000" +
"111111");
			square[i++] = new SquareTile(8,
"00000001" +
"01111101" +
"01000101" +
"01010101" +
"01010001" +
"01011111" +
"01000000" +
"11111111");
			square[i++] = new SquareTile(10,
"0000000001" +
"0111111101" +
"0100000101" +
"0101110101" +
"0101000101" +
"0101011101" +
"0101000001" +
"0101111111" +
"0100000000" +
"1111111111");
			square[i++] = new SquareTile(12,
"000000000001" +
"011111111101" +
"010000000101" +
"010111110101" +
"010100010101" +
"010101010101" +
"010101000101" +
"010101111101" +
"010100000001" +
"010111111111" +
"010000000000" +
"111111111111");
			square[i++] = new SquareTile(14,
"00000000000001" +
"01111111111101" +
"01000000000101" +
"01011111110101" +
"01010000010101" +
"01010111010101" +
"01010100010101" +
"01010101110101" +
"01010100000101" +
"01010111111101" +
"01010000000001" +
"01011111111111" +
"01000000000000" +
"11111111111111");
		}
		
		public override void RandomValues()
		{
			info.RandomValues(rand);
			info.Int1 = Utility.Rand(rand, 4, 17);
			info.Int2 = Utility.Rand(rand, TURN_COUNT);
			info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
		}

		public override IFilter Clone()
		{
			Meander filter = new Meander(effectType);
			return base.Clone(filter);
		}

		public override int GetParamCount()
		{
			// There are four preset groups of six turns each: the group is index / 6 and the turn
			// is index % 6.
			return 4 * TURN_COUNT;
		}
		
		public override void SetParam(int index)
		{
			// Example: index 15 is in group 2, so Int2 = 3; PFBClassic3 gets Bool2 off, and other
			// types get Bool4 alone on, which is a single border.
			if (effectType == EffectType.PFBClassic3) {
				if (index < TURN_COUNT) {
					info.Int2 = index;
					info.Bool1 = false;
					info.Bool2 = false;
				} else if (index < 2 * TURN_COUNT) {
					info.Int2 = index - TURN_COUNT;
					info.Bool1 = false;
					info.Bool2 = true;
				} else if (index < 3 * TURN_COUNT) {
					info.Int2 = index - 2 * TURN_COUNT;
					info.Bool1 = true;
					info.Bool2 = false;
				} else {
					info.Int2 = index - 3 * TURN_COUNT;
					info.Bool1 = true;
					info.Bool2 = true;
				}
				// Every PFBClassic3 preset ends with Bool1 off and Rows set to 6.
				info.Bool1 = false;
				info.Int1 = 6;
				
			} else {
				if (index < TURN_COUNT) {
					info.Int2 = index;
					info.Bool3 = false;
					info.Bool4 = false;
					info.Bool5 = false;
					
				} else if (index < 2 * TURN_COUNT) {
					info.Int2 = index - TURN_COUNT;
					info.Bool3 = true;
					info.Bool4 = false;
					info.Bool5 = false;
					
				} else if (index < 3 * TURN_COUNT) {
					info.Int2 = index - 2 * TURN_COUNT;
					info.Bool3 = false;
					info.Bool4 = true;
					info.Bool5 = false;
					
				} else {
					info.Int2 = index - 3 * TURN_COUNT;
					info.Bool3 = false;
					info.Bool4 = true;
					info.Bool5 = true;
				}
				// Presets fix Rows at 6 with no twist and no inversion: group 1 adds separator
				// rows, group 2 a border and group 3 a double border.
				info.Int1 = 6;
				info.Bool1 = false;
				info.Bool2 = false;
			}
		}
		
		public override string GetParamName(int language, int index)
		{
			// SetParam overwrites info, so naming a preset also selects it.
			SetParam(index);
			return ((EffectType.PFBClassic3 == effectType) ? info.TextInt1Bool2(language, 2, 1, 2) : info.TextInt1Bool1(language, 2, 4));
		}
		
		private bool Border
		{
			get {
				if (EffectType.PFBClassic3 == effectType) {
					return true;
				}
				if (EffectType.PFBClassic == effectType && info.Bool4) {
					return true;
				}
				return false;
			}
		}
		
		private bool DoubleBorder
		{
			get {
				if (EffectType.PFBClassic3 == effectType && info.Bool2) {
					return true;
				}
				if (EffectType.PFBClassic == effectType && info.Bool4 && info.Bool5) {
					return true;
				}
				return false;
			}
		}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			// The border takes two tile columns, so Rows is raised to at least 3: Rows 2 becomes
			// 3, which leaves one tile of pattern.
			int int1 = (Border ? System.Math.Max(3, info.Int1) : info.Int1);
			
			if (DoubleBorder) {
				// The second pass frames the first result with Color3 and Color4 and two more tile
				// columns; the intermediate bitmap is then disposed.
				Bitmap bm1 = ApplyMeander(srcImg, int1, info.Color1, info.Color2);
				Bitmap bm2 = ApplyMeander(bm1, int1 + 2, info.Color3, info.Color4);
				Utility.DisposeImage(ref bm1);
				return bm2;
			} else {
				return ApplyMeander(srcImg, int1, info.Color1, info.Color2);
			}
		}
		
		private Bitmap ApplyMeander(Bitmap srcImg, int int1, Color c1, Color c2)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			
			SquareTile st = square[info.Int2];
			int size = st.size;
			bool twist = false;
			bool fillInvert = false;
			bool innerTile = false;
			int quanta = int1;
			
			if (EffectType.PFBClassic3 == effectType) {
				fillInvert = info.Bool1;
			} else {
				twist = info.Bool1;
				fillInvert = info.Bool2;
				innerTile = info.Bool3;
			}
			// Borders rule out twist and separator rows; the two tiles taken from quanta come back
			// below as frame edges.
			if (Border) {
				twist = false;
				innerTile = false;
				quanta = quanta - 2;
			}

			// pixel is the side of one cell in image pixels, at least 1: width 800, quanta 8 and
			// size 10 give 80 cells and pixel 10.
			int pixel = System.Math.Max(1, width / (quanta * size));
			
			int nx = quanta * size;
			int ny = nx * height / width;
			// Rows follow the aspect ratio and are cut to whole tiles, with at least one tile: 62
			// becomes 60 for size 10.
			ny = (ny < size) ? size : (ny - ny % size);
			
			int ny2 = ny / size;
			if (innerTile) {
				// Each tile row gains two cells, one for a separator line and one for a gap.
				ny += 2 * ny2;
			}
			
			int rx = nx;
			int ry = ny;
			if (Border) {
				nx += 2 * size;
				ny += 2 * size;
				rx = nx;
				ry = ny;
				// rx and ry keep the full frame size; the pattern is drawn as one strip, a tile
				// tall and as long as the longer side.
				nx = System.Math.Max(nx, ny);
				ny = size;
			}
			
			Bitmap bm = MyImage.NewImage(srcImg, nx * pixel, ny * pixel, fillInvert ? c1 : c2);
			
			Graphics graphics;
			graphics = Graphics.FromImage(bm);
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			SolidBrush br = new SolidBrush(info.Color3);
			br.Color = info.Color3;
			
			// innerTile
			if (innerTile) {
				for (int iny = 0; iny < ny2; iny++) {
					// Tile row k spans cells k*(size+2) to k*(size+2)+size-1, so its line falls on
					// the cell just below; size 4 puts the lines at cells 4 and 10.
					int y = ((iny + 1) * (size + 2) - 2) * pixel;
					graphics.FillRectangle(br, 0, y, bm.Width, pixel);
				}
			}
			
			br.Color = fillInvert ? c2 : c1;
			for (int x = 0; x < nx; x++) {
				for (int y = 0; y < ny; y++) {
					int tile = 0;
					if (twist && y / size % 2 == 1) {
						// Twist shifts odd tile rows by half a tile, which is 5 cells for size 10.
						tile = st.tiles[(x + (size / 2)) % size, y % size];
					} else {
						tile = st.tiles[x % size, y % size];
					}
					if (tile == 0) {
						int iny = y / size; // turn
						if (innerTile) {
							graphics.FillRectangle(br, x * pixel, (y + (2 * iny)) * pixel, pixel, pixel);
							
						} else {
							graphics.FillRectangle(br, x * pixel, y * pixel, pixel, pixel);
						}
					}
				}
			}
			graphics.Dispose(); graphics = null;

			// border
			if (Border) {
				nx = rx;
				ny = ry;
				Bitmap frame = (Bitmap)bm.Clone();
				Utility.DisposeImage(ref bm);
				bm = MyImage.NewImage(srcImg, (nx + 1) * pixel, (ny + 1) * pixel, fillInvert ? c1 : c2);

				graphics = Graphics.FromImage(bm);
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				// Each Rotate90FlipNone turns the strip a quarter clockwise, which places the top,
				// right, bottom and left edges in turn; later draws cover earlier ones.
				graphics.DrawImage(frame, 0, 0);
				frame.RotateFlip(RotateFlipType.Rotate90FlipNone);
				graphics.DrawImage(frame, (nx + 1 - size) * pixel, 0);
				frame.RotateFlip(RotateFlipType.Rotate90FlipNone);
				graphics.DrawImage(frame, bm.Width - frame.Width, (ny + 1 - size) * pixel);
				frame.RotateFlip(RotateFlipType.Rotate90FlipNone);
				graphics.DrawImage(frame, 0, bm.Height - frame.Height);
				
				// outer part
				frame.RotateFlip(RotateFlipType.Rotate90FlipNone);
				// After the fourth turn the strip is upright again; redrawing its first 2*size by
				// size cells puts the top edge back over the part the left strip covered.
				graphics.DrawImage(frame, new Rectangle(0, 0, 2*size*pixel, size*pixel),
				                   0, 0, 2*size*pixel, size*pixel, GraphicsUnit.Pixel);
				
				// corners
				graphics.FillRectangle(br, (nx + 1 - size) * pixel, 0, pixel, pixel);
				graphics.FillRectangle(br, bm.Width - pixel, (ny + 1 - size) * pixel, pixel, pixel);
				graphics.FillRectangle(br, (size - 1) * pixel, bm.Height - pixel, pixel, pixel);
				graphics.FillRectangle(br, 0, (size - 1) * pixel, pixel, pixel);
	
				// inner part
				graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
				// The source fills the frame's interior, scaled with bicubic interpolation.
				graphics.DrawImage(srcImg,
								   new Rectangle(size * pixel, size * pixel, (nx - 2 * size + 1) * pixel, (ny - 2 * size + 1) * pixel),
								   0, 0, srcImg.Width, srcImg.Height, GraphicsUnit.Pixel);
				graphics.Dispose(); graphics = null;

				Utility.DisposeImage(ref frame);

				// A canvas two cells larger, with bm drawn one cell in, adds a one-cell margin in
				// the fill colour.
				frame = MyImage.NewImage(srcImg, (nx + 3) * pixel, (ny + 3) * pixel, fillInvert ? c1 : c2);
				graphics = Graphics.FromImage(frame);
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				graphics.DrawImage(bm, pixel, pixel);
				graphics.Dispose(); graphics = null;
				Utility.DisposeImage(ref bm);
				bm = frame;
			}
			
			br.Dispose(); br = null;
			
			// apply brush
			return ApplyBrush(srcImg, bm);
		}


	}

}
