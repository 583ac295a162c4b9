/*
 * Draws falling rain over a photo. ApplyRain grows random noise on a black canvas, at reduced
 * resolution when the size argument is above 1. It smears the noise into streaks with a motion
 * blur, thresholds them by density and blurs again. It then mixes the rain colour into a copy of
 * the source, or a grayscale version of it, weighted by streak brightness. Apply makes one such
 * pass, or a second finer pass over the first result, and passes the outcome to the inherited
 * ApplyBrush.
 */
using ColorSpace;
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
	public class Rain : Filter
	{
		public override void Init()
		{
			// Slot meaning used below: Int1 streak size, Int2 density, Int3 blur direction, Int4
			// grayscale amount, Color1 rain colour.
			base.effectType = EffectType.土砂降り;
			base.info.Initialize(base.effectType, false, true, true,
				new IntParameter(LanguageItem.大きさ, 2, 1, 10, LanguageItem.小さい, ""),
				new IntParameter(LanguageItem.密度, 12, 1, 20, LanguageItem.高い, ""),
				new IntParameter(LanguageItem.角度, 110, 0, 180, LanguageItem.右傾斜, ""),
				new IntParameter(LanguageItem.モノクロ化, 25, 0, 100, LanguageItem.パーセント, "%"),
				null, null, null, null,
				new ColorParameter(LanguageItem.雨の色, Color.FromArgb(208, 208, 208), LanguageItem.白),
				null, null, null, null);
		}
		public override void RandomValues()
		{
			base.info.Int1 = Utility.Rand(this.rand, 1, 3);
			base.info.Int2 = Utility.Rand(this.rand, 8, 9);
			// The blur direction is 60 plus a random offset.
			base.info.Int3 = 60 + Utility.Rand(this.rand, 61);
			base.info.Int4 = Utility.Rand(this.rand, 51);
			// A single random level feeds all three channels, so the random rain colour is always
			// a light neutral grey.
			int grey = 192 + Utility.Rand(this.rand, 32);
			base.info.Color1 = Color.FromArgb(grey, grey, grey);
		}
		public override IFilter Clone()
		{
			return base.Clone(new Rain());
		}
		public override int GetParamCount()
		{
			return 24;
		}
		public override int GetParamMainIndex()
		{
			return 4;
		}
		/// <summary>
		/// Walks 24 presets in four groups of six. Each group fixes the size, 1 to 4, and steps
		/// density from 8 to 13. For example, index 14 falls in the third group and gives Int1 3,
		/// Int2 8 + 2 = 10.
		/// </summary>
		public override void SetParam(int index)
		{
			if (index < 6)
			{
				base.info.Int1 = 1;
				base.info.Int2 = 8 + index;
				return;
			}
			if (index < 12)
			{
				base.info.Int1 = 2;
				base.info.Int2 = 8 + (index - 6);
				return;
			}
			if (index < 18)
			{
				base.info.Int1 = 3;
				base.info.Int2 = 8 + (index - 12);
				return;
			}
			base.info.Int1 = 4;
			base.info.Int2 = 8 + (index - 18);
		}
		public override string GetParamName(int language, int index)
		{
			// Overwrites the live Int1 and Int2 as a side effect, so the filter keeps the last
			// labelled preset's values.
			this.SetParam(index);
			return base.info.TextInt12(language);
		}
		public Rain()
		{
			this.Init();
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap bitmap = this.ApplyRain(srcImg, base.info.Int1, base.info.Int4);
			if (base.info.Int1 == 1)
			{
				return base.ApplyBrush(srcImg, bitmap);
			}
			// The second pass takes the first result as its source, at one size smaller, with
			// grayscale 0. Desaturation is therefore applied only once. The motion blur length
			// still comes from info.Int1, not from the size argument.
			Bitmap finerImg = this.ApplyRain(bitmap, base.info.Int1 - 1, 0);
			Utility.DisposeImage(ref bitmap);
			return base.ApplyBrush(srcImg, finerImg);
		}
		public unsafe Bitmap ApplyRain(Bitmap srcImg, int size, int grayScale)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			// For size above 1 the noise lives on a smaller canvas, e.g. 800x600 at size 2 becomes
			// 400x300. Enlarging it later makes the specks coarser.
			Bitmap bitmap = (size == 1) ? MyImage.NewImage(srcImg, Color.Black) : MyImage.NewImage(srcImg, width / size, height / size, Color.Black);
			Filter filter = new AddNoise();
			filter.info.Int1 = 300;
			filter.Apply(ref bitmap);
			// Resizing back keeps the streak layer the same size as the source, which the
			// per-pixel loop below assumes.
			if (bitmap.Width != width || bitmap.Height != height)
			{
				Resize resize = new Resize(width, height, InterpolationMode.Bilinear);
				resize.Apply(ref bitmap);
			}
			Filter motionBlur = new MotionBlur(base.info.Int1 * 10, base.info.Int3);
			motionBlur.Apply(ref bitmap);
			// A higher density gives a smaller threshold value, e.g. density 12 gives 56 and
			// density 20 gives 48.
			Threshold threshold = new Threshold(68 - base.info.Int2);
			threshold.Apply(ref bitmap);
			// The same blur object runs a second time after its Int2 slot is set to 8.
			motionBlur.info.Int2 = 8;
			motionBlur.Apply(ref bitmap);
			Bitmap dstImg;
			if (grayScale == 0)
			{
				dstImg = (Bitmap)srcImg.Clone();
			}
			else
			{
				dstImg = new Grayscale(grayScale).Apply(srcImg);
			}
			BitmapData dstData = Utility.LockBits(dstImg, width, height);
			BitmapData streakData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			// The padding taken from the streak layer also advances the destination pointer, so
			// both bitmaps must share one stride.
			int rowPadding = streakData.Stride - width * 4;
			byte* streakPtr = (byte*)((void*)streakData.Scan0);
			byte* dstPtr = (byte*)((void*)dstData.Scan0);
			int red = base.info.Color1.R;
			int green = base.info.Color1.G;
			int blue = base.info.Color1.B;
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					// The weight runs from 16 to 101 (16 + 255 / 3), so even black streak pixels
					// carry a faint tint. A full streak replaces at most about 40% of the pixel.
					int rainWeight = Math.Min(255, 16 + (int)streakPtr[2] / 3);
					int srcWeight = 255 - rainWeight;
					// Bytes are in B, G, R order, so offset 2 is red. Each channel is a weighted
					// average of the current pixel and the rain colour.
					dstPtr[2] = Utility.ClampToByte((srcWeight * (int)dstPtr[2] + rainWeight * red) / 255);
					dstPtr[1] = Utility.ClampToByte((srcWeight * (int)dstPtr[1] + rainWeight * green) / 255);
					*dstPtr = Utility.ClampToByte((srcWeight * (int)(*dstPtr) + rainWeight * blue) / 255);
					streakPtr += 4;
					dstPtr += 4;
				}
				streakPtr += rowPadding;
				dstPtr += rowPadding;
			}
			Utility.UnlockBits(dstImg, dstData);
			bitmap.UnlockBits(streakData);
			Utility.DisposeImage(ref bitmap);
			return dstImg;
		}
	}
}
