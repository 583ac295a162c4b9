/*
 * Grays the image, then restores the original color of each pixel whose red, green and blue all
 * lie within the tolerance of the accent color, and passes the result to ApplyBrush.
 */
using RenleZa;
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
    /// <summary>
    /// Szürkeárnyalatos képből kiemeli meghatározott szín elemeit.
    /// </summary>
    public class ColorAccent : Filter
    {
        public override void Init()
        {
            effectType = EffectType.PA_ColorAccent;
            // Tolerance defaults to 100 within 0..255 and applies to each channel separately; the
            // accent color defaults to red.
            info.Initialize(effectType, true, false, true,
				new IntParameter[] { new IntParameter(LanguageItem.tolerance, 100, 0, 255, LanguageItem.framewidthText, "") },
				new ColorParameter[] { new ColorParameter(LanguageItem.accentColor, Color.Red, LanguageItem.specialColorText) }
				);
        }

        public override IFilter Clone()
        {
            return base.Clone(new ColorAccent());
        }

		public ColorAccent() { Init(); }

        Grayscale filter = new Grayscale();

        public override Bitmap Apply(Bitmap srcImg)
        {
			int width = srcImg.Width;
			int height = srcImg.Height;

			int param = info.Int1;

			Bitmap resultImage = filter.Apply(srcImg);
			BitmapData resultData = Utility.LockBits(resultImage, width, height);
			BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);

			// Row padding in bytes; the same value advances both pointers, so both buffers need
			// one stride.
			int offset = srcData.Stride - width * 4; 
			unsafe
			{
				byte* src = (byte*)srcData.Scan0.ToPointer();
				byte* result = (byte*)resultData.Scan0.ToPointer();

				for (int y = 0; y < height; ++y)
				{
					for (int x = 0; x < width; ++x, src += 4, result += 4)
					{
						// Bytes run blue, green, red. With accent (255,0,0) and tolerance 100, a
						// pixel with R 200, G 50, B 30 keeps its color; R 150 fails, being below
						// 155.
						if (src[2] >= info.Color1.R - param && src[2] <= info.Color1.R + param
                            && src[1] >= info.Color1.G - param && src[1] <= info.Color1.G + param
                            && src[0] >= info.Color1.B - param && src[0] <= info.Color1.B + param)
						{
							result[2] = src[2];
							result[1] = src[1];
							result[0] = src[0];
						}
					}
					src += offset;
					result += offset;
				}
			}
			Utility.UnlockBits(resultImage, resultData);
			Utility.UnlockBits(srcImg, srcData);
			return ApplyBrush(srcImg, resultImage);
        }
    }
}
