/*
 * Sobel edge detection. Horizontal and vertical 3×3 correlation kernels are run on the source. For
 * each colour channel their responses are combined with MyMath.Pythagoras and clamped to 0 to 255,
 * optionally inverted. The result passes through ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
	public class Sobel : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Sobel;

			info.Initialize(effectType, false, false, true,
				new BoolParameter(LanguageItem.DESC_Invert1, true, LanguageItem.Invert)
			);
		}

		public override IFilter Clone()
		{
			return base.Clone(new Sobel());
		}

		public Sobel()
		{
			Init();
		}

		public Sobel(bool invert)
		{
			Init();

			info.Bool1 = invert;
		}

		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;

			// Starting from a clone keeps the source alpha; only blue, green and red are written
			// below.
			Bitmap dstImage = (Bitmap)srcImg.Clone();
			BitmapData dstData = Utility.LockBits(dstImage, width, height);

			Bitmap testImage = new SobelX().Apply(srcImg);
			Bitmap testImage2 = new SobelY().Apply(srcImg);

			BitmapData data = testImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData data2 = testImage2.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			// One padding value serves all three pointers, relying on equal width and 4 bytes per
			// pixel in every image.
			int strideHelper = data.Stride - (width * 4);

			byte* ptr0 = (byte*)data.Scan0.ToPointer();
			byte* ptr2 = (byte*)data2.Scan0.ToPointer();
			byte* ptr1 = (byte*)dstData.Scan0.ToPointer();

			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{

					if (info.Bool1)
					{
						// Inverted mode: a magnitude of 300 clamps to 255 and becomes 0, so strong
						// edges turn dark.
						ptr1[2] = (byte)(255 - Utility.ClampToByte((int)MyMath.Pythagoras(ptr0[2], ptr2[2])));
						ptr1[1] = (byte)(255 - Utility.ClampToByte((int)MyMath.Pythagoras(ptr0[1], ptr2[1])));
						ptr1[0] = (byte)(255 - Utility.ClampToByte((int)MyMath.Pythagoras(ptr0[0], ptr2[0])));
					}
					else
					{
						ptr1[2] = Utility.ClampToByte((int)MyMath.Pythagoras(ptr0[2], ptr2[2]));
						ptr1[1] = Utility.ClampToByte((int)MyMath.Pythagoras(ptr0[1], ptr2[1]));
						ptr1[0] = Utility.ClampToByte((int)MyMath.Pythagoras(ptr0[0], ptr2[0]));
					}

					ptr0 += 4;
					ptr2 += 4;
					ptr1 += 4;
				}
				ptr0 += strideHelper;
				ptr2 += strideHelper;
				ptr1 += strideHelper;
			}

			Utility.UnlockBits(dstImage, dstData);

			Utility.DisposeImage(ref testImage);
			Utility.DisposeImage(ref testImage2);

			return base.ApplyBrush(srcImg, dstImage);
		}
	}

	/// <summary>
	/// Weighs the right column against the left, with the middle row doubled, so it responds to
	/// change along x.
	/// </summary>
	public class SobelX : Correlation
	{
		public SobelX()
			: base(EffectType.Sobel, new int[,] { { -1, 0, 1 },
									   { -2, 0, 2 },
									   { -1,  0, 1 } })
		{
		}
	}

	/// <summary>
	/// Weighs the top row against the bottom, with the middle column doubled, so it responds to
	/// change along y.
	/// </summary>
	public class SobelY : Correlation
	{
		public SobelY()
			: base(EffectType.Sobel, new int[,] { {  1,  2,  1 },
									   {  0,  0,  0 },
									   { -1, -2, -1 } })
		{
		}
	}
}
