/*
 * Adds star-shaped glints to bright areas. A copy of the source keeps only pixels whose HSL
 * lightness reaches a threshold; every other pixel becomes fully transparent. That highlight layer
 * is motion-blurred along one to four angles in four passes of decreasing blur value, and the
 * streaks are stacked on a new canvas. The canvas is blurred with a Gaussian and drawn over a
 * second copy of the source, which goes with the source to ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
    public class StarLens : Filter
    {
        private MotionBlur motionBlur = new MotionBlur();
        private GaussianBlur gaussianBlur = new GaussianBlur(8);

        #region Class

        public StarLens()
        {
            Init();
        }

        #endregion

        #region Filter

        public override void Init()
        {
            effectType = EffectType.StarLens;
            info.Initialize(effectType, false, false, true,
                new RenleZa.IntParameter[]
                {
                    new RenleZa.IntParameter(LanguageItem.p, 80, 0, 100, LanguageItem.Amount, ""),
                    new RenleZa.IntParameter(LanguageItem.L, 12, 0, 20, LanguageItem.Level, ""),
                    new RenleZa.IntParameter(LanguageItem.j, 45, 0, 90, LanguageItem.Tilt, ""),
                }, null, null,
                new RenleZa.ListParameter[]
                {
                    null,
                    new RenleZa.ListParameter(LanguageItem.Direction, 1, LanguageItem.Lines, "", new string[]{"2", "4", "6", "8"})
                }
            );
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);
            // Amount and level are reassigned after the general randomisation.
            info.Int1 = Utility.Rand(rand, 50, 51);
            info.Int2 = Utility.Rand(rand, 10, 9);
        }

        public override IFilter Clone()
        {
            return base.Clone(new StarLens());
        }

        public override int GetParamCount()
        {
            return 8;
        }

        public override void SetParam(int index)
        {
            // All eight presets use amount 80 and level 12. Even indices give tilt 0 and odd ones
            // 45, while index / 2 selects 2, 4, 6 or 8 lines. Index 5 therefore means tilt 45 with
            // 6 lines.
            info.Int1 = 80;
            info.Int2 = 12;
            info.Int3 = index % 2 == 0 ? 0 : 45;

            info.List2 = index / 2;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 3) + ", " + info.listPar[1].Text(language);
        }

        #endregion

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int p = info.Int1;
            // Level 0 to 20 maps to a lightness threshold from 0.9 to 1.0; the default 12 gives
            // 0.96.
            double light = (900.0 + info.Int2 * 5.0) / 1000.0;
            int a = info.Int3;
            int l = info.List2;

            // The highlight mask is built on this copy, so srcImg itself stays unchanged for the
            // later copy and ApplyBrush.
            Bitmap bitmap = (Bitmap)srcImg.Clone();
            int width = bitmap.Width, height = bitmap.Height;
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // Bytes of row padding skipped after each scanline, since the buffer is locked as four
            // bytes per pixel.
            int scanlineOffset = bitmapData.Stride - width * 4;

            #region Light

            byte* pixel = (byte*)bitmapData.Scan0.ToPointer();
            for (int y = 0; y < height; y++, pixel += scanlineOffset)
            {
                for (int x = 0; x < width; x++, pixel += 4)
                {
                    RenleZa.RGB rgb = new RenleZa.RGB(pixel[2], pixel[1], pixel[0]);
                    HSL hsl = new HSL();
                    ColorSpaceConverter.RGB2HSL(rgb, hsl);
                    // Pixels below the threshold become white with alpha 0, so only the brightest
                    // parts remain visible to the blurs that follow.
                    if (hsl.L < light)
                    {
                        hsl.L = 1.0;
                        ColorSpaceConverter.HSL2RGB(hsl, rgb);
                        pixel[3] = 0;
                        pixel[2] = rgb.Red;
                        pixel[1] = rgb.Green;
                        pixel[0] = rgb.Blue;
                    }
                }
            }

            bitmap.UnlockBits(bitmapData);

            #endregion

            Bitmap secondImg = (Bitmap)srcImg.Clone();
            Graphics g2 = Graphics.FromImage(secondImg);
            // Divisors for the blur value; with amount 80, motionBlur.info.Int2 takes 80, 40, 20
            // and 10 across the passes.
            int[] coef = new int[] { 1, 2, 4, 8 };

            Bitmap third = MyImage.NewImage(srcImg);
            Graphics g3 = Graphics.FromImage(third);

            for (int loop = 0; loop < coef.Length; loop++)
            {
                Bitmap alpha = null;
                Bitmap beta = null;
                Bitmap gamma = null;
                Bitmap delta = null;

                motionBlur.info.Int2 = p / coef[loop];
                motionBlur.info.Int1 = a;
                // Each streak is blurred twice: first into a new bitmap from the highlight layer,
                // then again by reference.
                alpha = motionBlur.Apply(bitmap); motionBlur.Apply(ref alpha);

                // l adds zero to three further angles so that all angles split 180 degrees evenly.
                // That means +90 for l 1, +60 and +120 for l 2, and +45, +90 and +135 for l 3.
                if (l != 0)
                {
                    if (l == 1)
                    {
                        motionBlur.info.Int1 = a + 90;
                        beta = motionBlur.Apply(bitmap); motionBlur.Apply(ref beta);
                    }
                    else if (l == 2)
                    {
                        motionBlur.info.Int1 = a + 60;
                        beta = motionBlur.Apply(bitmap); motionBlur.Apply(ref beta);
                        motionBlur.info.Int1 = a + 120;
                        gamma = motionBlur.Apply(bitmap); motionBlur.Apply(ref gamma);
                    }
                    else if (l == 3)
                    {
                        motionBlur.info.Int1 = a + 45;
                        beta = motionBlur.Apply(bitmap); motionBlur.Apply(ref beta);
                        motionBlur.info.Int1 = a + 90;
                        gamma = motionBlur.Apply(bitmap); motionBlur.Apply(ref gamma);
                        motionBlur.info.Int1 = a + 135;
                        delta = motionBlur.Apply(bitmap); motionBlur.Apply(ref delta);
                    }
                }

                // Pass loop draws its streaks loop + 1 times, so the last pass, with the smallest
                // blur value, is stacked four times and the first pass once.
                for (int r = 0; r <= loop; r++)
                {
                    if (alpha != null) g3.DrawImage(alpha, 0, 0);
                    if (beta != null) g3.DrawImage(beta, 0, 0);
                    if (gamma != null) g3.DrawImage(gamma, 0, 0);
                    if (delta != null) g3.DrawImage(delta, 0, 0);
                }
                Utility.DisposeImage(ref alpha);
                Utility.DisposeImage(ref beta);
                Utility.DisposeImage(ref gamma);
                Utility.DisposeImage(ref delta);
            }
            Utility.DisposeImage(ref bitmap);
            g3.Dispose();
            g3 = null;

            // Softens the stacked streaks before they are drawn over the unmodified second copy.
            gaussianBlur.Apply(ref third);
            g2.DrawImage(third, 0, 0);

            Utility.DisposeImage(ref third);
            g2.Dispose();
            g2 = null;

            return ApplyBrush(srcImg, secondImg);
        }
    }

}
