namespace PopArtLibrary
{
    using RenleZa;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    /// <summary>
    /// PolarCoordinates Class
    /// </summary>
    public class PolarCoordinates : Filter
    {
        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            base.effectType = EffectType.PolarCoordinates;
            this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.Angle, 0, 0, 360, LanguageItem.Degrees, ""), null, null, null, new BoolParameter(LanguageItem.RectangleToPolar, false, LanguageItem.RectangleToPolarToolTip), new BoolParameter(LanguageItem.ScaleToSquare, true, LanguageItem.ScaleToSquareToolTip), new BoolParameter(LanguageItem.WhiteSpace, true, LanguageItem.WhiteSpaceToolTip), null, new ColorParameter(LanguageItem.BackColor, Color.White, LanguageItem.BackColorToolTip), null, null, null, null);
        }

        /// <summary>
        /// PolarCoordinates Clone
        /// </summary>
        public override IFilter Clone()
        {
            return this.Clone(new PolarCoordinates());
        }

        /// <summary>
        /// GetParamCount
        /// </summary>
        public override int GetParamCount()
        {
            return 4;
        }

        /// <summary>
        /// SetParam Method
        /// </summary>
        public override void SetParam(int index)
        {
            this.info.Int1 = 0;
            this.info.Bool1 = (index == 1) || (index == 3);
            this.info.Bool2 = true;
            this.info.Bool3 = (index == 0) || (index == 1);
            this.info.Color1 = Color.White;
        }

        /// <summary>
        /// GetParamName Method
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            this.SetParam(index);
            return this.info.TextInt1Bool1(language, 1, 1);
        }

        /// <summary>
        /// PolarCoordinates Constructor
        /// </summary>
        public PolarCoordinates()
        {
            this.Init();
        }

        /// <summary>
        /// Apply Filter
        /// </summary>
        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            double num3;
            double num4;
            double num5 = width / 2.0;
            double num6 = height / 2.0;
            double v = Math.Min(num5, num6);
            // Angle setting in radians, added to every polar angle to rotate the unwrap.
            double num8 = (info.Int1 * 3.1415926535897931) / 180.0;
            Bitmap image = MyImage.NewImage(srcImg);
            BitmapData dstData = Utility.LockBits(image, width, height);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            int num9 = srcData.Stride - (width * 4);
            byte* numPtr = (byte*)srcData.Scan0.ToPointer();
            byte* numPtr2 = numPtr;
            byte* numPtr3 = (byte*)dstData.Scan0.ToPointer();
            // Bool1 maps rectangle to polar: rows become radius up to the inscribed circle,
            // columns a full turn of angle.
            if (this.info.Bool1)
            {
                for (int i = 0; i < height; i++)
                {
                    int j = 0;
                    while (j < width)
                    {
                        // Row 0 samples the centre, the last row nearly the inscribed radius.
                        double y = (i * v) / ((double)height);
                        double num14 = (j * 2 * 3.1415926535897931) / ((double)width);
                        num3 = num5 + (y * Math.Sin(num14));
                        num4 = num6 + (y * Math.Cos(num14));
                        Filter.ClampBicubic(width, height, num3, num4, numPtr3, numPtr, srcData.Stride);
                        // Row padding is added per pixel, valid only because 32-bit rows carry no
                        // padding.
                        numPtr2 += num9;
                        numPtr3 += num9;
                        j++;
                        numPtr2 += 4;
                        numPtr3 += 4;
                    }
                }
            }
            else
            {
                for (int k = 0; k < height; k++)
                {
                    double num15 = k - num6;
                    int m = 0;
                    while (m < width)
                    {
                        double num16;
                        double x = m - num5;
                        double num18 = MyMath.Pythagoras(x, num15);
                        if (num18 <= v)
                        {
                            // Polar to rectangle: angle picks the source column and radius the
                            // source row.
                            num16 = num8 + Math.Atan2(num15, x);
                            // Atan2 returns -pi to pi; shifting negatives by 2pi keeps the column
                            // in range. An angle offset past 2pi is wrapped back by 2pi.
                            if (num16 < 0.0)
                            {
                                num16 += 6.2831853071795862;
                            }
                            else if (num16 > 6.2831853071795862)
                            {
                                num16 -= 6.2831853071795862;
                            }
                            num3 = (num16 * (width - 1)) / 6.2831853071795862;
                            num4 = (num18 * (height - 1)) / v;
                            Filter.ClampBicubic(width, height, num3, num4, numPtr3, numPtr, srcData.Stride);
                            // Soft alpha edge over the last pixel of the circle, as in InsideOut.
                            if (num18 >= (v - 1.0))
                            {
                                double num19 = v - num18;
                                numPtr3[3] = (byte)(num19 * numPtr3[3]);
                            }
                        }
                        numPtr2 += num9;
                        numPtr3 += num9;
                        m++;
                        numPtr2 += 4;
                        numPtr3 += 4;
                    }
                }
            }
            Utility.UnlockBits(image, dstData);
            Utility.UnlockBits(srcImg, srcData);
            // ScaleToSquare crops to the centred square; WhiteSpace off paints the back colour
            // behind it.
            if (this.info.Bool2 || !this.info.Bool3)
            {
                Bitmap bitmap;
                int num21 = width;
                int num22 = height;
                if (this.info.Bool2)
                {
                    num21 = Math.Min(width, height);
                    num22 = num21;
                }
                if (this.info.Bool3)
                {
                    bitmap = MyImage.NewImage(image, num21, num22);
                }
                else
                {
                    bitmap = MyImage.NewImage(image, num21, num22, this.info.Color1);
                }
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.SmoothingMode = SmoothingMode.None;
                graphics.DrawImage(image, (int)((num21 - width) / 2), (int)((num22 - height) / 2));
                graphics.Dispose();
                Utility.DisposeImage(ref image);
                image = bitmap;
            }
            return base.ApplyBrush(srcImg, image);
        }
    }
}
