/*
 * Draws a pencil-sketch look on paper coloured Color1. Apply builds two layers from the source: a
 * threshold image at 3/4 of Int1, and a Sobel edge image passed through ReplaceColor with Int1.
 * Both are drawn onto the paper with white as a colour key, so only non-white marks land on it.
 * The source alpha is then copied onto the result.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
public class Sketch : Filter
	{
		public override void Init()
		{
			effectType = EffectType.SKETCH;
			
			info.Initialize(effectType, false, false, true, 
			                new IntParameter[]{new IntParameter(LanguageItem.THRESHOLD, LanguageItem.THRESHOLD_HINT, false)},
			                new ColorParameter[]{new ColorParameter(Color.White, LanguageItem.PAPER_COLOR)} // 'white'
			        );
		}
		
		public override IFilter Clone(){ return base.Clone(new Sketch()); }
		public override int GetParamCount() { return 20; }
		public override void SetParam(int index)
		{
			// Index 0..19 gives thresholds 50..145.
			info.Int1 = 50 + 5*index;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public Sketch() {Init();}

		public override Bitmap Apply(Bitmap srcImg)
		{
			var width  = srcImg.Width ; var height = srcImg.Height;
			Bitmap resultImg = MyImage.NewImage(srcImg, width, height, info.Color1);
			Graphics gr = Graphics.FromImage(resultImg);
			Filter th = new Threshold(true);
			// The threshold layer uses a lower cutoff than the edge layer, for example 75 when
			// Int1 is 100.
			th.info.Int1 = 3*info.Int1/4;
			
			Bitmap imgA = th.Apply(srcImg);
			Bitmap imgB = new Sobel().Apply(srcImg);
			Bitmap imgB2= new ReplaceColor(Color.White, Color.White, info.Int1, false).Apply(imgB);
			
			ImageAttributes imageAttr = new ImageAttributes();
			// White pixels in both layers are skipped, letting the paper colour show through.
			imageAttr.SetColorKey(Color.White, Color.White);
			gr.DrawImage(imgA,new Rectangle(0, 0, resultImg.Width,resultImg.Height), 0, 0, imgB.Width-1, imgB.Height, GraphicsUnit.Pixel, imageAttr);
			// The edge layer is drawn from a 2 px inset, so its border rows and columns are never
			// copied.
			gr.DrawImage(imgB2, new Rectangle(2, 2, imgB2.Width-2, imgB2.Height-2),   2, 2, imgB2.Width-2, imgB2.Height-2, GraphicsUnit.Pixel, imageAttr);
			
			Utility.DisposeImage(ref imgA);
			Utility.DisposeImage(ref imgB);
			Utility.DisposeImage(ref imgB2);
			
			imageAttr.Dispose();
			imageAttr = null;
			
			gr.Dispose();
			
			// The paper image is opaque, so alpha is taken back from the source.
			MyImage.CopyAlpha(srcImg, resultImg);
			return ApplyBrush(srcImg, resultImg);
		}
	}
}
