/*
 * Scatters snowflakes over a photo. Noise on a black canvas, coarser for larger sizes, is enlarged
 * back to full size, thresholded at the density value into white and black, and blurred so flakes
 * get soft edges. The red channel of that mask then weights how much of the snow colour replaces
 * each pixel of a source copy before the inherited ApplyBrush step.
 */
using ColorSpace;
using RenleZa;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
	public class Snow : Filter
	{
		public override void Init()
		{
			base.effectType = EffectType.雪の結晶;
			base.info.Initialize(base.effectType, false, true, true, new IntParameter[]
			{
				new IntParameter(LanguageItem.大きさ, 2, 1, 10, LanguageItem.小さい, ""),
				new IntParameter(LanguageItem.密度, 8, 1, 20, LanguageItem.高い, "")
			}, new ColorParameter[]
			{
				new ColorParameter(LanguageItem.雪の色, Color.White, LanguageItem.白)
			});
		}
		public override IFilter Clone()
		{
			return base.Clone(new Snow());
		}
		public override int GetParamCount()
		{
			return 12;
		}
		public override int GetParamMainIndex()
		{
			return 7;
		}
		/// <summary>
		/// Twelve presets hold size 2 and step the density threshold from 3 to 14; the main index 7
		/// gives 10.
		/// </summary>
		public override void SetParam(int index)
		{
			base.info.Int1 = 2;
			base.info.Int2 = 3 + index;
		}
		public override string GetParamName(int language, int index)
		{
			this.SetParam(index);
			return base.info.TextInt12(language);
		}
		public Snow()
		{
			this.Init();
		}
		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			int size = base.info.Int1;
			// The noise canvas is shrunk by the size, e.g. 800x600 at size 2 gives 400x300. It is
			// resized back below so flake blocks grow with the size.
			Bitmap bitmap = (size == 1) ? MyImage.NewImage(srcImg, Color.Black) : MyImage.NewImage(srcImg, width / size, height / size, Color.Black);
			Filter filter = new AddNoise();
			filter.info.Int1 = 300;
			filter.Apply(ref bitmap);
			if (bitmap.Width != width || bitmap.Height != height)
			{
				Resize resize = new Resize(width, height, InterpolationMode.Bilinear);
				resize.Apply(ref bitmap);
			}
			Filter threshold = new Threshold(base.info.Int2);
			// The explicit white and black colours make the mask's red channel usable directly as
			// the snow weight.
			threshold.Color1 = Color.White;
			threshold.Color2 = Color.Black;
			threshold.Apply(ref bitmap);
			// The blur radius grows with size, e.g. 8 at size 2.
			GaussianBlur gaussianBlur = new GaussianBlur(6 + size);
			gaussianBlur.Apply(ref bitmap);
			Bitmap dstImg = (Bitmap)srcImg.Clone();
			BitmapData dstData = Utility.LockBits(dstImg, width, height);
			BitmapData maskData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int rowPadding = maskData.Stride - width * 4;
			byte* maskPtr = (byte*)((void*)maskData.Scan0);
			byte* dstPtr = (byte*)((void*)dstData.Scan0);
			int red = base.info.Color1.R;
			int green = base.info.Color1.G;
			int blue = base.info.Color1.B;
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					// A mask value of 255 replaces the pixel with the snow colour and 0 leaves the
					// photo unchanged; bytes are in B, G, R order.
					int snowWeight = (int)maskPtr[2];
					int photoWeight = 255 - snowWeight;
					dstPtr[2] = Utility.ClampToByte((photoWeight * (int)dstPtr[2] + snowWeight * red) / 255);
					dstPtr[1] = Utility.ClampToByte((photoWeight * (int)dstPtr[1] + snowWeight * green) / 255);
					*dstPtr = Utility.ClampToByte((photoWeight * (int)(*dstPtr) + snowWeight * blue) / 255);
					maskPtr += 4;
					dstPtr += 4;
				}
				maskPtr += rowPadding;
				dstPtr += rowPadding;
			}
			Utility.UnlockBits(dstImg, dstData);
			Utility.UnlockBits(bitmap, maskData);
			Utility.DisposeImage(ref bitmap);
			return base.ApplyBrush(srcImg, dstImg);
		}
	}
}
