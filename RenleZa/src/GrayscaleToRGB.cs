/*
 * Expands an 8-bit indexed image into a new 32-bit RGB image. Each index byte is taken directly as
 * the gray level and copied into blue, green and red. Source and result are then passed to
 * ApplyBrush. Any other input pixel format throws ArgumentException before anything is allocated.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;

namespace RenleZa
{
    public class GrayscaleToRGB : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Grayscale;
        }

        public override IFilter Clone()
        {
            return new GrayscaleToRGB();
        }

        public GrayscaleToRGB()
        {
            Init();
        }

        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            if (srcImg.PixelFormat != PixelFormat.Format8bppIndexed)
                throw new ArgumentException();

            int width = srcImg.Width;
            int height = srcImg.Height;

            // The destination is a new 32-bit image, so writes use four-byte steps and the alpha
            // byte is left as it is.
            Bitmap dstImg = new Bitmap(width, height, PixelFormat.Format32bppRgb);

            BitmapData srcData = Utility.LockBits(srcImg, width, height,
                ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);

            BitmapData dstData = Utility.LockBits(dstImg, width, height);

            // Source rows carry one byte per pixel and destination rows four, so each side gets
            // its own row padding.
            int srcOffset = srcData.Stride - width;
            int dstOffset = dstData.Stride - width * 4;

            byte* src = (byte*)srcData.Scan0.ToPointer();
            byte* dst = (byte*)dstData.Scan0.ToPointer();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // For example, an index byte of 128 becomes the colour (128, 128, 128),
                    // whatever the palette holds for that index.
                    dst[2] = dst[1] = dst[0] = (*src);

                    src++;
                    dst += 4;
                }

                src += srcOffset;
                dst += dstOffset;
            }

            Utility.UnlockBits(dstImg, dstData);
            Utility.UnlockBits(srcImg, srcData);

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
