/*
 * Prepares an image for GIF output. Pixels whose alpha is under the threshold become fully
 * transparent and all others fully opaque; the first transparent pixel found is recorded. An
 * octree quantizer then reduces the image to a palette, with dithering from the second parameter.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
	public class GIFQuality : Filter
	{
		public override void Init()
		{
			effectType = EffectType.GIFQuality;

			info.Initialize(effectType, false, false, false,
				new IntParameter(LanguageItem.DESC_TransparencyThreshold, 128, 0, 255, LanguageItem.Threshold2, ""),
				new IntParameter(LanguageItem.DESC_DitheringLevel, 7, 0, 8, LanguageItem.Dithering, "")
			);
		}

		public override IFilter Clone()
		{
			return base.Clone(new GIFQuality());
		}

		/// <summary>
		/// Stays (-1,-1) until Apply meets a transparent pixel and is never reset, so it keeps the
		/// first one found by the earliest such call.
		/// </summary>
		Point point = new Point(-1, -1);

		public GIFQuality()
		{
			Init();
		}

		public GIFQuality(int t, int d)
		{
			Init();

			info.Int1 = t;
			info.Int2 = d;
		}

		public Point TransparentPoint
		{
			get { return point; }
		}

		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;

			Bitmap dstImage = (Bitmap)srcImg.Clone();
			BitmapData dstData = Utility.LockBits(dstImage, width, height);
			BitmapData data = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);

			// Padding bytes at the end of each row, assuming 4 bytes per pixel.
			int strideHelper = data.Stride - (width * 4);

			byte* ptr0 = (byte*)data.Scan0.ToPointer();
			byte* ptr1 = (byte*)dstData.Scan0.ToPointer();

			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					if (ptr0[3] < info.Int1)
					{
						ptr1[3] = 0;
						if (point.X == -1 || point.Y == -1) point = new Point(j, i);
					}
					else
					{
						ptr1[3] = 255;
					}

					ptr0 += 4;
					ptr1 += 4;
				}
				ptr0 += strideHelper;
				ptr1 += strideHelper;
			}

			Utility.UnlockBits(dstImage, dstData);
			Utility.UnlockBits(srcImg, data);

			Quantize.OctreeQuantizer quantizer = new Quantize.OctreeQuantizer(255, 8);
			// Dither level comes from the parameter range 0 to 8.
			quantizer.DitherLevel = info.Int2;
			Bitmap newImage = quantizer.Quantize(dstImage);

			Utility.DisposeImage(ref dstImage);

			return newImage;
		}
	}
}
