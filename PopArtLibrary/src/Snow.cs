using ColorSpace;
using RenleZa;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
	/// <summary>
	/// Snow effect: thresholded noise blurred into soft flakes, blended over the picture in the
	/// snow colour.
	/// </summary>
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
		public override void SetParam(int index)
		{
			base.info.Int1 = 2;
			// Presets hold size at 2 and step density 3..14, giving fewer flakes at low indices.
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
			// Size above 1 makes the noise on a reduced canvas, so flakes come out larger once it
			// is scaled back.
			Bitmap bitmap = (size == 1) ? MyImage.NewImage(srcImg, Color.Black) : MyImage.NewImage(srcImg, width / size, height / size, Color.Black);
			Filter filter = new AddNoise();
			filter.info.Int1 = 300;
			filter.Apply(ref bitmap);
			if (bitmap.Width != width || bitmap.Height != height)
			{
				Resize resize = new Resize(width, height, InterpolationMode.Bilinear);
				resize.Apply(ref bitmap);
			}
			// Here density is the threshold itself, and colours are set so surviving noise turns
			// white on black.
			Filter filter2 = new Threshold(base.info.Int2);
			filter2.Color1 = Color.White;
			filter2.Color2 = Color.Black;
			filter2.Apply(ref bitmap);
			// Blur radius grows with size so larger flakes get softer edges.
			GaussianBlur gaussianBlur = new GaussianBlur(6 + size);
			gaussianBlur.Apply(ref bitmap);
			Bitmap bitmap2 = (Bitmap)srcImg.Clone();
			BitmapData bitmapData = Utility.LockBits(bitmap2, width, height);
			BitmapData bitmapData2 = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int num = bitmapData2.Stride - width * 4;
			byte* ptr = (byte*)((void*)bitmapData2.Scan0);
			byte* ptr2 = (byte*)((void*)bitmapData.Scan0);
			int red = base.info.Color1.R;
			int green = base.info.Color1.G;
			int blue = base.info.Color1.B;
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					// Mask brightness is the blend weight: black leaves the photo unchanged and
					// white fully replaces it with the snow colour.
					int num2 = (int)ptr[2];
					int num3 = 255 - num2;
					ptr2[2] = Utility.ClampToByte((num3 * (int)ptr2[2] + num2 * red) / 255);
					ptr2[1] = Utility.ClampToByte((num3 * (int)ptr2[1] + num2 * green) / 255);
					*ptr2 = Utility.ClampToByte((num3 * (int)(*ptr2) + num2 * blue) / 255);
					ptr += 4;
					ptr2 += 4;
				}
				ptr += num;
				ptr2 += num;
			}
			Utility.UnlockBits(bitmap2, bitmapData);
			Utility.UnlockBits(bitmap, bitmapData2);
			Utility.DisposeImage(ref bitmap);
			return base.ApplyBrush(srcImg, bitmap2);
		}
	}
}
