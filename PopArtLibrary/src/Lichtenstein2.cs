/*
 * Builds a pop-art image from a mask of pure red pixels. Apply copies the source and paints each
 * exact (255,0,0) pixel in RedColor and every other pixel lime. The private GetDots overload then
 * either keeps that mask (SOLID style) or replaces it with a dot or stripe pattern that shows
 * through wherever RedColor was. The pattern comes from the public GetDots or GetStripes, and
 * RedSize sets how dense it is.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
	public class Lichtenstein2 : Filter
	{
		public override void Init()
		{
			effectType = EffectType.POP_ART_2;
			
			// Defaults: solid fill, size 10, pure red.
			RedStyle = LichStyle.SOLID;
			RedSize = 10;
			RedColor = Color.FromArgb(255, 0, 0);
			Red = 130;
		}
		
		public override RenleZa.IFilter Clone()
		{
			// Copies all four settings, so a clone renders the same way.
			return new Lichtenstein2 { RedStyle = redStyle, RedColor = redColor, RedSize = redSize, Red = red };
		}

		public Lichtenstein2() {Init();}
		#region PROPERTIES
		public int RedSize {get{return redSize;} set{redSize=value;}}
		public LichStyle RedStyle {get{return redStyle;} set{redStyle=value;}}
		public Color RedColor {get{return redColor;} set{redColor=value;}}
		public int Red {get{return red;} set{red=value;}}
		#endregion
		#region PRIVATE FIELDS
		private Color redColor;
		private int redSize;
		private LichStyle redStyle;
		private int red;
		#endregion

		public Bitmap GetStripes(Bitmap srcImg, LichStyle lichStyle, Color color, int size)
		{
			Shape patternFilter = new Shape();

			patternFilter.Type =  ShapeType.STRIPES;
			// STRIPES_LEFT gives 60 degrees, and any other non-dot style gives 120.
			patternFilter.Angle = lichStyle == LichStyle.STRIPES_LEFT ? 60 : 120;
			patternFilter.Background = true;
			patternFilter.Color1 = color;
			patternFilter.Color2 = Color.White;
			// Stripe count grows with width and shrinks with size, for example 2*800/10 = 160
			// stripes.
			patternFilter.Count = (2*srcImg.Width/size);
			var result = patternFilter.Apply(srcImg);
			patternFilter.Dispose();
			return result;
		}
		
		public Bitmap GetDots(Bitmap srcImg, Color color, int size)
		{
			Shape patternFilter = new Shape{
				Type = ShapeType.DOTS,
				Angle = 0,
				Background = true,
				Border = false,
				Color1 = color,
				Color2 = color,
				Color3 = Color.White,
				Count = srcImg.Width/size,
			};
			patternFilter.Width = patternFilter.Height = 80;
			patternFilter.Shift = true;
			var result = patternFilter.Apply(srcImg);
			patternFilter.Dispose();
			return result;
		}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			var srcWidth = srcImg.Width;
			var srcHeight = srcImg.Height;

			Bitmap redCopy, maskedImg;

			redCopy = (Bitmap)srcImg.Clone();
			// redCopy is only read; maskedImg is overwritten pixel by pixel with mask colours.
			maskedImg = (Bitmap)srcImg.Clone();

			BitmapData dstData = Utility.LockBits(maskedImg, srcWidth, srcHeight);
			BitmapData srcData = Utility.LockBits(redCopy, srcWidth, srcHeight, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int srcOffset = srcData.Stride - srcWidth * 4;

			unsafe
			{
				byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
				byte* dstPtr = (byte*)dstData.Scan0.ToPointer();

				for (int y = 0; y < srcHeight; y++)
				{
					for (var x = 0; x < srcWidth; x++)
					{
						// The test needs an exact match, so near-reds such as (254,0,0) count as
						// background.
						if( *(srcPtr+2) == 255 && *(srcPtr+1) == 0 && *(srcPtr) == 0 ) // == Color.Red
						{
							*(dstPtr+2) = redColor.R;
							*(dstPtr+1) = redColor.G;
							*(dstPtr)   = redColor.B;
						}
						else
						{
							*(dstPtr+2) = 0;   //Color.Lime
							*(dstPtr+1) = 255; //Color.Lime
							*(dstPtr)   = 0;   //Color.Lime
						}
						srcPtr += 4;
						dstPtr += 4;
					}
					srcPtr += srcOffset;
					dstPtr += srcOffset;
				}	// end of y
			}	// unsafe

			Utility.UnlockBits(maskedImg, dstData);
			Utility.UnlockBits(redCopy, srcData);

			// redCopy is no longer needed once the mask is written.
			Utility.DisposeImage(ref redCopy);

			GetDots(ref maskedImg, redStyle, redColor, redSize);
			return maskedImg;
		}

		private void GetDots(ref Bitmap dstImg, LichStyle lichStyle, Color color, int size)
		{
			try
			{
				// SOLID leaves dstImg as the red/lime mask itself.
				if(lichStyle == LichStyle.SOLID) return;
				Bitmap patternImage = null;
				if(lichStyle == LichStyle.DOTS) patternImage = GetDots(dstImg, color, size);
				else patternImage = GetStripes(dstImg, lichStyle, color, size);
				if (patternImage != null)
				{
					Graphics patGraphics = Graphics.FromImage((Image)patternImage);

					if (dstImg != null)
					{
						// RedColor areas become transparent, so when the mask is drawn over the
						// pattern the pattern shows only there and lime covers the rest.
						dstImg.MakeTransparent(color);
						patGraphics.DrawImage((Image)dstImg, new Rectangle(0, 0, dstImg.Width, dstImg.Height));
					}

					patGraphics.Dispose();
					// The ref parameter hands the caller the pattern image in place of the
					// disposed mask.
					Utility.DisposeImage(ref dstImg);
					dstImg = patternImage;
				}
			}
			catch(Exception ex)
			{
				// On an exception the error is shown and dstImg keeps whatever it held at that
				// point.
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
	}
}
