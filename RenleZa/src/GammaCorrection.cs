/*
 * Applies gamma correction by building a 256-entry lookup table from Int1 / 100 and passing each
 * pixel's three colour channels of a copied source image through it, then hands the source and
 * copy to ApplyBrush. Init limits Int1 to 10 to 999, so gamma ranges from 0.1 to 9.99, and the 20
 * presets step it from 0.5 to 2.4.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
    public class GammaCorrection : Filter
    {
        public override void Init()
        {
            effectType = EffectType.GammaCorrection;
            info.Initialize(effectType, true, false, true,
                new IntParameter(LanguageItem.DESC_Gamma, 100, 10, 999, LanguageItem.Gamma, "", false, Color.Black, Color.White)
            );
        }

        public override IFilter Clone()
        {
            return Clone(new GammaCorrection());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 50 + 10 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public GammaCorrection()
        {
            Init();
        }

        public GammaCorrection(int gamma)
        {
            Init();
            info.Int1 = gamma;
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            double gamma = info.Int1 / 100.0;
            byte[] gammaArray = new byte[256];
            // Raising to 1 / gamma brightens mid tones when gamma is above 1.
            double coefficient = 1.0 / gamma;

            for (int i = 0; i < 256; ++i)
            {
                // With gamma 2, entry 64 is (64 / 255)^0.5 * 255 + 0.5 = 128.25, stored as 128;
                // the rounding offset could push a value past 255, which Min caps.
                gammaArray[i] = (byte)Math.Min(255, (int)(Math.Pow(i / 255.0, coefficient) * 255.0 + 0.5));
            }

            int width = srcImg.Width, height = srcImg.Height;
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            BitmapData dstData = Utility.LockBits(dstImg, width, height);
            int dstOffset = dstData.Stride - width * 4;

            byte* dst = (byte*)dstData.Scan0.ToPointer();

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // Each channel byte indexes the table directly, so the loop costs three
                    // lookups per pixel whatever the gamma.
                    dst[R] = gammaArray[dst[R]];
                    dst[G] = gammaArray[dst[G]];
                    dst[B] = gammaArray[dst[B]];
                    dst += 4;
                }
                dst += dstOffset;
            }

            Utility.UnlockBits(dstImg, dstData);

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
