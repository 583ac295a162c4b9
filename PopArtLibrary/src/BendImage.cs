/*
 * Bends an image into an arc by shifting each column vertically by how far a circle of the chosen
 * radius sags below its chord at that column, so the output is taller than the source by that sag.
 * Init declares the radius, transparency flag, background colour and direction list, and both
 * constructors call it before any value is written. SetParam and GetParamName drive the 24
 * presets. For list indices 2 and 3, Apply works on a copy rotated 90 degrees and turns the result
 * back by 270 degrees, so one vertical bend routine also covers the sideways cases.
 */
namespace PopArtLibrary
{
    using RenleZa;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// BendImage Class
    /// </summary>
    public class BendImage : Filter
    {
        /// <summary>
        /// Clone Method
        /// </summary>
        public override IFilter Clone()
        {
            return this.Clone(new BendImage());
        }

        /// <summary>
        /// Init Method: List1 holds a DirectionType (Polaroid stores Horizontal/Vertical, PhotosInTheSky none there).
        /// </summary>
        public override void Init()
        {
            this.effectType = EffectType.BendImage;
            // The list options are ordered Up, Down, Left, Right, Horizontal, Vertical, None,
            // which gives indices 0 to 6. Apply tests only for 0, 2 and 3 by value and treats
            // every other index the same way as 1.
            this.info.Initialize(this.effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_BendImageRadius, 4, 1, 100, LanguageItem.Radius),
                new BoolParameter(LanguageItem.DESC_BackgroundTransparent, true, LanguageItem.Transparent),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
                new ListParameter(LanguageItem.DESC_BendImageMode, 0, LanguageItem.Direction, "", false, LanguageItem.Up, LanguageItem.Down,
                    LanguageItem.Left, LanguageItem.Right, LanguageItem.Horizontal, LanguageItem.Vertical, LanguageItem.None));
        }

        /// <summary>
        /// BendImage Constructor
        /// </summary>
        public BendImage()
        {
            this.Init();
        }

        /// <summary>
        /// BendImage Constructor
        /// </summary>
        public BendImage(int radius, DirectionType directionType)
        {
            // Init runs first so the parameter set exists before Int1 and List1 are written.
            this.Init();
            this.info.Int1 = radius;
            this.info.List1 = (int)directionType;
        }

        /// <summary>
        /// GetParamCount Method
        /// </summary>
        public override int GetParamCount()
        {
            return 24;
        }

        /// <summary>
        /// SetParam Method
        /// </summary>
        public override void SetParam(int index)
        {
            // Within each direction the presets step the radius through 2, 4, ... 12, and across
            // directions they step through list indices 0 to 3. For example, index 13 gives Int1 =
            // 2 + 2*1 = 4 and List1 = 13/6 = 2.
            this.info.Int1 = 2 + 2 * (index % 6);
            this.info.List1 = index / 6;
        }

        /// <summary>
        /// GetParamName Method
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            // SetParam is called for its side effect: it overwrites Int1 and List1 on this filter,
            // so the label shows the preset's values and those values stay set afterwards.
            this.SetParam(index);
            return ((FilterParameter)this.info.listPar[0]).GetName(language) + " = " + Utility.GetDirection(language, this.info.List1) + ", " + ((FilterParameter)this.info.intPar[0]).GetName(language) + " = " + this.info.intPar[0];
        }

        /// <summary>
        /// Apply filter
        /// </summary>
        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            Bitmap img = srcImg;
            // For indices 2 and 3 a clone is rotated, so the caller's bitmap is not turned. From
            // here on, img stands for the working image.
            if ((this.info.List1 == 2) || (this.info.List1 == 3))
            {
                img = (Bitmap)srcImg.Clone();
                img.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
            int width = img.Width;
            int height = img.Height;
            double halfWidth = ((double)width) / 2.0;
            // The radius is never below half the width, which keeps the square root argument below
            // non-negative for every column.
            double bendRadius = Math.Max(halfWidth, (double)((((this.info.Int1 * (width + height)) / 2) / 4)));
            // Example: width 400, height 300 and Int1 4 give an integer radius term of 4*700/2/4 =
            // 350, so bendRadius = max(200, 350) = 350. Then sag = 350 - sqrt(122500 - 40000) ≈
            // 62.8, which truncates to 62, and dstHeight is 362.
            int sag = (int)(bendRadius - Math.Sqrt((bendRadius * bendRadius) - (halfWidth * halfWidth)));
            int dstHeight = height + sag;
            // When Bool1 is set, the background is Color1 with zero alpha. Pixels the loop never
            // writes keep this fill.
            Bitmap image = info.Bool1 ? MyImage.NewImage(srcImg, width, dstHeight, Color.FromArgb(0, info.Color1)) : MyImage.NewImage(srcImg, width, dstHeight, info.Color1);
            BitmapData dstData = Utility.LockBits(image, width, dstHeight, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = Utility.LockBits(img, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // Only the destination pointer walks the rows. The source is read through
            // ClampBilinear at computed coordinates with its own stride, so srcPtr stays at the
            // start of the bitmap.
            int dstPadding = dstData.Stride - (width * 4);
            byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
            byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
            for (int i = 0; i < dstHeight; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // colSag is 0 at the centre column and rises towards sag at the outer columns,
                    // so each column gets its own vertical displacement.
                    double x = Math.Abs(j - halfWidth);
                    double colSag = bendRadius - Math.Sqrt((bendRadius * bendRadius) - (x * x));
                    // Indices 0 and 2 push each column down by colSag, which leaves the centre at
                    // the top. All other indices start the centre sag rows down and lift the
                    // edges, producing the opposite curve. Output rows whose srcY falls outside
                    // the source stay background.
                    double srcY = ((this.info.List1 != 0) && (this.info.List1 != 2)) ? ((i - sag) + colSag) : (i - colSag);
                    if ((srcY >= 0.0) && (srcY < height))
                    {
                        ClampBilinear(width, height, (double)j, srcY, dstPtr, srcPtr, srcData.Stride);
                        // The first and last source rows are faded in proportion to how far srcY
                        // lies inside them, which softens the curved top and bottom edges. For
                        // example, srcY 0.25 keeps a quarter of the sampled alpha.
                        if (srcY < 1.0)
                        {
                            dstPtr[3] = (byte)(srcY * dstPtr[3]);
                        }
                        else if ((srcY > (height - 1.0)) && (srcY < height))
                        {
                            dstPtr[3] = (byte)((height - srcY) * dstPtr[3]);
                        }
                    }
                    dstPtr += 4;
                }
                dstPtr += dstPadding;
            }
            Utility.UnlockBits(image, dstData);
            Utility.UnlockBits(img, srcData);
            // The rotated working copy is disposed only after both bitmaps are unlocked. The
            // result is then rotated back so its orientation matches the source.
            if ((this.info.List1 == 2) || (this.info.List1 == 3))
            {
                Utility.DisposeImage(ref img);
                image.RotateFlip(RotateFlipType.Rotate270FlipNone);
            }
            return base.ApplyBrush(srcImg, image);
        }
    }
}
