/*
 * Packs squares of two or more grid cells, or single cells, each holding a coloured circle or
 * square with six nested rings, over a flat background or a copy of the source. Apply picks the
 * mode and calls the worker overload one or more times. Each call makes its own occupancy grid and
 * draws on the same bitmap, so later passes paint over earlier ones. DrawShape paints one shape
 * using the five-colour palette Color2–Color6 and Color1 for occasional rings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;
using ColorSpace;
namespace PopArtLibrary
{
	public class ColoredCircles: Filter{
		public override void Init(){
			effectType = EffectType.ColoredCircles; info.Initialize(effectType, true, true, true,
				new IntParameter(LanguageItem.Diameter, 100, 10, 1000, LanguageItem.NthLoops, "px"),
				null,
				null,
				null,
				new BoolParameter(LanguageItem.Reflection, false, LanguageItem.Mirror),
				new BoolParameter(LanguageItem.Smooth, false, LanguageItem.Rectangle),
				new BoolParameter(LanguageItem.Header, false, LanguageItem.Layers),
				null,
				new ColorParameter(LanguageItem.Color, Color.White, LanguageItem.DialogCaption),
				new ColorParameter(Color.FromArgb(0, 114, 153), LanguageItem.Color1),
				new ColorParameter(Color.FromArgb(186, 216, 10), LanguageItem.Color2),
				new ColorParameter(Color.FromArgb(255, 128, 0), LanguageItem.Color3),
				new ColorParameter(Color.FromArgb(153, 0, 0), LanguageItem.Color4),
				new ColorParameter(Color.FromArgb(255, 255, 128), LanguageItem.Color5),
				null
			);
		}
		public override void RandomValues(){
			info.RandomValues(rand);
			info.Int1 = Utility.Rand(rand, 50, 151);
			info.Bool1 = Utility.Rand(rand, 100) > 90;
			info.Bool2 = Utility.Rand(rand, 100) > 75;
			info.Bool3 = Utility.Rand(rand, 100) > 50;
			RandomColors();
		}
		public override IFilter Clone(){return Clone(new ColoredCircles());}
		public override int GetParamCount(){
			return 10 + 10 + 10;
		}
		public override int GetParamMainIndex(){
			return 5;
		}
		/// <summary>
		/// Thirty presets in blocks of ten, each block stepping Int1 from 50 to 95 by 5. Block 0
		/// draws plain circles, block 1 layered circles and block 2 squares. Every preset also
		/// redraws all colours.
		/// </summary>
		public override void SetParam(int index){
			if(index < 10){
				info.Int1 = 50 + (index) * 5;
				info.Bool2 = false;
				info.Bool3 = false;
			}else if(index < 20){
                info.Int1 = 50 + (index - 10)  * 5;
				info.Bool2 = false;
				info.Bool3 = true;
			}else{
                info.Int1 = 50 + (index - 20) * 5;
				info.Bool2 = true;
				info.Bool3 = false;
			}
			
			info.Bool1 = false;
			RandomColors();
		}
		
		public override string GetParamName(int language, int index){
			SetParam(index);
			return info.TextInt1Bool2(language, 1, 2, 3);
		}
		
		public ColoredCircles(){
			Init();
		}
		
		/// <summary>
		/// Color1 is the background and Color2 opens the palette. One of them is dark and the other
		/// light, in random order, so the first palette colour contrasts with the background.
		/// </summary>
		public override void RandomColors(){
			if(Utility.Rand(rand, 100) > 50){
				info.Color1 = PMS.GetDarkColor(rand);
				info.Color2 = PMS.GetLightColor(rand);
			}else{
				info.Color1 = PMS.GetLightColor(rand);
				info.Color2 = PMS.GetDarkColor(rand);
			}
			info.Color3 = PMS.RandomColor(rand);
			info.Color4 = PMS.GetDarkColor(rand);
			info.Color5 = PMS.GetLightColor(rand);
			info.Color6 = PMS.RandomColor(rand);
		}
		
		public override Bitmap Apply(Bitmap srcImg){
			Bitmap img;
			// Layered mode draws three passes of growing size while the bitmap is upside down,
			// which anchors their grids at the bottom-right corner. It then draws two sparse
			// top-left-anchored passes over them. With Int1=30, the sizes are 20, 20 and 30, then
			// 20 and 30.
			if(info.Bool3){
				img = MyImage.NewImage(srcImg, info.Color1);
				img.RotateFlip(RotateFlipType.Rotate180FlipNone);
				Apply(img, Math.Max(20, info.Int1 / 2));
				Apply(img, Math.Max(20, info.Int1 * 2 / 3));
				Apply(img, info.Int1);
				img.RotateFlip(RotateFlipType.Rotate180FlipNone);
				Apply(img, Math.Max(20, info.Int1 * 2 / 3), true);
				Apply(img, info.Int1, true);
			}else if(info.Bool1){
				img = (Bitmap)srcImg.Clone();
				Apply(img, info.Int1);
			}else{
				img = MyImage.NewImage(srcImg, info.Color1);
				Apply(img, info.Int1);
			}
			return ApplyBrush(srcImg, img);
		}
		
		public void Apply(Bitmap dstImg, int Int1){Apply(dstImg, Int1, false);}
		/// <summary>
		/// Scans the grid column by column. At each free cell it tries to place a square block of
		/// cells, shrinking it until it fits, then draws one shape and marks the block as taken.
		/// </summary>
		public void Apply(Bitmap dstImg, int Int1, bool skip){
			int w = dstImg.Width;
			int h = dstImg.Height;
			
			
			// The cell is a sixth of Int1 and the gap a third of a cell. For Int1=100 on an
			// 800×600 image, size=16, gap≈5.33, cols=50 and rows=50*600/800=37.
			int size = Math.Max(1, Int1 / 6);
			float gap = size / 3f;
			
			int cols = Math.Max(1, w / size);
			int rows = Math.Max(1, cols * h / w);
			
			Graphics g = Graphics.FromImage(dstImg);
			float halfGap = gap / 2f;
			Color[] colors = new Color[5];
			colors[0] = info.Color2;
			colors[1] = info.Color3;
			colors[2] = info.Color4;
			colors[3] = info.Color5;
			colors[4] = info.Color6;
			
			
			bool[,] area = new bool[cols, rows];
			
			for(int x1 = 0; x1 < cols; x1++){
				for(int y1 = 0; y1 < rows; y1++){
					if(!area[x1, y1]){
						// In sparse passes each free cell is skipped whenever the random draw
						// exceeds 25, which leaves holes that show the earlier passes.
						if(skip && Utility.Rand(rand, 100) > 25){
							continue;
						}
						// The block side is clamped so that the block stays inside the grid. For
						// example, at x1=48 with cols=50 a side of 4 becomes 2.
						int max = Utility.Rand(rand, 3, 4);
						if(x1 + max > cols){
							max = cols - x1;
						}
						if(y1 + max > rows){
							max = rows - y1;
						}
						bool occupied = true;
						// Blocks placed in earlier columns can reach into this column's lower
						// cells. The side is therefore reduced one step at a time until the
						// max×max block holds no taken cell.
						while(max > 1 && occupied != false){
							occupied = false;
							for(int x2 = x1; x2 < x1 + max; x2++){
								for(int y2 = y1; y2 < y1 + max; y2++){
									if(area[x2, y2]){
										occupied = true;
										break;
									}
								}
							}
							if(occupied){
								max--;
							}
						}
						// A one-cell block is only the current cell, which the outer check already
						// found free.
						if(max == 1) occupied = false;
						if(!occupied){
							// The shape is inset by a sixth of a cell on each side, which leaves a
							// gap of a third of a cell between neighbours.
							DrawShape(g, colors, x1 * size + halfGap, y1 * size + halfGap, max * size - gap);
							
							for(int x2 = x1; x2 < x1 + max; x2++){
								for(int y2 = y1; y2 < y1 + max; y2++){
									if(x2 < 0 || x2 >= cols || y2 < 0 || y2 >= rows) {
										continue;
									}
									area[x2, y2] = true;
								}
							}
						}
					}
				}
			}
			g.Dispose(); g = null;
		}
		
		/// <summary>
		/// Paints one shape at (x,y) with width dia. The outer shape takes a random palette colour.
		/// Six smaller concentric shapes follow, each drawn in Color1, the next palette colour in
		/// cycle, or one colour fixed per shape. Bool2 switches every fill from ellipse to
		/// rectangle.
		/// </summary>
		public void DrawShape(Graphics g, Color[] colors, float x, float y, float dia){
			try {
				if(colors == null){
					colors = new Color[]{info.Color2, info.Color3, info.Color4, info.Color5, info.Color6};
				}
				SolidBrush br1 = new SolidBrush(info.Color2);
				SolidBrush br2 = new SolidBrush(info.Color1);
				g.SmoothingMode = info.Bool2 ? SmoothingMode.None : SmoothingMode.AntiAlias;
				int col = Utility.Rand(rand, colors.Length);
				br1.Color = colors[col];
				
				float radius = dia / 2f;
				RectangleF rect = new RectangleF(x, y, dia, dia);
				if(info.Bool2){
					Utility.FillClearRectangle(g, br1, rect);
				}else{
					g.FillEllipse(br1, rect);
				}
				
				float xx = rect.X + radius;
				float yy = rect.Y + radius;
				int n = 6;
				Color tmpColor = colors[Utility.Rand(rand, colors.Length)];
				// The ring diameter is dia*(1-(i+1)/7). For dia=42 the rings measure 36, 30, 24,
				// 18, 12 and 6, each centred on the outer shape.
				for(int i = 0; i < n; i++){
					float k = (i + 1f) / (n + 1);
					
					rect = Utility.RectangleFromCenter(xx, yy, dia - dia * k);
					// When the draw exceeds 80 the ring uses Color1, the background colour, and so
					// looks like a cut-out gap.
					if(Utility.Rand(rand, 100) > 80){
						if(info.Bool2){
							g.FillRectangle(br2, rect);
						}else{
							g.FillEllipse(br2, rect);
						}
					}else{
						if(Utility.Rand(rand, 100) > 50){
							col++;
							if(col == colors.Length) col = 0;
							br1.Color = colors[col];
						}else{
							br1.Color = tmpColor;
						}
						if(info.Bool2){
							Utility.FillClearRectangle(g, br1, rect);
						}else{
							g.FillEllipse(br1, rect);
						}
					}
				}
				br1.Dispose();
				br1 = null;
				br2.Dispose();
				br2 = null;
			}catch{}
		}
	}
}
