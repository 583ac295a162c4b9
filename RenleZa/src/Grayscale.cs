/*
 * Turns a 32-bit image gray as a weighted sum of red, green and blue with weights Int1, Int2 and
 * Int3, divided by their total, so the weights need not add up to 100. In the default 32-bit mode
 * the gray value is blended with the original colour according to strength Int4, and the source
 * and result both go to ApplyBrush. When PixelFormat is set to 8-bit indexed, a new grayscale
 * image holding only the unblended gray value is returned. Subclasses set their own weights
 * through the constructors.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace RenleZa
{
    /// <summary>
    /// Grayscale filter by R, G, B channels.
    /// </summary>
    public class Grayscale : Filter
    {
        /// <summary>
        /// Chooses the output layout: 32bppArgb keeps four bytes per pixel, while Format8bppIndexed
        /// yields a new one-byte-per-pixel image.
        /// </summary>
        PixelFormat pixelFormat = PixelFormat.Format32bppArgb;
        public override void Init()
        {
            effectType = EffectType.Grayscale;

            info.Initialize(
              effectType,
              true,
              false,
              true,
              new IntParameter(LanguageItem.DESC_GrayscaleRed, 21, 0, 100, LanguageItem.Red, "%"),
              new IntParameter(LanguageItem.DESC_GrayscaleGreen, 72, 0, 100, LanguageItem.Green, "%"),
              new IntParameter(LanguageItem.DESC_GrayscaleBlue, 7, 0, 100, LanguageItem.Blue, "%"),
              new IntParameter(LanguageItem.DESC_StrengthFilter, 100, 0, 100, LanguageItem.Strength, "%")
            );
        }

        public override void RandomValues()
        {
            // Red is drawn first, green takes the rest of 100 less a small random amount, and blue
            // gets what remains, so the three weights always add up to 100.
            info.Int1 = Utility.Rand(rand, 20, 61);
            info.Int2 = 100 - info.Int1 - Utility.Rand(rand, 11);
            info.Int3 = 100 - info.Int1 - info.Int2;
            info.Int4 = Utility.Rand(rand, 101);
        }

        public override IFilter Clone()
        {
            return base.Clone(new Grayscale());
        }

        public override int GetParamCount()
        {
            // Twenty presets; SetParam maps index 0..19 to strength 100, 95, ... down to 5.
            return 20;
        }

        public override void SetParam(int index)
        {
            // Init restores the default 21/72/7 weights before the strength is set, so choosing a
            // preset discards custom weights.
            Init();
            info.Int4 = 100 - 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            // Building the label calls SetParam, so asking for a name also changes this filter's
            // settings.
            SetParam(index);
            return info.TextInt1(language, 4);
        }


        public Grayscale()
        {
            Init();
        }

        public Grayscale(float r, float g, float b)
        {
            Init();
            // Float weights are scaled to percent and truncated, e.g. 0.587 becomes 58.
            info.Int1 = (int)(r * 100);
            info.Int2 = (int)(g * 100);
            info.Int3 = (int)(b * 100);
        }

        public Grayscale(int r, int g, int b)
        {
            Init();
            info.Int1 = r;
            info.Int2 = g;
            info.Int3 = b;
        }

        /// <param name="p">Strength</param>
        public Grayscale(int r, int g, int b, int p)
        {
            Init();
            info.Int1 = r;
            info.Int2 = g;
            info.Int3 = b;
            info.Int4 = p;
        }

        public Grayscale(int p)
        {
            Init();
            info.Int4 = p;
        }

        public PixelFormat PixelFormat
        {
            get { return pixelFormat; }
            set { pixelFormat = value; }
        }

        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            // srcOffset is the padding at the end of each source row, skipped after each inner
            // loop. Pixels are read as four bytes in B, G, R, A order.
            int srcOffset = srcData.Stride - width * 4;Bitmap dstImg;
            BitmapData dstData;
            byte* src, dst;
            IntPtr ptr;
            float colors = info.Int1 + info.Int2 + info.Int3;
            // invert is the share of the original colour kept, e.g. strength 60 gives 0.4.
            float invert = (100 - info.Int4) / 100f;

            if (this.pixelFormat == PixelFormat.Format8bppIndexed)
            {
                dstImg = RenleZa.MyImage.NewGrayscaleImage(width, height);
                dstData = Utility.LockBits(dstImg, width, height, ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);

                // Destination rows hold one byte per pixel, so their padding is Stride minus
                // width.
                int dstOffset = dstData.Stride - width;

                ptr = srcData.Scan0;
                src = (byte*)ptr.ToPointer();

                ptr = dstData.Scan0;
                dst = (byte*)ptr.ToPointer();

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        *dst = (byte)Math.Min(255, (info.Int1 * src[2] +
                            info.Int2 * src[1] +
                            info.Int3 * src[0]) / colors);

                        src += 4;
                        dst++;
                    }

                    src += srcOffset;
                    dst += dstOffset;
                }

                Utility.UnlockBits(dstImg, dstData);
                Utility.UnlockBits(srcImg, srcData);
                return dstImg;
            }

            Bitmap dstImg2 = (Bitmap)srcImg.Clone();
            BitmapData dstData2 = Utility.LockBits(dstImg2, width, height);
            
            ptr = srcData.Scan0;
            src = (byte*)ptr.ToPointer();

            ptr = dstData2.Scan0;
            dst = (byte*)ptr.ToPointer();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    float c = Math.Min(255, (info.Int1 * src[2] +
                        info.Int2 * src[1] +
                        info.Int3 * src[0]) / colors);
                    
                    if (info.Int4 == 100)
                    {
                        dst[2] = dst[1] = dst[0] = (byte)c;
                    }
                    else
                    {
                        // With strength 60 and c = 117.5, c becomes 70.5, and red 200 gives 70.5 +
                        // 0.4 * 200 = 150.5, stored as 150. The gray part is at most 255 * Int4 /
                        // 100 and the kept part at most 255 * (100 - Int4) / 100, so the sum fits
                        // in a byte.
                        c = info.Int4 * c / 100;
                        dst[2] = (byte)(c + invert * src[2]);
                        dst[1] = (byte)(c + invert * src[1]);
                        dst[0] = (byte)(c + invert * src[0]);
                    }
                    
                    src += 4;
                    dst += 4;
                }
                src += srcOffset;
                // The destination is a same-sized clone locked as 32-bit, and srcOffset is reused
                // for it, relying on both locks having the same stride.
                dst += srcOffset;
            }

            Utility.UnlockBits(dstImg2, dstData2);
            Utility.UnlockBits(srcImg, srcData);

            return ApplyBrush(srcImg, dstImg2);
        }
    }
}
