/*
 * Converts between rectangular and polar layouts. In one direction the source's columns wrap
 * around a circle and its rows run outward from the centre; in the other, rings of a circle are
 * unrolled into rows. Apply picks the direction from Bool1, samples the source bicubically into a
 * new bitmap, and then, like the other circular filters, optionally crops to a square and fills
 * the background with Color1. The four presets from SetParam combine the two directions with and
 * without the background fill.
 */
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
            // Int1 is an angle offset in degrees, and Bool1 selects the unrolling direction. Bool2
            // crops to a square, Bool3 leaves the background unfilled and Color1 is the fill.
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
            // Every preset uses no angle offset, a square crop and a white fill. Index 1 or 3
            // selects the unrolling direction, and index 0 or 1 leaves the background unfilled.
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
            // SetParam overwrites several settings on this filter, so building a label also leaves
            // that preset applied.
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
            double srcX;
            double srcY;
            double centerX = width / 2.0;
            double centerY = height / 2.0;
            // The circle's radius is half the shorter side, matching the square crop applied at
            // the end.
            double radius = Math.Min(centerX, centerY);
            // Converts Int1 from degrees to radians. It is used only in the wrapping branch below.
            double angleOffset = (info.Int1 * 3.1415926535897931) / 180.0;
            Bitmap image = MyImage.NewImage(srcImg);
            BitmapData dstData = Utility.LockBits(image, width, height);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            int rowPadding = srcData.Stride - (width * 4);
            byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
            byte* srcPixelPtr = srcPtr;
            byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
            if (this.info.Bool1)
            {
                for (int i = 0; i < height; i++)
                {
                    int j = 0;
                    while (j < width)
                    {
                        // Output row i samples at radius i/height of the circle and column j at
                        // angle j/width of a full turn, so the top row reads the centre point and
                        // the rows below unroll successive rings.
                        double y = (i * radius) / ((double)height);
                        double angle = (j * 2 * 3.1415926535897931) / ((double)width);
                        // Sine drives x and cosine drives y, so angle 0 points straight down from
                        // the centre and the angle advances towards +x.
                        srcX = centerX + (y * Math.Sin(angle));
                        srcY = centerY + (y * Math.Cos(angle));
                        Filter.ClampBicubic(width, height, srcX, srcY, dstPtr, srcPtr, srcData.Stride);
                        srcPixelPtr += rowPadding;
                        dstPtr += rowPadding;
                        j++;
                        srcPixelPtr += 4;
                        dstPtr += 4;
                    }
                }
            }
            else
            {
                for (int k = 0; k < height; k++)
                {
                    double dy = k - centerY;
                    int m = 0;
                    while (m < width)
                    {
                        double angle;
                        double x = m - centerX;
                        double distance = MyMath.Pythagoras(x, dy);
                        // Pixels outside the circle are never written and keep the new bitmap's
                        // initial content.
                        if (distance <= radius)
                        {
                            angle = angleOffset + Math.Atan2(dy, x);
                            // Atan2 returns -pi to pi; shifting negatives by 2pi keeps the column
                            // in range. An angle offset past 2pi is wrapped back by 2pi.
                            if (angle < 0.0)
                            {
                                angle += 6.2831853071795862;
                            }
                            else if (angle > 6.2831853071795862)
                            {
                                angle -= 6.2831853071795862;
                            }
                            // The angle picks the source column across the full width and the
                            // distance picks the row from top (centre) to bottom (rim). With width
                            // 401, an angle of π maps to column 200.
                            srcX = (angle * (width - 1)) / 6.2831853071795862;
                            srcY = (distance * (height - 1)) / radius;
                            Filter.ClampBicubic(width, height, srcX, srcY, dstPtr, srcPtr, srcData.Stride);
                            // Within the last pixel of the rim, alpha is scaled by the remaining
                            // distance to soften the circle's edge.
                            if (distance >= (radius - 1.0))
                            {
                                double edgeFraction = radius - distance;
                                dstPtr[3] = (byte)(edgeFraction * dstPtr[3]);
                            }
                        }
                        srcPixelPtr += rowPadding;
                        dstPtr += rowPadding;
                        m++;
                        srcPixelPtr += 4;
                        dstPtr += 4;
                    }
                }
            }
            Utility.UnlockBits(image, dstData);
            Utility.UnlockBits(srcImg, srcData);
            // A new bitmap is needed only when cropping to a square or when the background must be
            // filled.
            if (this.info.Bool2 || !this.info.Bool3)
            {
                Bitmap bitmap;
                int newWidth = width;
                int newHeight = height;
                if (this.info.Bool2)
                {
                    newWidth = Math.Min(width, height);
                    newHeight = newWidth;
                }
                if (this.info.Bool3)
                {
                    bitmap = MyImage.NewImage(image, newWidth, newHeight);
                }
                else
                {
                    bitmap = MyImage.NewImage(image, newWidth, newHeight, this.info.Color1);
                }
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.SmoothingMode = SmoothingMode.None;
                // The negative offset centres the old image on the square, cropping equal amounts
                // from the longer side. A 400×300 image lands at (-50, 0).
                graphics.DrawImage(image, (newWidth - width) / 2, (newHeight - height) / 2);
                graphics.Dispose();
                Utility.DisposeImage(ref image);
                image = bitmap;
            }
            return base.ApplyBrush(srcImg, image);
        }
    }
}
