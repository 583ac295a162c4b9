/*
 * Turns a circular region inside out, so the rim of the circle appears at its centre and the
 * centre at its rim. Apply samples the source bicubically into a new bitmap for pixels inside the
 * circle, fades the outermost pixel ring, and then optionally crops to a square and fills the
 * background with Color1 before ApplyBrush. The two flags come from the shared info and are read
 * only in the final step.
 */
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
            // Bool1 crops the output to a square and Bool2 keeps the area outside the circle
            // unfilled. Color1 is that area's fill.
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
            double srcX;
            double srcY;
            double centerX = width / 2.0;
            double centerY = (double)height / 2.0;
            // The circle's radius is half the shorter side. For example, a 400×300 image gives a
            // radius of 150.
            double radius = Math.Min(centerX, centerY);
            Bitmap image = MyImage.NewImage(srcImg);
            BitmapData dstData = Utility.LockBits(image, width, height);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            int rowPadding = srcData.Stride - (width * 4);
            byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
            byte* srcPixelPtr = srcPtr;
            byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
            for (int i = 0; i < height; i++)
            {
                double dy = i - centerY;
                int j = 0;
                while (j < width)
                {
                    double x = j - centerX;
                    double distance = MyMath.Pythagoras(x, dy);
                    // Pixels outside the circle are never written and keep the new bitmap's
                    // initial content.
                    if (distance <= radius)
                    {
                        double angle = Math.Atan2(dy, x);
                        // The distance is mirrored about the circle's radius along the same angle.
                        // With radius 100, a pixel 30 from the centre samples the source 70 from
                        // the centre.
                        double mirroredRadius = radius - distance;
                        srcX = centerX + (mirroredRadius * Math.Cos(angle));
                        srcY = centerY + (mirroredRadius * Math.Sin(angle));
                        Filter.ClampBicubic(width, height, srcX, srcY, dstPtr, srcPtr, srcData.Stride);
                        // Within the last pixel of the rim, alpha is scaled by the remaining
                        // distance. At radius - 0.25, a quarter of the alpha is kept.
                        if (distance >= (radius - 1.0))
                        {
                            double edgeFraction = radius - distance;
                            dstPtr[3] = (byte)(edgeFraction * dstPtr[3]);
                        }
                    }
                    srcPixelPtr += rowPadding;
                    dstPtr += rowPadding;
                    j++;
                    srcPixelPtr += 4;
                    dstPtr += 4;
                }
            }
            Utility.UnlockBits(image, dstData);
            Utility.UnlockBits(srcImg, srcData);
            // A new bitmap is needed only when cropping to a square or when the background must be
            // filled.
            if (this.info.Bool1 || !this.info.Bool2)
            {
                Bitmap bitmap;
                int newWidth = width;
                int newHeight = height;
                if (this.info.Bool1)
                {
                    newWidth = Math.Min(width, height);
                    newHeight = newWidth;
                }
                if (this.info.Bool2)
                {
                    bitmap = MyImage.NewImage(image, newWidth, newHeight);
                }
                else
                {
                    bitmap = MyImage.NewImage(image, newWidth, newHeight, this.info.Color1);
                }
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.SmoothingMode = SmoothingMode.None;
                // The negative offset centres the old image on the smaller square. A 400×300 image
                // lands at (-50, 0), cropping 50 pixels from each side, which is exactly the
                // circle's diameter.
                graphics.DrawImage(image, (newWidth - width) / 2, (newHeight - height) / 2);
                graphics.Dispose();
                Utility.DisposeImage(ref image);
                image = bitmap;
            }
            return base.ApplyBrush(srcImg, image);
        }
    }
}
