/*
 * Bends the image, optionally adds a soft drop shadow, then tilts the result through a fixed
 * four-point corner pin before ApplyBrush. BendImage does the bend, GaussianBlur softens the
 * shadow and CornerPin does the tilt. The Bool1 and Color1 settings go to both helper filters.
 * Each intermediate bitmap is disposed once the next one exists.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;
using ColorSpace;
namespace PopArtLibrary
{
	public class Photobend: Filter{
		public override void Init(){
			effectType = EffectType.Photobend; info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.Armount, 12, -20, 20, LanguageItem.Strength, ""),
				new BoolParameter(LanguageItem.Reflection, false, LanguageItem.Mirror),
				new BoolParameter(LanguageItem.Background, true, LanguageItem.Shadow),
				new ColorParameter(LanguageItem.Color, PMS.RandomColor(rand), LanguageItem.DialogCaption),
				null);
		}
		public override IFilter Clone(){return Clone(new Photobend());}
		
		private SolidBrush brush = new SolidBrush(Color.FromArgb(64, 0, 0, 0));
		
		public Photobend(){
			Init();
		}
		public override int GetParamCount(){
			return 20;
		}
		/// <summary>
		/// Twenty presets: indices 0–9 give Int1 = 2…20 and indices 10–19 give -2…-20, for example
		/// index 10 → -2.
		/// </summary>
		public override void SetParam(int index){
			info.Color1 = PMS.RandomColor(rand);
			if(index < 10){
				info.Int1 = 2 + 2 * index;
			}else{
				info.Int1 = 18 - 2 * index;
			}
		}
		public override string GetParamName(int language, int index){
			SetParam(index);
			return info.TextInt1(language, 1);
		}
		public override Bitmap Apply(Bitmap srcImg){
			Bitmap img1, img2;
			if(info.Int1 != 0) {
                // The sign selects the direction and the bend parameter is 21 minus the magnitude.
                // Int1=12 gives 9 to the right and Int1=-5 gives 16 to the left. Zero skips the
                // bend and uses a copy.
                img1 = new BendImage(info.Int1 < 0 ? 21 + info.Int1 : 21 - info.Int1, info.Int1 < 0 ? DirectionType.Left : DirectionType.Right) {
					info = {
						Bool1 = info.Bool1 || info.Bool2,
						Color1 = info.Color1
					}
				}.Apply(srcImg);	
			}else{
                img1 = (Bitmap)srcImg.Clone();
			}
			// The shadow canvas is 10 px larger on each side. A 64-alpha black rectangle covers
			// roughly its lower half and is blurred before the image is drawn over it. For a
			// 200×100 image the canvas is 220×120 and the rectangle is (14,60,192,51).
			if(info.Bool2){
				int border = 10;
				int w = img1.Width + 2 * border;
				int hh = img1.Height + 2 * border;
				
				img2 = MyImage.NewImage(img1, w, hh);
				Graphics g = Graphics.FromImage(img2);
				g.FillRectangle(brush, border + 4, hh / 2, w - 2 * border - 8, hh / 2 - border + 1);
				g.Dispose();
				new GaussianBlur(20).Apply(ref img2);
				w = img1.Width;
				hh = img1.Height;
				g = Graphics.FromImage(img2);
				g.DrawImage(img1, new Rectangle(border, border, w, hh), 0,0, w, hh, GraphicsUnit.Pixel);
				g.Dispose();
				Utility.DisposeImage(ref img1);
			}else{
				img2 = img1;
			}
			// The same corner points are used on every call, so the tilt does not vary between
			// images.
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
