/*
 * Resizes an image's canvas while keeping a protected rectangle at its original pixel scale,
 * resampling the bands between that rectangle and the new canvas edges from the matching bands of
 * the source. All geometry is stored as percentages of the image in the four-row points array of
 * the base filter info: horizontal canvas bounds, vertical canvas bounds, the rectangle's origin
 * and its size. The property setters and SetRectangle keep those values consistent, so the canvas
 * encloses the rectangle. Apply converts them to pixels, builds a working bitmap that may be
 * larger than the source, fills it pixel by pixel and, outside preview, crops it to the canvas.
 */
namespace PopArtLibrary
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using RenleZa;

    public class ContentAwareScale : Filter
    {
        /// <summary>
        /// Smallest width or height, in percent of the image, that the protected rectangle may
        /// have; enforced by the RedRect setter and SetRectangle.
        /// </summary>
        private float minSize = 1f;

        public ContentAwareScale()
        {
            this.Init();
        }

        public override void Init()
        {
            base.effectType = EffectType.ContentAwareScale;
            // Rows 0 and 1 hold the horizontal and vertical canvas bounds, and rows 2 and 3 hold
            // the rectangle's origin and size, all in percent.
            PointF[,] points = new PointF[4, 1];
            this.InitPoints(points);
            base.info.points = points;
            base.info.Initialize(base.effectType, false, false, true);
        }

        /// <summary>
        /// Resets the array already held by the filter info in place, rather than replacing it.
        /// </summary>
        public void InitPoints()
        {
            this.InitPoints(base.info.points);
        }

        private void InitPoints(PointF[,] points)
        {
            // Defaults give a canvas equal to the image (0 to 100 on both axes) and a rectangle 30
            // wide and 90 high starting at (35, 5).
            points[0, 0] = new PointF(0f, 100f);
            points[1, 0] = new PointF(0f, 100f);
            points[2, 0] = new PointF(35f, 5f);
            points[3, 0] = new PointF(30f, 90f);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            // Percent bounds become pixels by truncation toward zero; X1 = 0 and X2 = 100 give
            // left = 0 and right = width, which is the unchanged case tested below.
            int left = (int) ((this.X1 * width) / 100f);
            int right = (int) ((this.X2 * width) / 100f);
            int top = (int) ((this.Y1 * height) / 100f);
            int bottom = (int) ((this.Y2 * height) / 100f);
            if (((left == 0) && (right == width)) && ((top == 0) && (bottom == height)))
            {
                return (Bitmap) srcImg.Clone();
            }
            RectangleF redRect = this.RedRect;
            float rectWidth = (redRect.Width * width) / 100f;
            float rectHeight = (redRect.Height * height) / 100f;
            float rectLeft = (redRect.X * width) / 100f;
            float rectRight = rectLeft + rectWidth;
            float rectTop = (redRect.Y * height) / 100f;
            float rectBottom = rectTop + rectHeight;
            // The working bitmap starts at the source size. offsetX and offsetY are where the
            // source's top-left corner lands inside it.
            int unscaledWidth = width;
            int unscaledHeight = height;
            int offsetX = 0;
            int offsetY = 0;
            // Negative or past-edge bounds enlarge the working bitmap. Example: width 200, X1 =
            // -10 gives left = -20, so the working width becomes 220 and the source is drawn
            // offset by offsetX = 20.
            if (((left < 0) || (right > width)) || ((top < 0) || (bottom > height)))
            {
                if (left < 0)
                {
                    unscaledWidth -= left;
                }
                if (top < 0)
                {
                    unscaledHeight -= top;
                }
                if (right > width)
                {
                    unscaledWidth += right - width;
                }
                if (bottom > height)
                {
                    unscaledHeight += bottom - height;
                }
                // Shifting moves the canvas and the rectangle into working-bitmap coordinates, so
                // left and top are not negative from here on.
                if (left < 0)
                {
                    offsetX = -left;
                    rectLeft -= left;
                    rectRight = rectLeft + rectWidth;
                    right -= left;
                    left = 0;
                }
                if (top < 0)
                {
                    offsetY = -top;
                    rectTop -= top;
                    rectBottom = rectTop + rectHeight;
                    bottom -= top;
                    top = 0;
                }
                if (right > unscaledWidth)
                {
                    right = unscaledWidth;
                }
                if (bottom > unscaledHeight)
                {
                    bottom = unscaledHeight;
                }
            }
            // The left band maps destination columns [left, rectLeft] onto source columns [0,
            // rectLeft - offsetX]. Example: width 200 and rectangle X 35 give rectLeft 70; X1 = 10
            // gives left 20, so leftScale = 70 / 50 = 1.4, column 20 samples source 0 and column
            // 70 samples 70. The top band works the same way.
            float leftScale = (rectLeft - offsetX) / (rectLeft - left);
            float topScale = (rectTop - offsetY) / (rectTop - top);
            // Right band maps destination [rectRight, right] back to source [rectRight - offsetX, width]; the
            // bottom band does the same with heights.
            float rightScale = ((width + offsetX) - rectRight) / (right - rectRight);
            float bottomScale = ((height + offsetY) - rectBottom) / (bottom - rectBottom);
            // Pixels outside the canvas bounds are not written by the loop, so they keep whatever
            // NewImage produced; in preview they stay in the returned bitmap.
            Bitmap bitmap = MyImage.NewImage(srcImg, unscaledWidth, unscaledHeight);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            BitmapData dstData = bitmap.LockBits(new Rectangle(0, 0, unscaledWidth, unscaledHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // Bytes to skip at the end of each destination row; 32 bpp ARGB uses 4 bytes per
            // pixel.
            int dstPadding = dstData.Stride - (unscaledWidth * 4);
            unsafe
            {
                byte* srcPtr = (byte*) srcData.Scan0.ToPointer();
                byte* dstPtr = (byte*) dstData.Scan0.ToPointer();
                for (int i = 0; i < unscaledHeight; i++)
                {
                    for (int j = 0; j < unscaledWidth; j++)
                    {
                        // Both bounds are inclusive, so column right and row bottom are filled
                        // when they fall inside the working bitmap.
                        if (((j >= left) && (j <= right)) && ((i >= top) && (i <= bottom)))
                        {
                            // Outside the rectangle, an axis is remapped only if it lies in a
                            // band. An axis within the rectangle's span keeps its source
                            // coordinate minus the offset, so side bands stretch in one direction
                            // and corners in both.
                            if (((j < rectLeft) || (j > rectRight)) || ((i < rectTop) || (i > rectBottom)))
                            {
                                float x = j - offsetX;
                                float y = i - offsetY;
                                if (j < rectLeft)
                                {
                                    x = (j - left) * leftScale;
                                }
                                else if (j > rectRight)
                                {
                                    x = (rectRight - offsetX) + ((j - rectRight) * rightScale);
                                }
                                if (i < rectTop)
                                {
                                    y = (i - top) * topScale;
                                }
                                else if (i > rectBottom)
                                {
                                    y = (rectBottom - offsetY) + ((i - rectBottom) * bottomScale);
                                }
                                // The mapped coordinate is fractional, so it is resampled
                                // bicubically; the current destination pointer and the source
                                // stride are passed along.
                                ClampBicubic(width, height, x, y, dstPtr, srcPtr, srcData.Stride);
                            }
                            else if (((j >= offsetX) && (i >= offsetY)) && (((j - offsetX) < width) && ((i - offsetY) < height)))
                            {
                                // Inside the rectangle, pixels are copied 1:1 in B, G, R, A byte
                                // order. Rectangle cells that fall in the area added around the
                                // source are left unwritten.
                                byte* srcPixel = (srcPtr + ((i - offsetY) * srcData.Stride)) + ((j - offsetX) * 4);
                                dstPtr[3] = srcPixel[3];
                                dstPtr[2] = srcPixel[2];
                                dstPtr[1] = srcPixel[1];
                                dstPtr[0] = srcPixel[0];
                            }
                        }
                        // Advances for skipped pixels too, so the pointer stays aligned with
                        // column j.
                        dstPtr += 4;
                    }
                    dstPtr += dstPadding;
                }
            }
            // Both bitmaps are unlocked before the Graphics crop, which reads from the working
            // bitmap.
            Utility.UnlockBits(srcImg, srcData);
            Utility.UnlockBits(bitmap, dstData);
            // Preview keeps the full working bitmap; the final result is cropped to the canvas
            // from (left, top) to (right, bottom).
            if (!base.isPreview)
            {
                // The output is right - left by bottom - top pixels, the same size GetSize
                // reports.
                width = right - left;
                height = bottom - top;
                Bitmap image = MyImage.NewImage(srcImg, width, height);
                Graphics graphics = Graphics.FromImage(image);
                // Drawing at (-left, -top) places the canvas's top-left corner at the origin of
                // the cropped image.
                graphics.DrawImage(bitmap, -left, -top);
                graphics.Dispose();
                Utility.DisposeImage(ref bitmap);
                bitmap = image;
            }
            return bitmap;
        }

        public override IFilter Clone()
        {
            return base.Clone(new ContentAwareScale());
        }

        /// <summary>
        /// Moves part of the protected rectangle to (x, y), in percent. Indices 4 and 5 are the
        /// left and right edges, 6 and 7 the top and bottom, 8 to 11 the corners that combine them,
        /// and 12 moves the whole rectangle's origin. Other indices change nothing, but the
        /// rectangle still passes through the setter.
        /// </summary>
        public void SetRectangle(int index, float x, float y)
        {
            RectangleF redRect = this.RedRect;
            RectangleF tothis = this.RedRect;
            switch (index)
            {
                // Moving the left edge keeps the right edge fixed. Example: X 35 and width 30
                // (right edge 65) dragged to x = 40 give width 25; dragged to x = 70, the width
                // bottoms out at minSize.
                case 4:
                case 8:
                case 10:
                {
                    float minX = Math.Max(0f, this.X1);
                    float maxX = Math.Min(100f, this.X2);
                    tothis.X = Utility.Clamp(x, minX, maxX);
                    tothis.Width = Math.Max(this.minSize, redRect.Width - (tothis.X - redRect.X));
                    break;
                }
            }
            switch (index)
            {
                case 5:
                case 9:
                case 11:
                    // x is the new absolute right edge, so the width is its distance from the
                    // origin, but at least minSize.
                    tothis.Width = Math.Max(this.minSize, x - tothis.X);
                    break;
            }
            switch (index)
            {
                case 6:
                case 8:
                case 9:
                {
                    float minY = Math.Max(0f, this.Y1);
                    float maxY = Math.Min(100f, this.Y2);
                    tothis.Y = Utility.Clamp(y, minY, maxY);
                    tothis.Height = Math.Max(this.minSize, redRect.Height - (tothis.Y - redRect.Y));
                    break;
                }
            }
            switch (index)
            {
                case 7:
                case 10:
                case 11:
                    tothis.Height = Math.Max(this.minSize, y - tothis.Y);
                    break;
            }
            if (index == 12)
            {
                tothis.X = x;
                tothis.Y = y;
            }
            // The setter may still reject or clip this rectangle.
            this.RedRect = tothis;
        }

        /// <summary>
        /// Index 0 to 3 sets X1, X2, Y1 or Y2; any other index does nothing.
        /// </summary>
        public void SetXY(int index, float value)
        {
            if (index == 0)
            {
                this.X1 = value;
            }
            else if (index == 1)
            {
                this.X2 = value;
            }
            else if (index == 2)
            {
                this.Y1 = value;
            }
            else if (index == 3)
            {
                this.Y2 = value;
            }
        }

        public RectangleF RedRect
        {
            get => 
                new RectangleF(base.info.points[2, 0].X, base.info.points[2, 0].Y, base.info.points[3, 0].X, base.info.points[3, 0].Y);
            set
            {
                // A rectangle lying wholly outside the region shared by the image (0 to 100) and
                // the canvas is ignored. Otherwise it is clipped to that region, and its size is
                // raised to at least minSize.
                RectangleF tof = value;
                float minX = Math.Max(0f, this.X1);
                float minY = Math.Max(0f, this.Y1);
                float maxX = Math.Min(100f, this.X2);
                float maxY = Math.Min(100f, this.Y2);
                if (((tof.X + tof.Width) <= minX) || (tof.X >= maxX))
                {
                    return;
                }
                if (((tof.Y + tof.Height) <= minY) || (tof.Y >= maxY))
                {
                    return;
                }
                RectangleF rect = new RectangleF(minX, minY, maxX - minX, maxY - minY);
                tof.Intersect(rect);
                base.info.points[2, 0].X = tof.X;
                base.info.points[2, 0].Y = tof.Y;
                base.info.points[3, 0].X = Math.Max(this.minSize, tof.Width);
                base.info.points[3, 0].Y = Math.Max(this.minSize, tof.Height);
            }
        }

        /// <summary>
        /// Row 0 stores both horizontal canvas bounds: X1 in X and X2 in Y. X1 ranges from -100 (a
        /// full image width added on the left) up to the rectangle's left edge, so the canvas never
        /// cuts into the rectangle.
        /// </summary>
        public float X1
        {
            get => 
                base.info.points[0, 0].X;
            set => 
                base.info.points[0, 0].X = Utility.Clamp(value, -100f, this.RedRect.X);
        }

        /// <summary>
        /// X2 ranges from the rectangle's right edge up to 200.
        /// </summary>
        public float X2
        {
            get => 
                base.info.points[0, 0].Y;
            set => 
                base.info.points[0, 0].Y = Utility.Clamp(value, this.RedRect.Right, 200f);
        }

        /// <summary>
        /// Row 1 holds Y1 in X and Y2 in Y, with the same ranges as the horizontal pair.
        /// </summary>
        public float Y1
        {
            get => 
                base.info.points[1, 0].X;
            set => 
                base.info.points[1, 0].X = Utility.Clamp(value, -100f, this.RedRect.Y);
        }

        public float Y2
        {
            get => 
                base.info.points[1, 0].Y;
            set => 
                base.info.points[1, 0].Y = Utility.Clamp(value, this.RedRect.Bottom, 200f);
        }

        /// <summary>
        /// Predicts the size Apply returns outside preview, using the same truncating conversion.
        /// Example: width 200 with X1 = -10 and X2 = 110 gives -20 to 220, a width of 240.
        /// </summary>
        public Size GetSize(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            int left = (int) ((this.X1 * width) / 100f);
            int right = (int) ((this.X2 * width) / 100f);
            int top = (int) ((this.Y1 * height) / 100f);
            int bottom = (int) ((this.Y2 * height) / 100f);
            width = right - left;
            height = bottom - top;
            return new Size(width, height);
        }
    }
}
