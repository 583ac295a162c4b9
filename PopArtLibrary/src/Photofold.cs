/*
 * Folds the image with Fold, optionally adds a soft drop shadow below the fold line, then tilts
 * the result through a fixed four-point corner pin before ApplyBrush. Int1 and Int2 go to Fold.
 * Bool1 and Color1 go to CornerPin. Each intermediate bitmap is disposed once the next one exists.
 * Because the shadow rectangle starts at Int2 percent of the height, Int2 drives both the fold and
 * the shadow.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;
using ColorSpace;
namespace PopArtLibrary
{
	public class Photofold: Filter{
		public override void Init(){
			effectType = EffectType.Photofold; info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.Position, 4, 0, 100, LanguageItem.NthColumn, ""),
				new IntParameter(LanguageItem.Size, 10, 0, 100, LanguageItem.NthLoops, "%"),
				new BoolParameter(LanguageItem.Reflection, false, LanguageItem.Mirror),
				new BoolParameter(LanguageItem.Background, true, LanguageItem.Shadow),
				new ColorParameter(LanguageItem.Color, PMS.RandomColor(rand), LanguageItem.DialogCaption),
				null);
		}
		/// <summary>
		/// Only Int1, Int2, Bool2 and Color1 are randomised. Bool1 keeps its current value.
		/// </summary>
		public override void RandomValues(){
			info.Int1 = Utility.Rand(rand, 1, 25);
			info.Int2 = Utility.Rand(rand, 1, 25);
			info.Bool2 = Utility.Rand(rand, 4) != 0;
			info.Color1 = PMS.RandomColor(rand);
		}
		public override IFilter Clone(){return Clone(new Photofold());}
		public override int GetParamCount(){
			return 12 * 2;
		}
		/// <summary>
		/// Twenty-four presets, with Int1 from 4 to 27 at a fixed size of 10 and a new random
		/// colour each time.
		/// </summary>
		public override void SetParam(int index){
			info.Int1 = 4 + index;
			info.Int2 = 10;
			info.Color1 = PMS.RandomColor(rand);
		}
		public override string GetParamName(int language, int index){
			SetParam(index);
			return info.TextInt12(language);
		}
		private SolidBrush brush = new SolidBrush(Color.FromArgb(64, 0, 0, 0));
		public Photofold(){
			Init();
		}
		public override Bitmap Apply(Bitmap srcImg){
			// A zero position or size returns a plain copy of the source, and ApplyBrush is not
			// called.
			if(info.Int1 == 0 || info.Int2 == 0){
				return (Bitmap)srcImg.Clone();
			}
			
			Bitmap img1 = new Fold(info.Int1, info.Int2, true).Apply(srcImg);
			Bitmap img2;
			if(info.Bool2){
				int border = 10;
				int w = img1.Width + 2 * border;
				int hh = img1.Height + 2 * border;
				
				img2 = MyImage.NewImage(img1, w, hh);
				Graphics g = Graphics.FromImage(img2);
				// The shadow starts Int2 percent down the enlarged canvas. For hh=120 and Int2=10,
				// y=10+12=22 and the height is 108-20+2=90, ending 8 px above the bottom before
				// blurring.
				g.FillRectangle(brush, border + 2, border + hh * info.Int2 / 100, w - 2 * border - 4, hh * (100 - info.Int2) / 100 - 2 * border + 2);
				g.Dispose();
				new GaussianBlur(25).Apply(ref img2);
				w = img1.Width;
				hh = img1.Height;
				g = Graphics.FromImage(img2);
				g.DrawImage(img1, new Rectangle(border, border, w, hh), 0,0, w, hh, GraphicsUnit.Pixel);
				g.Dispose();
				Utility.DisposeImage(ref img1);
			}else{
				img2 = img1;
			}
			
			// These are the same fixed corner points Photobend uses, so both filters tilt their
			// output the same way.
			CornerPin f = new CornerPin();
			f.SetPointF(0, 3500, 1000);
			f.SetPointF(1, 9000, 2500);
			f.SetPointF(2, 500, 7500);
			f.SetPointF(3, 9500, 9500);
			f.info.Bool1 = info.Bool1;
			f.info.Color1 = info.Color1;
			Bitmap img3 = f.Apply(img2);
			Utility.DisposeImage(ref img2);
			return ApplyBrush(srcImg, img3);
		}
	}
}
