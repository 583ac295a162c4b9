/*
 * Tiles the canvas with retro motifs chosen by List1 (0–6) and passes the result to ApplyBrush.
 * Int1 sets the number of tiles per row. The five brushes come from Color1–Color5, with Color1
 * also filling the background. Apply computes a float tile size from the width and branches once
 * per pattern family. The three DrawCircle overloads draw the stacked shapes that several patterns
 * share.
 */
using System;
using RenleZa;
using ColorSpace;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary{
	public class Fifties: Filter{
		public override void Init(){
			effectType = EffectType.Fifties; info.Initialize(effectType, false, true, true,
				new IntParameter[]{new IntParameter(LanguageItem.Size, 6, 1, 100, LanguageItem.NthColumn, "")},
				new BoolParameter[]{new BoolParameter(LanguageItem.Circles, false, LanguageItem.Squares)},
				new ColorParameter[]{new ColorParameter(Color.White, LanguageItem.Color1),
					new ColorParameter(Color.FromArgb(246, 145, 27), LanguageItem.Color2),
					new ColorParameter(Color.FromArgb(253, 192, 13), LanguageItem.Color3),
					new ColorParameter(Color.FromArgb(200, 218, 41), LanguageItem.Color4),
					new ColorParameter(Color.FromArgb(162, 59, 26), LanguageItem.Color5),
				},
				new ListParameter[]{new ListParameter(LanguageItem.CirclePattern, 0, 0, 6, LanguageItem.Pattern, "")});
		}
		public override void RandomValues(){
			info.RandomValues(rand);
			info.Int1 = Utility.Rand(rand, 1, 10);
			info.Bool1 = Utility.Rand(rand, 100) > 90;
			Color[] colors = MyPaletteList.RandomPalette(rand, 5);
			for(int i = 0; i < 5; i++){
				info.colorPar[i].Value = colors[i];
			}
		}
		public override IFilter Clone(){return Clone(new Fifties());}
		public override int GetParamCount(){
			return 7 * 6;
		}
		public override int GetParamMainIndex(){
			return 3;
		}
		/// <summary>
		/// Forty-two presets: index / 6 selects the pattern and index % 6 gives 1–6 columns. For
		/// example, index 13 gives pattern 2 with 2 columns. The colours are left as
		/// info.RandomValues sets them.
		/// </summary>
		public override void SetParam(int index){
			info.RandomValues(rand);
			info.Int1 = 1 + (index % 6);
			info.Bool1 = false;
			info.List1 = (index / 6);
		}
		/// <summary>
		/// Unlike SetParam, this leaves info unchanged and labels the preset only by its pattern
		/// number.
		/// </summary>
		public override string GetParamName(int language, int index){
			return ((FilterParameter)info.listPar[0]).GetName(language) + " = " + (index / 6);
		}
		public Fifties(){
			Init();
		}
		public override Bitmap Apply(Bitmap srcImg){
			int w = srcImg.Width;
			int h = srcImg.Height;
			
			int n1 = info.Int1;
			int n2 = n1;
			
			// Tile size is the width divided by the columns. With w=600 and Int1=6, size=100.
			float size = Math.Max(1, 1f * w / n1);
			
			
			Bitmap img;
			// Bool1 makes a square w×w canvas with as many rows as columns. Otherwise the rows are
			// h/size plus one, so partial tiles cover the bottom edge. For h=400 that gives 5
			// rows.
			if(info.Bool1){
				img = MyImage.NewImage(srcImg, w, w, info.Color1);
			}else{
				n2 = (int)Math.Max(1, h / size) + 1;
				img = MyImage.NewImage(srcImg, info.Color1);
			}
			
			Graphics g = Graphics.FromImage(img);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			
			
			SolidBrush col1=new SolidBrush(info.Color1);
			SolidBrush col2=new SolidBrush(info.Color2);
			SolidBrush col3=new SolidBrush(info.Color3);
			SolidBrush col4=new SolidBrush(info.Color4);
			SolidBrush col5=new SolidBrush(info.Color5);
			
			int t = info.List1;
			
			// size1 is half a tile and size2 an eighth. The third DrawCircle overload measures its
			// offsets in eighths.
			float size1 = size / 2;
			float size2 = size / 8;
			
			// Each tile holds two half-height strips. The top strip stacks five shapes shifted
			// right by one eighth each, drawn right to left so the left ones overlap. The bottom
			// strip reverses the order and the colours.
			if(t == 2 || t == 3){
				for(int y = 0; y < n2; y++){
					for(int x = 0; x < n1; x++){
						float x2 = x * size;
						float y2 = y * size;
						
						DrawCircle(g,col2, x2, y2, size1, size2, 4,1);
						DrawCircle(g,col3, x2, y2, size1, size2, 3,1);
						DrawCircle(g,col4, x2, y2, size1, size2, 2,1);
						DrawCircle(g,col5, x2, y2, size1, size2, 1,1);
						DrawCircle(g,col1, x2, y2, size1, size2, 0,1);
						
						y2 = y * size + size1;
						DrawCircle(g,col5, x2, y2, size1, size2, 0,2);
						DrawCircle(g,col4, x2, y2, size1, size2, 1,2);
						DrawCircle(g,col3, x2, y2, size1, size2, 2,2);
						DrawCircle(g,col2, x2, y2, size1, size2, 3,2);
						DrawCircle(g,col1, x2, y2, size1, size2, 4,2);
						// Pattern 2 adds two four-ring targets 8/9 of a half tile wide. The
						// offsets 7/40, 6/20 and 8/20 centre the rings of relative size 13/20,
						// 8/20 and 4/20. One target sits in the top-left quarter and one in the
						// bottom-right quarter, with the colours reversed.
						if(t == 2){
							float size3 = size1 * 8 / 9;
							x2 = x * size + (size1 - size3) / 2;
							y2 = y * size + (size1 - size3) / 2;
							
							g.FillEllipse(col2, x2, y2, size3, size3);
							g.FillEllipse(col3, x2 + size3 * 7 / 40, y2 + size3 * 7 / 40, size3 * 13 / 20, size3 * 13 / 20);
							g.FillEllipse(col4, x2 + size3 * 6 / 20, y2 + size3 * 6 / 20, size3 * 8 / 20, size3 * 8 / 20);
							g.FillEllipse(col5, x2 + size3 * 8 / 20, y2 + size3 * 8 / 20, size3 * 4 / 20, size3 * 4 / 20);
							
							x2 += size1;
							y2 += size1;
							
							g.FillEllipse(col5, x2, y2, size3, size3);
							g.FillEllipse(col4, x2 + size3 * 7 / 40, y2 + size3 * 7 / 40, size3 * 13 / 20, size3 * 13 / 20);
							g.FillEllipse(col3, x2 + size3 * 6 / 20, y2 + size3 * 6 / 20, size3 * 8 / 20, size3 * 8 / 20);
							g.FillEllipse(col2, x2 + size3 * 8 / 20, y2 + size3 * 8 / 20, size3 * 4 / 20, size3 * 4 / 20);
						}
						
					}
				}
			}else if(t == 4){
				SolidBrush[] palette = new SolidBrush[5];
				palette[0] = col1; palette[1] = col2; palette[2] = col3; palette[3] = col4; palette[4] = col5;
				for(int y = 0; y < n2; y++){
					float y2 = y * size;
					int index = 0;
					int start = -1;
					float x2;
					// The top strip runs from the right edge leftward in eighth-tile steps,
					// cycling the palette, until x passes -size1. The bottom strip then continues
					// rightward from where that loop stopped.
					for(x2 = w; x2 >= -size1; ){
						
						if(x2 >= -1 && x2 <= 1 && start == -1){
							start = index % 5;
						}
						DrawCircle(g,palette[(index) % 5], x2, y2, size1, size2, 0,1);
						x2 -= size2;
						index++;
					}
					y2 = y * size + size1;
					// If the last top shape used palette entry c, index becomes 4-c, so the first
					// bottom shape is also palette[c]. The index then counts down: for c=2 the
					// colours run 2, 1, 0, 4. This mirrors the top strip.
					index = (index - 1) % 5;
					index = 4 - index;
					for(; x2 <= w; ){
						DrawCircle(g,palette[4 - index % 5], x2, y2, size1, size2, 0,2);
						x2 += size2;
						index++;
					}
				}
			}else if(t == 5 || t == 6){
				// Rows and columns start at -1 because each big two-ring circle is centred on a
				// tile's bottom-right corner, so the -1 row and column fill the top and left
				// edges.
				for(int y = -1; y < n2; y++){
					for(int x = -1; x < n1; x++){
						float size23 = size * 96 / 100;
						float x2 = x * size + size1 + (size - size23) / 2;
						float y2 = y * size + size1 + (size - size23) / 2;
						
						g.FillEllipse(col2, x2, y2, size23, size23);
						
						
						size23 = size * 45 / 60;
						x2 = x * size + size1 + (size - size23) / 2;
						y2 = y * size + size1 + (size - size23) / 2;
						g.FillEllipse(col3, x2, y2, size23, size23);
						
						// Each tile then gets two nested groups sized in 122ths of a tile. In the
						// top-left group the circle centres move from 42 to 29 toward the corner.
						// In the lower-right group they move from 94 to 101. Patterns 5 and 6
						// differ only in the second group's colours.
						if(y >= 0 && x >= 0){
							size23 = size * 84 / 122;
							x2 = x * size;
							y2 = y * size;
							g.FillEllipse(col5, x2, y2, size23, size23);
							
							size23 = size * 58 / 122;
							x2 = x * size + size * 8 / 122;
							y2 = y * size + size * 8 / 122;
							g.FillEllipse(col2, x2, y2, size23, size23);
							
							size23 = size * 36 / 122;
							x2 = x * size + size * 14 / 122;
							y2 = y * size + size * 14 / 122;
							g.FillEllipse(col3, x2, y2, size23, size23);
							
							size23 = size * 22 / 122;
							x2 = x * size + size * 18 / 122;
							y2 = y * size + size * 18 / 122;
							g.FillEllipse(col1, x2, y2, size23, size23);
							
							size23 = size * 56 / 122;
							x2 = x * size + size * 66 / 122;
							y2 = y * size + size * 66 / 122;
							g.FillEllipse(t == 5 ? col5 : col4, x2, y2, size23, size23);
							
							size23 = size * 36 / 122;
							x2 = x * size + size * 80 / 122;
							y2 = y * size + size * 80 / 122;
							g.FillEllipse(t == 5 ? col2 : col1, x2, y2, size23, size23);
							
							size23 = size * 22 / 122;
							x2 = x * size + size * 90 / 122;
							y2 = y * size + size * 90 / 122;
							g.FillEllipse(t == 5 ? col1 : col5, x2, y2, size23, size23);
						}
					}
				}
			}else{
				// Patterns 0, 1 and any other List1 value draw one arch per tile plus one offset
				// half a tile left and down, giving a brick layout. The extra row and column cover
				// the edges. Rows are drawn top-down, so each row covers the bars of the row
				// above.
				for(int y = -1; y < n2; y++){
					for(int x = 0; x < n1 + 1; x++){
						if(y >= 0 && x < n1) DrawCircle(g,col1, col2, col3, col4, x * size, y * size,  size);
						// Pattern 0 swaps the second and fourth brushes in the offset arches, so
						// the two staggered sets differ in colour.
						if(t == 0)
							DrawCircle(g,col1, col4, col3, col2, x * size - size1, y * size  + size1,  size);
						else	
							DrawCircle(g,col1, col2, col3, col4, x * size - size1, y * size  + size1,  size);
					}
				}
			}
			col1.Dispose(); col2.Dispose(); col3.Dispose(); col4.Dispose(); col5.Dispose();
			g.Dispose();
			g = null;
			return ApplyBrush(srcImg, img);
		}
		/// <summary>
		/// Nine arches are stacked, each inset by a larger percentage of s and alternating with
		/// brush1. This leaves concentric bands of brushes 2, 3, 3 and 4 separated by
		/// background-coloured bands.
		/// </summary>
		void DrawCircle(Graphics g, SolidBrush brush1, SolidBrush brush2, SolidBrush brush3, SolidBrush brush4, float x, float y, float s){
			DrawCircle(g,brush1, x, y, s, 0);
			DrawCircle(g,brush2, x, y, s, 8);
			DrawCircle(g,brush1, x, y, s, 30);
			DrawCircle(g,brush3, x, y, s, 35);
			DrawCircle(g,brush1, x, y, s, 45);
			DrawCircle(g,brush3, x, y, s, 50);
			DrawCircle(g,brush1, x, y, s, 66);
			DrawCircle(g,brush4, x, y, s, 70);
			DrawCircle(g,brush1, x, y, s, 78);
		}
		
		/// <summary>
		/// Draws a circle inset by percentage of size, plus a bar of the same width from its middle
		/// downward, which forms an arch. With size=100 and percentage=30, a=30, the circle sits at
		/// +15 with diameter 70, and the bar starts 50 below y and is 100 tall.
		/// </summary>
		void DrawCircle(Graphics g, SolidBrush solidBrush, float x, float y, float size, float percentage){
			float a = size * percentage / 100;
			float b = a / 2;
			g.FillEllipse(solidBrush, x + b, y + b, size - a, size - a);
			g.FillRectangle(solidBrush, x + b, y + b + (size - a) / 2, size - a, size);
		}
		/// <summary>
		/// Draws an ellipse s2 wide starting d1 eighths right of x, then an s8-wide bar d1+d2
		/// eighths right of x. Both are one pixel taller than s2 so that neighbouring strips meet
		/// without seams.
		/// </summary>
		void DrawCircle(Graphics g, SolidBrush solidBrush, float x, float y, float s2, float s8, int d1, int d2){
			g.FillEllipse(solidBrush, x + d1 * s8, y - 0.5f, s2, s2 + 1);
			g.FillRectangle(solidBrush, x + d1 * s8 + d2 * s8, y - 0.5f, s8, s2 + 1);
		}
	}
}
