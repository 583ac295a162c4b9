/*
 * Static GDI+ helpers that turn percentage opacity into alpha values and colour matrices, convert
 * between list indices or names and pen, hatch and interpolation enum values, build text outline
 * paths, copy pen settings, and run two raw-pixel routines over locked 32-bit bitmaps. Each int
 * overload of an index converter is the inverse of its enum overload for the listed indices, and
 * anything else falls back to index 0 or its enum value. GetNormalizedGraphicsPath builds its path
 * through GetGraphicsPath and then shifts it to the origin. Merge and Mean walk bitmap rows by
 * pointer, stepping four bytes per pixel and skipping each row's padding. Several methods pass
 * exceptions to MyMsgBox.ErrorBoxDev and return a fallback value instead of throwing.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenleZa
{
    public static class MyGraphics
    {
        /// <summary>
        /// Integer arithmetic truncates, so opacity 40 gives 40*255/100 = 102 and 100 gives 255;
        /// the input isn't clamped here.
        /// </summary>
        public static int GetAlpha(int opacity)
        {
            return opacity * 255 / 100;
        }

        /// <summary>
        /// Wraps the matrix from GetColorMatrix(int), so an image drawn with these attributes has
        /// its alpha scaled by the given percentage; the returned ImageAttributes is disposable and
        /// belongs to the caller.
        /// </summary>
        public static System.Drawing.Imaging.ImageAttributes GetImageAttributes(int opacity)
        {
            System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
            ia.SetColorMatrix(GetColorMatrix(opacity));
            return ia;
        }

        public static System.Drawing.Imaging.ColorMatrix GetColorMatrix(int opacity)
        {
            // Clamps to 0–100 before converting, so 150 becomes 1.0 and -5 becomes 0, while 75
            // passes 0.75 to the float overload.
            opacity = Math.Min(100, Math.Max(0, opacity));
            return GetColorMatrix((float)opacity / 100);
        }

        /// <summary>
        /// Builds an identity matrix except Matrix33, which multiplies each pixel's alpha by
        /// opacity while red, green and blue pass through unchanged; Matrix44 = 1 keeps the
        /// homogeneous row intact. With opacity 0.5, a pixel of alpha 200 is drawn with alpha 100.
        /// The float isn't clamped here.
        /// </summary>
        public static System.Drawing.Imaging.ColorMatrix GetColorMatrix(float opacity)
        {            
            return new System.Drawing.Imaging.ColorMatrix
            {
                Matrix00 = 1,
                Matrix11 = 1,
                Matrix22 = 1,
                Matrix33 = opacity,
                Matrix44 = 1
            };
        }

        /// <summary>
        /// Maps a selection index of 0, 1 or 2 to nearest-neighbour, high-quality bilinear or
        /// high-quality bicubic; any other index, including a negative one, falls back to
        /// nearest-neighbour.
        /// </summary>
        public static InterpolationMode GetInterpolationMode(int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                return InterpolationMode.NearestNeighbor;
            }
            else if (selectedIndex == 1)
            {
                return InterpolationMode.HighQualityBilinear;
            }
            else if (selectedIndex == 2)
            {
                return InterpolationMode.HighQualityBicubic;
            }
            else
            {
                return InterpolationMode.NearestNeighbor;
            }
        }
        
        /// <summary>
        /// The index order 0 Solid, 1 Dash, 2 DashDot, 3 DashDotDot, 4 Dot matches
        /// GetDashStyle(DashStyle), so a round trip returns the same index; out-of-range indices
        /// give Solid.
        /// </summary>
        public static DashStyle GetDashStyle(int index)
        {
            switch (index)
            {
                case 4:
                    return DashStyle.Dot;
                case 3:
                    return DashStyle.DashDotDot;
                case 2:
                    return DashStyle.DashDot;
                case 1:
                    return DashStyle.Dash;
                case 0:
                    return DashStyle.Solid;
                default:
                    return DashStyle.Solid;
            }
        }

        /// <summary>
        /// Inverse of GetDashStyle(int); DashStyle.Custom and any other unlisted value report 0, so
        /// a custom pattern reads back as Solid.
        /// </summary>
        public static int GetDashStyle(DashStyle dashStyle)
        {
            if(dashStyle == DashStyle.Solid)
            {
                return 0;
            }
            else if (dashStyle == DashStyle.Dash)
            {
                return 1;
            }
            else if (dashStyle == DashStyle.DashDot)
            {
                return 2;
            }
            else if (dashStyle == DashStyle.DashDotDot)
            {
                return 3;
            }
            else if (dashStyle == DashStyle.Dot)
            {
                return 4;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Indices 0–6 run Flat, Round, Triangle, ArrowAnchor, SquareAnchor, RoundAnchor,
        /// DiamondAnchor, mirrored by GetLineCap(LineCap); any other index gives Flat.
        /// </summary>
        public static LineCap GetLineCap(int index)
        {
            switch (index)
            {
                case 6:
                    return LineCap.DiamondAnchor;
                case 5:
                    return LineCap.RoundAnchor;
                case 4:
                    return LineCap.SquareAnchor;
                case 3:
                    return LineCap.ArrowAnchor;
                case 2:
                    return LineCap.Triangle;
                case 1:
                    return LineCap.Round;
                case 0:
                    return LineCap.Flat;
                default:
                    return LineCap.Flat;
            }
        }

        /// <summary>
        /// Caps outside the seven listed, such as Square, NoAnchor or Custom, report 0 and
        /// therefore read back as Flat.
        /// </summary>
        public static int GetLineCap(LineCap lineCap)
        {
            if (lineCap == LineCap.Flat)
            {
                return 0;
            }
            else if (lineCap == LineCap.Round)
            {
                return 1;
            }
            else if (lineCap == LineCap.Triangle)
            {
                return 2;
            }
            else if (lineCap == LineCap.ArrowAnchor)
            {
                return 3;
            }
            else if (lineCap == LineCap.SquareAnchor)
            {
                return 4;
            }
            else if (lineCap == LineCap.RoundAnchor)
            {
                return 5;
            }
            else if (lineCap == LineCap.DiamondAnchor)
            {
                return 6;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Uses the same index scheme as GetDashCap(DashCap): 0 Flat, 1 Round, 2 Triangle, and
        /// anything else Flat.
        /// </summary>
        public static DashCap GetDashCap(int index)
        {
            switch (index)
            {
                case 2:
                    return DashCap.Triangle;
                case 1:
                    return DashCap.Round;
                case 0:
                    return DashCap.Flat;
                default:
                    return DashCap.Flat;
            }
        }

        /// <summary>
        /// Inverse of GetDashCap(int); unlisted values fall back to 0.
        /// </summary>
        public static int GetDashCap(DashCap dashCap)
        {
            if (dashCap == DashCap.Flat)
            {
                return 0;
            }
            else if (dashCap == DashCap.Round)
            {
                return 1;
            }
            else if (dashCap == DashCap.Triangle)
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 0 Miter, 1 Round, 2 Bevel, and any other index Miter, in the order GetLineJoin(LineJoin)
        /// maps back.
        /// </summary>
        public static LineJoin GetLineJoin(int index)
        {
            switch (index)
            {
                case 2:
                    return LineJoin.Bevel;
                case 1:
                    return LineJoin.Round;
                case 0:
                    return LineJoin.Miter;
                default:
                    return LineJoin.Miter;
            }
        }

        /// <summary>
        /// MiterClipped and other unlisted joins have no index and report 0, so they read back as
        /// Miter.
        /// </summary>
        public static int GetLineJoin(LineJoin lineJoin)
        {
            if (lineJoin == LineJoin.Miter)
            {
                return 0;
            }
            else if (lineJoin == LineJoin.Round)
            {
                return 1;
            }
            else if (lineJoin == LineJoin.Bevel)
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Parses a hatch style name case-insensitively, so "cross" yields HatchStyle.Cross. The
        /// name "Solid", which HatchStyle lacks, is mapped straight to BackwardDiagonal. Unknown or
        /// null names make Enum.Parse throw; the exception is handed to MyMsgBox.ErrorBoxDev and
        /// the method also returns BackwardDiagonal.
        /// </summary>
        public static HatchStyle GetHatchStyle(string hatchStyle)
        {
            try
            {
                if (hatchStyle == "Solid")
                {
                    return HatchStyle.BackwardDiagonal;
                }
                else
                {
                    return (HatchStyle)Enum.Parse(typeof(HatchStyle), hatchStyle, true);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            return HatchStyle.BackwardDiagonal;
        }

        /// <summary>
        /// "Center" is returned directly, and other names are parsed case-insensitively, so "inset"
        /// gives Inset. A name that fails to parse, or null, is handed to MyMsgBox.ErrorBoxDev and
        /// falls back to Center.
        /// </summary>
        public static PenAlignment GetPenAlignment(string penAlignment)
        {
            try
            {
                if (penAlignment == "Center")
                {
                    return PenAlignment.Center;
                }
                else
                {
                    return (PenAlignment)Enum.Parse(typeof(PenAlignment), penAlignment, true);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            return PenAlignment.Center;
        }

        /// <summary>
        /// Builds an outline of the text laid out inside layoutRect. Fonts.GetFont receives the
        /// source font's family, size, style and unit, but only the resulting family, style and
        /// size reach AddString, which takes the style as an int. After an exception the returned
        /// path may be empty or partial, and the caller owns and disposes it.
        /// </summary>
        public static GraphicsPath GetGraphicsPath(string text, Font font, RectangleF layoutRect, StringFormat format)
        {
            GraphicsPath gp = new GraphicsPath();
            try
            {
                Font newFont = Fonts.GetFont(font.FontFamily, font.Size, font.Style, font.Unit);
                gp.AddString(text, newFont.FontFamily, (int)newFont.Style, newFont.Size, layoutRect, format);
                // Winding fill makes overlapping contours, such as touching glyphs, fill solid
                // instead of cancelling out as they would under alternate fill.
                gp.FillMode = FillMode.Winding;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return gp;
        }

        /// <summary>
        /// Returns the text outline translated so its leftmost point sits at X 0 and its topmost at
        /// Y 0, which strips the layout's leading offset. The text is laid out in a max-by-max
        /// square, 1000 by default. Whitespace-only text returns an empty path without building
        /// anything.
        /// </summary>
        public static GraphicsPath GetNormalizedGraphicsPath(string text, Font font, StringFormat format, int max = 1000)
        {
            if (string.IsNullOrEmpty(text.Trim()))
            {
                return new GraphicsPath();
            }

            GraphicsPath gp = MyGraphics.GetGraphicsPath(text, font, new RectangleF(0, 0, max, max), format);

            // normalize
            try
            {
                // The shifted points are later paired with gp's PathTypes, which keeps the curve
                // and figure structure of the outline.
                PointF[] points = gp.PathPoints;
                // The minimums start at max and only shrink. For example, points (20, 40) and
                // (12.5, 55) give minX 12.5 and minY 40, so they move to (7.5, 0) and (0, 15).
                float minX = max, minY = max;
                for (int p = 0; p < points.Length; p++)
                {
                    if (points[p].X < minX) minX = points[p].X;
                    if (points[p].Y < minY) minY = points[p].Y;
                }
                for (int p = 0; p < points.Length; p++)
                {
                    points[p].X -= minX;
                    points[p].Y -= minY;
                }

                GraphicsPath gp2 = new GraphicsPath(points, gp.PathTypes);
                // The unshifted path is disposed only once its replacement exists; if anything
                // above throws, the catch returns that unshifted path instead.
                gp.Dispose();
                gp = null;
                return gp2;
            }
            catch
            {
                return gp;
            }
        }

        /// <summary>
        /// Copies stroke geometry onto pen: alignment, caps, dash style and offset, join, miter
        /// limit and width. Colour and brush on pen are left as they were.
        /// </summary>
        public static void CopyPenProperties(Pen pen, Pen fromPen)
        {
            pen.Alignment = fromPen.Alignment;
            pen.DashCap = fromPen.DashCap;
            pen.DashOffset = fromPen.DashOffset;
            pen.DashStyle = fromPen.DashStyle;
            pen.EndCap = fromPen.EndCap;
            pen.LineJoin = fromPen.LineJoin;
            pen.MiterLimit = fromPen.MiterLimit;
            pen.StartCap = fromPen.StartCap;
            pen.Width = fromPen.Width;

            // For custom dashes the pattern is copied into a fresh array, and a null or empty
            // pattern turns pen solid. Exceptions while copying are swallowed, leaving the
            // properties already assigned.
            if (fromPen.DashStyle == DashStyle.Custom)
            {
                try
                {
                    if (fromPen.DashPattern == null || fromPen.DashPattern.Length == 0)
                    {
                        pen.DashStyle = DashStyle.Solid;
                    }
                    else
                    {
                        float[] dashPattern = new float[fromPen.DashPattern.Length];
                        for (int i = 0; i < dashPattern.Length; i++)
                        {
                            dashPattern[i] = fromPen.DashPattern[i];
                        }
                        pen.DashPattern = dashPattern;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Blends srcImg into dstImg in place, using maskImg as a per-channel weight: mask 0 takes
        /// the source and 255 keeps the destination. If any bitmap is null or the sizes differ, it
        /// returns without changing anything.
        /// </summary>
        public static unsafe void Merge(Bitmap dstImg, Bitmap srcImg, Bitmap maskImg)
        {
            try
            {
                // make sure of equal sizes
                if (srcImg == null || dstImg == null || maskImg == null) return;
                if (srcImg.Width != dstImg.Width || srcImg.Height != dstImg.Height) return;
                if (srcImg.Width != maskImg.Width || srcImg.Height != maskImg.Height) return;

                int width = srcImg.Width;
                int height = srcImg.Height;

                // lock bitmaps
                System.Drawing.Imaging.BitmapData srcImgData = Utility.LockBits(srcImg, width, height, System.Drawing.Imaging.ImageLockMode.ReadOnly);
                System.Drawing.Imaging.BitmapData dstImgData = Utility.LockBits(dstImg, width, height);
                System.Drawing.Imaging.BitmapData maskImgData = Utility.LockBits(maskImg, width, height, System.Drawing.Imaging.ImageLockMode.ReadOnly);

                // Holds the bytes that follow each row's pixels, computed from the source stride
                // at 4 bytes per pixel; all three pointers skip this many at the end of every row.
                int remainingBytes = srcImgData.Stride - width * 4;

                try
                {
                    byte* srcPixel = (byte*)srcImgData.Scan0.ToPointer();
                    byte* dstPixel = (byte*)dstImgData.Scan0.ToPointer();
                    byte* mskPixel = (byte*)maskImgData.Scan0.ToPointer();

                    // for each line
                    for (int y = 0; y < height; y++)
                    {
                        // for each pixel
                        for (int x = 0; x < width; x++, srcPixel += 4, dstPixel += 4, mskPixel += 4)
                        {
                            // Pixels whose mask blue, green and red bytes are all 255 are skipped,
                            // leaving the destination untouched. Bytes are stored blue, green,
                            // red, alpha. Each channel becomes ((255 - m) * src + m * dst) / 255;
                            // with m 128, src 200 and dst 100 that gives (127*200 + 128*100)/255 =
                            // 149.
                            if (mskPixel[2] < 255 || mskPixel[1] < 255 || *mskPixel < 255)
                            {
                                dstPixel[2] = (byte)(((255 - mskPixel[2]) * srcPixel[2] + mskPixel[2] * dstPixel[2]) / 255);
                                dstPixel[1] = (byte)(((255 - mskPixel[1]) * srcPixel[1] + mskPixel[1] * dstPixel[1]) / 255);
                                dstPixel[0] = (byte)(((255 - *mskPixel) * *srcPixel + *mskPixel * *dstPixel) / 255);
                                // Alpha is weighted by the mask's blue byte, because the mask's
                                // own alpha is never read.
                                dstPixel[3] = (byte)(((255 - *mskPixel) * srcPixel[3] + *mskPixel * dstPixel[3]) / 255);
                            }
                        }
                        // skip reminder of the line
                        srcPixel += remainingBytes;
                        dstPixel += remainingBytes;
                        mskPixel += remainingBytes;
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(ex);
                }

                // unlock bitmaps
                Utility.UnlockBits(srcImg, srcImgData);
                Utility.UnlockBits(dstImg, dstImgData);
                Utility.UnlockBits(maskImg, maskImgData);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Returns six values: the average red, green and blue over all pixels, then the averages
        /// over only those pixels whose every channel lies within 16 of the first averages. For red
        /// values 100, 104 and 140, with green and blue alike, the mean is 114.67; 100 and 104 fall
        /// within 16 and 140 doesn't, so the second red is 102. Alpha is ignored.
        /// </summary>
        public static unsafe double[] Mean(Bitmap srcImg)
        {
            double r = 0, g = 0, b = 0, r2 = 0, g2 = 0, b2 = 0;
            try
            {
                int width = srcImg.Width;
                int height = srcImg.Height;

                // lock bitmaps
                System.Drawing.Imaging.BitmapData srcImgData = Utility.LockBits(srcImg, width, height,
                    System.Drawing.Imaging.ImageLockMode.ReadWrite,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                // Utility.LockBits is asked for 32-bit ARGB, which matches the 4-byte step and the
                // byte order red 2, green 1, blue 0 used below.
                int remainingBytes = srcImgData.Stride - width * 4;

                byte* srcPixel = (byte*)srcImgData.Scan0.ToPointer();

                // for each line
                for (int y = 0; y < height; y++)
                {
                    // for each pixel
                    for (int x = 0; x < width; x++, srcPixel += 4)
                    {
                        r += srcPixel[2];
                        g += srcPixel[1];
                        b += srcPixel[0];
                    }
                    // skip reminder of the line
                    srcPixel += remainingBytes;
                }

                double N = width * height;
                r /= N;
                g /= N;
                b /= N;

                // N is reused as the count of pixels that pass the 16-level test.
                N = 0;

                // The second pass restarts from the first row of the same locked data.
                srcPixel = (byte*)srcImgData.Scan0.ToPointer();
                for (int y = 0; y < height; y++)
                {
                    // for each pixel
                    for (int x = 0; x < width; x++, srcPixel += 4)
                    {
                        if (Math.Abs(srcPixel[2] - r) <= 16 && Math.Abs(srcPixel[1] - g) <= 16 && Math.Abs(srcPixel[0] - b) <= 16)
                        {
                            r2 += srcPixel[2];
                            g2 += srcPixel[1];
                            b2 += srcPixel[0];
                            N++;
                        }
                    }

                    // skip reminder of the line
                    srcPixel += remainingBytes;
                }

                r2 /= N;
                g2 /= N;
                b2 /= N;

                // unlock bitmaps
                Utility.UnlockBits(srcImg, srcImgData);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            // If an exception occurs first, the values accumulated so far, or zeros, are returned.
            return new double[] { r, g, b, r2, g2, b2 };
        }
    }
}
