using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
    /// <summary>
    /// Replaces pixels that stand out from their median-filtered neighbourhood with the median
    /// value, keeping all other pixels from the source. A higher Int1 lowers the allowed difference
    /// and so replaces more pixels.
    /// </summary>
    public class Despeckle : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Despeckle;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_BlurThreshold, 128, 0, 255, LanguageItem.Threshold2, "")
            );
        }

        public override IFilter Clone()
        {
            return Clone(new Despeckle());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Presets step the threshold from 10 to 200.
            info.Int1 = 10 + 10 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Despeckle()
        {
            Init();
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            // The median image is only used for comparison and is disposed at the end of Apply.
            Bitmap blurImage = new Median().Apply(srcImg);
            int width = blurImage.Width, height = blurImage.Height;
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            BitmapData dstData = Utility.LockBits(dstImg, width, height); // user image
            BitmapData srcData = Utility.LockBits(blurImage, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int dstOffset = srcData.Stride - width * 4;
            // Int1 200 gives a limit of 55, so a channel differing from the median by 60 triggers
            // replacement; Int1 255 replaces any pixel that differs at all.
            int thr = 255 - info.Int1;

            byte* src = (byte*)srcData.Scan0.ToPointer();
            byte* dst = (byte*)dstData.Scan0.ToPointer();

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    int r = src[R], g = src[G], b = src[B];

                    // If any single channel exceeds the limit, all three channels are taken from
                    // the median.
                    if (Math.Abs(dst[R] - r) > thr || Math.Abs(dst[G] - g) > thr || Math.Abs(dst[B] - b) > thr)
                    {
                        dst[R] = Utility.ClampToByte(r);
                        dst[G] = Utility.ClampToByte(g);
                        dst[B] = Utility.ClampToByte(b);
                    }

                    src += 4;
                    dst += 4;
                }
                src += dstOffset;
                dst += dstOffset;
            }

            // Both bitmaps are unlocked before the median image is disposed.
            Utility.UnlockBits(dstImg, dstData);
            Utility.UnlockBits(blurImage, srcData);
            Utility.DisposeImage(ref blurImage);

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
