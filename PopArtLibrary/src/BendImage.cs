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
            this.info.Int1 = 2 + 2 * (index % 6);
            this.info.List1 = index / 6;
        }

        /// <summary>
        /// GetParamName Method
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            this.SetParam(index);
            return ((FilterParameter)this.info.listPar[0]).GetName(language) + " = " + Utility.GetDirection(language, this.info.List1) + ", " + ((FilterParameter)this.info.intPar[0]).GetName(language) + " = " + this.info.intPar[0];
        }

        /// <summary>
        /// Apply filter
        /// </summary>
        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            Bitmap img = srcImg;
            // Directions 2 and 3 rotate the source a quarter turn so one vertical bend routine
            // covers both axes; the result is turned back at the end.
            if ((this.info.List1 == 2) || (this.info.List1 == 3))
            {
                img = (Bitmap)srcImg.Clone();
                img.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
            int width = img.Width;
            int height = img.Height;
            // Half the width; the curve's horizontal offset is measured from this centre column.
            double num3 = ((double)width) / 2.0;
            // Bend radius grows with Int1 but never falls below half the width, so the square root
            // below stays real. Example: width 400, height 200, Int1 2 gives 2*600/2/4 = 150,
            // raised to 200.
            double num4 = Math.Max(num3, (double)((((this.info.Int1 * (width + height)) / 2) / 4)));
            // Sag depth of the arc at the edges, added to the output height. With radius 200 and
            // half width 200 this is 200; with radius 300 it is about 76.
            int num5 = (int)(num4 - Math.Sqrt((num4 * num4) - (num3 * num3)));
            int num6 = width;
            int num7 = height + num5;
            Bitmap image = info.Bool1 ? MyImage.NewImage(srcImg, num6, num7, Color.FromArgb(0, info.Color1)) : MyImage.NewImage(srcImg, num6, num7, info.Color1);
            BitmapData dstData = Utility.LockBits(image, num6, num7, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = Utility.LockBits(img, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int num8 = dstData.Stride - (num6 * 4);
            byte* numPtr = (byte*)dstData.Scan0.ToPointer();
            byte* numPtr2 = (byte*)srcData.Scan0.ToPointer();
            for (int i = 0; i < num7; i++)
            {
                for (int j = 0; j < num6; j++)
                {
                    double x = Math.Abs((double)(j - num3));
                    double num13 = num4 - Math.Sqrt((num4 * num4) - (x * x));
                    // Directions 0 and 2 shift each column down by its sag, the others shift it up
                    // from the bottom, giving the opposite curvature.
                    double num14 = ((this.info.List1 != 0) && (this.info.List1 != 2)) ? ((i - num5) + num13) : (i - num13);
                    if ((num14 >= 0.0) && (num14 < height))
                    {
                        ClampBilinear(width, height, (double)j, num14, numPtr, numPtr2, srcData.Stride);
                        // Fade alpha over the first and last source row so the bent edges are
                        // antialiased instead of cut hard.
                        if (num14 < 1.0)
                        {
                            numPtr[3] = (byte)(num14 * numPtr[3]);
                        }
                        else if ((num14 > (height - 1.0)) && (num14 < height))
                        {
                            numPtr[3] = (byte)((height - num14) * numPtr[3]);
                        }
                    }
                    numPtr += 4;
                }
                numPtr += num8;
            }
            Utility.UnlockBits(image, dstData);
            Utility.UnlockBits(img, srcData);
            if ((this.info.List1 == 2) || (this.info.List1 == 3))
            {
                // Only the rotated copy is disposed here; in the other directions img is the
                // caller's bitmap.
                Utility.DisposeImage(ref img);
                image.RotateFlip(RotateFlipType.Rotate270FlipNone);
            }
            return base.ApplyBrush(srcImg, image);
        }
    }
}
