namespace PopArtLibrary
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using RenleZa;

    /// <summary>
    /// Filter that maps the source onto a new canvas whose edges (X1, X2, Y1, Y2, in percent of the
    /// source size) may lie outside it; pixels inside RedRect are copied unscaled and only the
    /// bands around it are resampled.
    /// </summary>
    public class ContentAwareScale : Filter
    {
        private float minSize = 1f;

        public ContentAwareScale()
        {
            this.Init();
        }

        public override void Init()
        {
            base.effectType = EffectType.ContentAwareScale;
            PointF[,] points = new PointF[4, 1];
            this.InitPoints(points);
            base.info.points = points;
            base.info.Initialize(base.effectType, false, false, true);
        }

        public void InitPoints()
        {
            this.InitPoints(base.info.points);
        }

        /// <summary>
        /// Storage layout: [0] holds X1/X2, [1] holds Y1/Y2, [2] holds the protected rectangle's
        /// X/Y and [3] its width/height, all in percent. Defaults give canvas 0–100 and a rectangle
        /// from 35% to 65% horizontally and 5% to 95% vertically.
        /// </summary>
        private void InitPoints(PointF[,] points)
        {
            points[0, 0] = new PointF(0f, 100f);
            points[1, 0] = new PointF(0f, 100f);
            points[2, 0] = new PointF(35f, 5f);
            points[3, 0] = new PointF(30f, 90f);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            int left = (int) ((this.X1 * width) / 100f);
            int num3 = (int) ((this.X2 * width) / 100f);
            int num4 = (int) ((this.Y1 * height) / 100f);
            int num5 = (int) ((this.Y2 * height) / 100f);
            // Canvas equal to the source means nothing moves, so a copy is returned without
            // resampling.
            if (((left == 0) && (num3 == width)) && ((num4 == 0) && (num5 == height)))
            {
                return (Bitmap) srcImg.Clone();
            }
            RectangleF redRect = this.RedRect;
            float num6 = (redRect.Width * width) / 100f;
            float num7 = (redRect.Height * height) / 100f;
            float num8 = (redRect.X * width) / 100f;
            float num9 = num8 + num6;
            float num10 = (redRect.Y * height) / 100f;
            float num11 = num10 + num7;
            int unscaledWidth = width;
            int unscaledHeight = height;
            int num14 = 0;
            int num15 = 0;
            // Negative or past-edge bounds enlarge the working bitmap. Example: width 200, X1 =
            // -10 gives left = -20, so the working width becomes 220 and the source is drawn
            // offset by num14 = 20.
            if (((left < 0) || (num3 > width)) || ((num4 < 0) || (num5 > height)))
            {
                if (left < 0)
                {
                    unscaledWidth -= left;
                }
                if (num4 < 0)
                {
                    unscaledHeight -= num4;
                }
                if (num3 > width)
                {
                    unscaledWidth += num3 - width;
                }
                if (num5 > height)
                {
                    unscaledHeight += num5 - height;
                }
                // Shifts the protected rectangle and right/bottom bounds by the same offset so
                // everything is measured in working-bitmap coordinates with the canvas starting at
                // 0.
                if (left < 0)
                {
                    num14 = -left;
                    num8 -= left;
                    num9 = num8 + num6;
                    num3 -= left;
                    left = 0;
                }
                if (num4 < 0)
                {
                    num15 = -num4;
                    num10 -= num4;
                    num11 = num10 + num7;
                    num5 -= num4;
                    num4 = 0;
                }
                if (num3 > unscaledWidth)
                {
                    num3 = unscaledWidth;
                }
                if (num5 > unscaledHeight)
                {
                    num5 = unscaledHeight;
                }
            }
            // Scale factors for each band: source span outside the rectangle divided by
            // destination span. Example: rectangle starts at 70 px, source origin at 0, canvas
            // left at 0 after a 20 px shift gives (90 - 20) / 90 ≈ 0.78, so the left band is
            // squeezed into more pixels. A band of zero destination width makes the divisor zero.
            float num16 = (num8 - num14) / ((float) (num8 - left));
            float num17 = (num10 - num15) / ((float) (num10 - num4));
            // Right band maps destination [num9, num3] back to source [num9 - num14, width]; the
            // bottom band does the same with heights.
            float num18 = ((width + num14) - num9) / ((float) (num3 - num9));
            float num19 = ((height + num15) - num11) / ((float) (num5 - num11));
            Bitmap bitmap = MyImage.NewImage(srcImg, unscaledWidth, unscaledHeight);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            BitmapData dstData = bitmap.LockBits(new Rectangle(0, 0, unscaledWidth, unscaledHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // Padding bytes at the end of each destination row, skipped after the inner loop; 4
            // bytes per pixel because the destination is locked as 32bpp ARGB.
            int num20 = dstData.Stride - (unscaledWidth * 4);
            unsafe
            {
                byte* numPtr = (byte*) srcData.Scan0.ToPointer();
                byte* numPtr2 = (byte*) dstData.Scan0.ToPointer();
                for (int i = 0; i < unscaledHeight; i++)
                {
                    for (int j = 0; j < unscaledWidth; j++)
                    {
                        // Pixels outside the canvas are left untouched; in preview mode they stay
                        // visible in the enlarged bitmap.
                        if (((j >= left) && (j <= num3)) && ((i >= num4) && (i <= num5)))
                        {
                            // Outside the protected rectangle on either axis: that axis is
                            // resampled while the other axis keeps the unscaled offset when it
                            // falls within the rectangle's span.
                            if (((j < num8) || (j > num9)) || ((i < num10) || (i > num11)))
                            {
                                float x = j - num14;
                                float y = i - num15;
                                if (j < num8)
                                {
                                    x = (j - left) * num16;
                                }
                                else if (j > num9)
                                {
                                    // Right band starts at the rectangle's right edge in source
                                    // coordinates, so the rectangle and band meet without a seam.
                                    x = (num9 - num14) + ((j - num9) * num18);
                                }
                                if (i < num10)
                                {
                                    y = (i - num4) * num17;
                                }
                                else if (i > num11)
                                {
                                    y = (num11 - num15) + ((i - num11) * num19);
                                }
                                ClampBicubic(width, height, x, y, numPtr2, numPtr, srcData.Stride);
                            }
                            else if (((j >= num14) && (i >= num15)) && (((j - num14) < width) && ((i - num15) < height)))
                            {
                                // Source is read as 4 bytes per pixel, which relies on
                                // Utility.LockBits yielding a 32-bit layout.
                                byte* numPtr3 = (numPtr + ((i - num15) * srcData.Stride)) + ((j - num14) * 4);
                                numPtr2[3] = numPtr3[3];
                                numPtr2[2] = numPtr3[2];
                                numPtr2[1] = numPtr3[1];
                                numPtr2[0] = numPtr3[0];
                            }
                        }
                        numPtr2 += 4;
                    }
                    numPtr2 += num20;
                }
            }
            Utility.UnlockBits(srcImg, srcData);
            Utility.UnlockBits(bitmap, dstData);
            // Preview keeps the full working bitmap; the final result is cropped to the canvas
            // from (left, num4) to (num3, num5).
            if (!base.isPreview)
            {
                width = num3 - left;
                height = num5 - num4;
                Bitmap image = MyImage.NewImage(srcImg, width, height);
                Graphics graphics = Graphics.FromImage(image);
                graphics.DrawImage(bitmap, -left, -num4);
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
        /// Index selects the handle being dragged: 4/5 left/right edge, 6/7 top/bottom, 8–11
        /// corners, 12 moves the whole rectangle. Left/top drags keep the opposite edge fixed by
        /// shrinking width or height, never below minSize.
        /// </summary>
        public void SetRectangle(int index, float x, float y)
        {
            RectangleF redRect = this.RedRect;
            RectangleF tothis = this.RedRect;
            switch (index)
            {
                case 4:
                case 8:
                case 10:
                {
                    float num2 = Math.Max((float) 0f, this.X1);
                    float num3 = Math.Min((float) 100f, this.X2);
                    tothis.X = Utility.Clamp(x, num2, num3);
                    tothis.Width = Math.Max(this.minSize, redRect.Width - (tothis.X - redRect.X));
                    break;
                }
            }
            switch (index)
            {
                case 5:
                case 9:
                case 11:
                    tothis.Width = Math.Max(this.minSize, x - tothis.X);
                    break;
            }
            switch (index)
            {
                case 6:
                case 8:
                case 9:
                {
                    float num4 = Math.Max((float) 0f, this.Y1);
                    float num5 = Math.Min((float) 100f, this.Y2);
                    tothis.Y = Utility.Clamp(y, num4, num5);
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
            this.RedRect = tothis;
        }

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
            // Rejects a rectangle lying wholly outside the canvas clipped to 0–100; otherwise
            // intersects it with that area so the protected region always stays within both the
            // source and the canvas.
            set
            {
                RectangleF tof = value;
                float num = Math.Max((float) 0f, this.X1);
                float num2 = Math.Max((float) 0f, this.Y1);
                float num3 = Math.Min((float) 100f, this.X2);
                float num4 = Math.Min((float) 100f, this.Y2);
                if (((tof.X + tof.Width) <= num) || (tof.X >= num3))
                {
                    return;
                }
                if (((tof.Y + tof.Height) <= num2) || (tof.Y >= num4))
                {
                    return;
                }
                RectangleF rect = new RectangleF(num, num2, num3 - num, num4 - num2);
                tof.Intersect(rect);
                base.info.points[2, 0].X = tof.X;
                base.info.points[2, 0].Y = tof.Y;
                base.info.points[3, 0].X = Math.Max((float) this.minSize, tof.Width);
                base.info.points[3, 0].Y = Math.Max((float) this.minSize, tof.Height);
            }
        }

        public float X1
        {
            get => 
                base.info.points[0, 0].X;
            // Each canvas edge is clamped to no nearer than the rectangle's edge and no farther
            // than one full image size beyond the source, so the canvas always contains RedRect.
            set => 
                base.info.points[0, 0].X = Utility.Clamp(value, -100f, this.RedRect.X);
        }

        public float X2
        {
            get => 
                base.info.points[0, 0].Y;
            set => 
                base.info.points[0, 0].Y = Utility.Clamp(value, this.RedRect.Right, 200f);
        }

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
        /// Uses the same truncating percent-to-pixel conversion as Apply, so it matches the cropped
        /// output size.
        /// </summary>
        public Size GetSize(Bitmap srcImg)
        {
            int num = srcImg.Width;
            int num2 = srcImg.Height;
            int num3 = (int) ((this.X1 * num) / 100f);
            int num4 = (int) ((this.X2 * num) / 100f);
            int num5 = (int) ((this.Y1 * num2) / 100f);
            int num6 = (int) ((this.Y2 * num2) / 100f);
            num = num4 - num3;
            num2 = num6 - num5;
            return new Size(num, num2);
        }
    }
}
