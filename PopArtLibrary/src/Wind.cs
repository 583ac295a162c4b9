/*
 * Smears pixels into streaks along one of four directions. An edge map is made with an
 * edge-preserving blur, Sobel and grayscale. Each pixel whose map value is under 224 paints a
 * fading trail of its own source colour into a copy. Trail length is set by strength, map value
 * and a random extra, and the copy goes with the source to ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
    public class Wind : Filter
    {
        private EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();
        private Sobel sobel = new Sobel();
        private Grayscale grayscale = new Grayscale();

        #region Class

        public override void Init()
        {
            effectType = EffectType.Wind;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_StrengthEffect, 50, 1, 100, LanguageItem.Strength, "%"),
                new ListParameter(LanguageItem.DESC_WindDirection, 2, LanguageItem.Direction, "", false,
                    LanguageItem.Up, LanguageItem.Down, LanguageItem.Left, LanguageItem.Right));
        }

        public Wind()
        {
            Init();
        }

        #endregion

        #region Filter

        public override IFilter Clone()
        {
            return base.Clone(new Wind());
        }

        public override int GetParamCount()
        {
            return 36;
        }

        public override void SetParam(int index)
        {
            // Presets 0 to 35 cover strengths 10 to 90 for each direction in list order; index 20
            // gives strength 30 toward Left.
            info.Int1 = 10 + 10 * (index % 9);
            info.List1 = index / 9;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.listPar[0].GetName(language) + " = " + Utility.GetDirection(language, info.List1) + ", " + info.TextInt1(language, 1);
        }

        #endregion

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            Bitmap filter = edgePreservingBlur.Apply(srcImg);
            sobel.Apply(ref filter);
            grayscale.Apply(ref filter);

            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap dstImg = (Bitmap)srcImg.Clone();
            BitmapData dstData = Utility.LockBits(dstImg, width, height);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            BitmapData filData = Utility.LockBits(filter, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // The source stride's padding is applied to all three pointers, so the locked buffers
            // must share a stride.
            int scanlineOffset = srcData.Stride - width * 4;

            byte* pSrc = (byte*)srcData.Scan0.ToPointer();
            byte* pFil = (byte*)filData.Scan0.ToPointer();
            byte* pDst = (byte*)dstData.Scan0.ToPointer();
            // Base of the destination buffer, used to reach trail pixels at any offset.
            byte* ptrB = (byte*)dstData.Scan0.ToPointer();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (pFil[2] < 224)
                    {
                        // Lower map values give longer trails: strength 50 with a value of 24
                        // gives 50 * 200 / 100 = 100 pixels before the random extra.
                        int a = info.Int1 * (224 - pFil[2]) / 100;
                        a += Utility.Rand(rand, 10) == 0 ? Utility.Rand(rand, a) : Utility.Rand(rand, a / 4);

                        for (int loopB = 1; loopB < a; loopB++)
                        {
                            int xx = x, yy = y;
                            // Up, Down, Left and Right are list values 0 to 3; Left walks toward
                            // smaller x.
                            if (info.List1 == 2) xx = x - loopB;
                            else if (info.List1 == 3) xx = x + loopB;
                            else if (info.List1 == 0) yy = y - loopB;
                            else if (info.List1 == 1) yy = y + loopB;

                            // Trail pixels outside the image are skipped.
                            if ((xx >= 0) && (xx < width) && (yy >= 0) && (yy < height))
                            {
                                byte* ptr = ptrB + dstData.Stride * yy + 4 * xx;

                                // Source weight falls linearly along the trail: with a of 100, the
                                // pixel 25 steps away gets 0.75 source and 0.25 of its current
                                // colour.
                                float srcWeight = (float)(a - loopB) / (float)a;
                                float dstWeight = 1.0f - srcWeight;
                                // The blend reads the destination, so trails from earlier pixels
                                // accumulate, while the colour painted always comes from the
                                // unmodified source.
                                ptr[3] = (byte)(dstWeight * ptr[3] + srcWeight * pSrc[3]);
                                ptr[2] = (byte)(dstWeight * ptr[2] + srcWeight * pSrc[2]);
                                ptr[1] = (byte)(dstWeight * ptr[1] + srcWeight * pSrc[1]);
                                ptr[0] = (byte)(dstWeight * ptr[0] + srcWeight * pSrc[0]);
                            }
                        }
                    }

                    pSrc += 4; pDst += 4; pFil += 4;
                }
                pSrc += scanlineOffset; pDst += scanlineOffset; pFil += scanlineOffset;
            }

            Utility.UnlockBits(dstImg, dstData);
            Utility.UnlockBits(srcImg, srcData);
            Utility.UnlockBits(filter, filData);
            // The edge map is only needed for trail lengths and is disposed once all pixels are
            // processed.
            Utility.DisposeImage(ref filter);

            return ApplyBrush(srcImg, dstImg);
        }

    }

}
