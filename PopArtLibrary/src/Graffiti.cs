/*
 * Gives a posterized, high-contrast graffiti look. Apply posterizes the source to Int1 levels,
 * converting to grayscale first when Bool2 is set. It blurs that result with radius Int3 and
 * pushes each posterized channel away from its blurred value by Int2. Bool1 keeps the posterized
 * hue and saturation and takes only the lightness from the sharpened colour. Init defines the
 * parameters, RandomValues and SetParam write the same info fields, and Apply reads them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
public class Graffiti : Filter
	{
		public override void Init()
		{
			effectType = EffectType.GRAFFITI;
			
			info.Initialize(effectType, false, false, true, 
			                new IntParameter(LanguageItem.LEVELS,  80, 1, 128, LanguageItem.LEVELS_HINT, ""),
			                new IntParameter(LanguageItem.AMOUNT,  60, 0, 100,   LanguageItem.AMOUNT_HINT, ""),
			                new IntParameter(LanguageItem.VALUE, 140, 5, 200,   LanguageItem.BLUR_HINT, ""),
			                null, 
			                new BoolParameter(LanguageItem.KEEP_COLORS, false, LanguageItem.KEEP_COLORS_HINT),
			                new BoolParameter(LanguageItem.GRAYSCALE, false, LanguageItem.GRAYSCALE_HINT)
			               );
		}
		
		public override void RandomValues()
		{
			// Only the levels parameter changes across preset indexes; RandomValues also draws the
			// amount, blur and both switches.
			info.Int1 = Utility.Rand(rand, 1, 128);
			info.Int2 = Utility.Rand(rand, 101);
			info.Int3 = Utility.Rand(rand, 5, 196);
			info.Bool1 = Utility.Rand(rand, 2) == 0;
			info.Bool2 = Utility.Rand(rand, 100) < 25;
		}
		
		public override RenleZa.IFilter Clone()
		{
			return base.Clone(new Graffiti());
		}
		
		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Index 0..19 (GetParamCount is 20) gives 5, 10, ... 100 levels.
			info.Int1 = 5 + 5*index;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public Graffiti() {Init();}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			Posterize postFilter = new Posterize(info.Int1);
			Bitmap posterImg;
			if (info.Bool2)
			{
				// The grayscale copy is needed only as Posterize input and is disposed right
				// after.
				Bitmap grayImg = new Grayscale().Apply(srcImg);
				posterImg = postFilter.Apply(grayImg);
				
				Utility.DisposeImage(ref grayImg);
			}
			else posterImg = postFilter.Apply(srcImg);
			
			Bitmap smoothImg = new GaussianBlur(info.Int3).Apply(posterImg);
			int width = srcImg.Width, height = srcImg.Height;
			// The clone keeps the source alpha bytes, because the loop writes only bytes 0..2 of
			// each pixel.
			Bitmap dstImg = (Bitmap)srcImg.Clone();
			
			BitmapData dstData = Utility.LockBits(dstImg, width, height);
			BitmapData smthData = smoothImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData posData = posterImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			
			int nOffset = posData.Stride - width * 4;
			
			int a = info.Int2;
			
			unsafe
			{
				byte* smthPtr = (byte*)smthData.Scan0.ToPointer();
				byte* posPtr = (byte*)posData.Scan0.ToPointer();
				byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
				
				for (int y = 0; y < height; ++y)
				{
					for(int x = 0; x < width; ++x)
					{
						// Result = pos + a/10*(pos - smooth), clamped. For a=60, pos 120 and
						// smooth 100 it is (70*120 - 60*100)/10 = 240.
						Byte red = Utility.ClampToByte(  ((a + 10)*posPtr[2] - a*smthPtr[2]) / 10);
						Byte grn = Utility.ClampToByte(  ((a + 10)*posPtr[1] - a*smthPtr[1]) / 10);
						Byte blu = Utility.ClampToByte(  ((a + 10)*posPtr[0] - a*smthPtr[0]) / 10);
						
						if (info.Bool1)
						{
							// Hue and saturation come from the posterized pixel and lightness from
							// the sharpened one, so contrast rises without shifting colours.
							HSL hsl = ColorSpace.ColorSpaceConverter.RGB2HSL(posPtr[2], posPtr[1], posPtr[0]);
							hsl.L = ColorSpace.ColorSpaceConverter.RGB2HSL(red, grn, blu).L;
							RGB rgb = ColorSpace.ColorSpaceConverter.HSL2RGB(hsl);
							dstPtr[2] = rgb.Red;
							dstPtr[1] = rgb.Green;
							dstPtr[0] = rgb.Blue;
						}
						else
						{
							dstPtr[2] = red;
							dstPtr[1] = grn;
							dstPtr[0] = blu;
						}
						posPtr += 4;
						smthPtr += 4;
						dstPtr += 4;
					}
					posPtr += nOffset;
					smthPtr += nOffset;
					dstPtr += nOffset;
				}
			}
			
			// Each bitmap is unlocked before it is disposed.
			smoothImg.UnlockBits(smthData);
			Utility.UnlockBits(dstImg, dstData);
			posterImg.UnlockBits(posData);
			
			Utility.DisposeImage(ref smoothImg);
			Utility.DisposeImage(ref posterImg);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
