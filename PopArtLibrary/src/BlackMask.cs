using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PopArtLibrary
{
	/// <summary>
	/// This filter creates black mask from an input image.
	/// </summary>

	public class BlackMask : RenleZa.Filter
	{
		/// <summary>
		/// Initializes the filter
		/// </summary>
		public override void Init()
		{
			effectType = RenleZa.EffectType.ImageDecorations
;
		}

		/// <summary>
		/// Clones this filter.
		/// </summary>
		/// <returns>Return a clone of this filter.</returns>
		public override RenleZa.IFilter Clone()
		{
			return new BlackMask();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public BlackMask()
		{
			Init();
		}		

		/// <summary>
		/// Applies this filter over the supplied image.
		/// </summary>
		/// <param name="srcImg">The source image to be processed.</param>
		/// <returns>Returns the filtered image.</returns>
		public override Bitmap Apply(System.Drawing.Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			Bitmap resImg = (Bitmap)srcImg.Clone();
			BitmapData dataR = RenleZa.Utility.LockBits(resImg, width, height);
			BitmapData srcData = RenleZa.Utility.LockBits(srcImg, width, height,
				System.Drawing.Imaging.ImageLockMode.ReadOnly);

			// Stride may exceed four bytes per pixel; the padding is skipped after each row in
			// both bitmaps, which share the same size.
			int add = srcData.Stride - (width*4);

			unsafe
			{
				byte *org_img = (byte*)(srcData.Scan0.ToPointer());
				byte *rsl_img = (byte*)(dataR.Scan0.ToPointer());
				
				for (int y=0; y<height; y++)
				{ 					
					for (int x=0; x<width; x++)
					{
						// Luminance uses the Rec. 709 weights on red, green and blue, read at
						// offsets 2, 1 and 0 of each BGRA pixel.
						byte alpha = (byte)(0.2125f * org_img[2] + 0.7154f * org_img[1] + 0.0721f * org_img[0]);
						// The weights sum to 1, so the value already lies in 0 to 255 and this
						// clamp never changes it.
						alpha = (byte)Math.Min(255, Math.Max(0, (int)alpha));

						// Bright pixels become transparent and dark pixels opaque black, so white
						// gives alpha 0 and black gives 255.
						rsl_img[3] = (byte)(255 - alpha);
						rsl_img[2] = 0;
						rsl_img[1] = 0;
						rsl_img[0] = 0;

						rsl_img += 4;
						org_img += 4;
					}
					rsl_img += add;
					org_img += add;
				}
			}

			RenleZa.Utility.UnlockBits(resImg, dataR);
			RenleZa.Utility.UnlockBits(srcImg, srcData);

			return resImg;
		}
	}
}
