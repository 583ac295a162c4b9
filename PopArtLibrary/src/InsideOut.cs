namespace PopArtLibrary
{
    using RenleZa;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    /// <summary>
    /// InsideOut Class
    /// </summary>
    public class InsideOut : Filter
    {
        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            base.effectType = EffectType.InsideOut;
            this.info.Initialize(this.effectType, false, false, true, new BoolParameter[] { new BoolParameter(LanguageItem.ScaleToSquare, true, LanguageItem.ScaleToSquareToolTip), new BoolParameter(LanguageItem.WhiteSpace, false, LanguageItem.WhiteSpaceToolTip) }, new ColorParameter[] { new ColorParameter(LanguageItem.BackColor, Color.White, LanguageItem.BackColorToolTip) });
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override IFilter Clone()
        {
            return this.Clone(new InsideOut());
        }

        /// <summary>
        /// InsideOut Constructor
        /// </summary>
        public InsideOut()
        {
            this.Init();
        }

        /// <summary>
        /// Apply
        /// </summary>
        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            double num3;
            double num4;
            double num5 = width / 2.0;
            double num6 = (double)height / 2.0;
            // Only the inscribed circle is turned inside out; pixels outside stay transparent.
            double v = Math.Min(num5, num6);
            Bitmap image = MyImage.NewImage(srcImg);
            BitmapData dstData = Utility.LockBits(image, width, height);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            int num9 = srcData.Stride - (width * 4);
            byte* numPtr = (byte*)srcData.Scan0.ToPointer();
            byte* numPtr2 = numPtr;
            byte* numPtr3 = (byte*)dstData.Scan0.ToPointer();
            for (int i = 0; i < height; i++)
            {
                double num11 = i - num6;
                int j = 0;
                while (j < width)
                {
                    double x = j - num5;
                    double num13 = MyMath.Pythagoras(x, num11);
                    if (num13 <= v)
                    {
                        double num14 = Math.Atan2(num11, x);
                        // Radius is mirrored: the centre samples the rim and the rim samples the
                        // centre, along the same angle.
                        double num15 = v - num13;
                        num3 = num5 + (num15 * Math.Cos(num14));
                        num4 = num6 + (num15 * Math.Sin(num14));
                        Filter.ClampBicubic(width, height, num3, num4, numPtr3, numPtr, srcData.Stride);
                        // The outermost pixel ring gets alpha scaled by its remaining distance for
                        // a soft circular edge.
                        if (num13 >= (v - 1.0))
                        {
                            double num16 = v - num13;
                            numPtr3[3] = (byte)(num16 * numPtr3[3]);
                        }
                    }
                    // Row padding is added every pixel, so this stepping assumes Stride equals
                    // width times 4, which holds for 32-bit pixels.
                    numPtr2 += num9;
                    numPtr3 += num9;
                    j++;
                    numPtr2 += 4;
                    numPtr3 += 4;
                }
            }
            Utility.UnlockBits(image, dstData);
            Utility.UnlockBits(srcImg, srcData);
            // ScaleToSquare crops to the centred square; WhiteSpace off fills the transparent area
            // with the back colour.
            if (this.info.Bool1 || !this.info.Bool2)
            {
                Bitmap bitmap;
                int num18 = width;
                int num19 = height;
                if (this.info.Bool1)
                {
                    num18 = Math.Min(width, height);
                    num19 = num18;
                }
                if (this.info.Bool2)
                {
                    bitmap = MyImage.NewImage(image, num18, num19);
                }
                else
                {
                    bitmap = MyImage.NewImage(image, num18, num19, this.info.Color1);
                }
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.SmoothingMode = SmoothingMode.None;
                // Negative offsets centre the old image on the smaller square.
                graphics.DrawImage(image, (int)((num18 - width) / 2), (int)((num19 - height) / 2));
                graphics.Dispose();
                Utility.DisposeImage(ref image);
                image = bitmap;
            }
            return base.ApplyBrush(srcImg, image);
        }
    }
}
