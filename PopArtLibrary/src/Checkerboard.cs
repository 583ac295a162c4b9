/*
 * Draws a grid of square cells over the source image and passes the canvas to ApplyBrush together
 * with the source. Init declares the parameters: column count, random-colour mode, square-grid
 * mode and two colours. RandomValues and SetParam fill those values. Apply reads them to size the
 * cells and pick each cell's colour. GetParamName calls SetParam first, so asking for a preset's
 * name also loads that preset into info.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;
using ColorSpace;
namespace PopArtLibrary
{
	public class Checkerboard: Filter{
		public override void Init(){
			effectType = EffectType.Checkerboard;
			info.Initialize(effectType, true, true, true,
				new IntParameter(LanguageItem.Width, 8, 1, 200, LanguageItem.NthColumn, ""),
                new BoolParameter(LanguageItem.Random, false, LanguageItem.Colors),
				new BoolParameter(LanguageItem.Symmetric, false, LanguageItem.NxN),
				new ColorParameter(Color.Black, LanguageItem.Color1),
				new ColorParameter(Color.White, LanguageItem.Color2)
			);
		}
		public override void RandomValues(){
			info.RandomValues(rand);
			info.Int1 = Utility.Rand(rand, 1, 20);
			if(Utility.Rand(rand, 100) > 50){
				info.Color1 = PMS.GetDarkColor(rand);
				info.Color2 = PMS.GetLightColor(rand);
			}else{
				info.Color1 = PMS.GetLightColor(rand);
				info.Color2 = PMS.GetDarkColor(rand);
			}
		}
		public override IFilter Clone(){return Clone(new Checkerboard());}
		
		public override int GetParamCount(){
			return 20 + 20;
		}
		
		public override int GetParamMainIndex(){
			return 7;
		}
		
		/// <summary>
		/// Defines forty presets. Indices 0–19 give 1–20 columns in alternating mode with fresh
		/// colours. Indices 20–39 give 1–20 columns with random colours per cell, keeping the
		/// current colours.
		/// </summary>
		public override void SetParam(int index){
			if(index < 20){
				info.Int1 = 1 + index;
				info.Bool1 = false;
				info.Color1 = PMS.RandomColor(rand);
				info.Color2 = PMS.GetLightColor(rand);
			}else{
				info.Int1 = 1 + index - 20;
				info.Bool1 = true;
			}
		}
		
		public override string GetParamName(int language, int index){
			SetParam(index);
			return info.TextInt1Bool1(language, 1, 1);
		}
		
		
		public Checkerboard(){
			Init();
		}
		
		public override Bitmap Apply(Bitmap srcImg){
			int w = srcImg.Width;
			int h = srcImg.Height;
			
			// Cell size comes from the width alone. With w=800, h=600 and Int1=8, size=100, n1=8
			// and n2=8*600/800=6. Integer division can leave the canvas n1*size slightly narrower
			// than the source.
			int size = Math.Max(1, w / info.Int1);
			
			int n1 = info.Int1;
			int n2 = Math.Max(1, n1 * h / w);
			
			// In symmetric mode both counts take the larger value. For the 800×600 case that gives
			// an 8×8 grid and an 800×800 canvas.
			if(info.Bool2){
				n1 = n2 = Math.Max(n1, n2);
			}
			
			// The canvas starts filled with Color1, so in alternating mode only the odd cells need
			// painting.
			Bitmap img = MyImage.NewImage(srcImg, n1 * size, n2 * size, info.Color1);
			
			Graphics g = Graphics.FromImage(img);
			g.SmoothingMode = SmoothingMode.None;
			SolidBrush b=new SolidBrush(info.Color2);
			for(int x = 0; x < n1; x++){
				for(int y = 0; y < n2; y++){
					// Random mode repaints every cell with its own colour. Otherwise only cells
					// where x+y is odd get Color2, which yields the checker pattern.
					if(info.Bool1){
						b.Color = PMS.RandomColor(rand);
						g.FillRectangle(b, x * size, y * size, size, size);
					}else if((x + y) % 2 == 1){
						g.FillRectangle(b, x * size, y * size, size, size);
					}
				}
			}
			b.Dispose(); b = null;
			g.Dispose(); g = null;
			return ApplyBrush(srcImg, img);
		}
	}
}
