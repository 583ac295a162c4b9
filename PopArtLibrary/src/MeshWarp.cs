/*
 * Warps an image along a grid of control points stored in normalized 0 to 1 coordinates in
 * info.points, with info.Int1 columns and info.Int2 rows. Edits go through SetPointF, which can
 * mirror a change, pins corners and edges unless info.Bool5 is set, and records in isClean and
 * borders whether the grid and which image edges have moved. Apply turns every grid column and row
 * into a spline and maps each output pixel back to a source position by interpolating between
 * neighbouring splines. It then renders the result through Deform.OffsetFilterAntiAlias. The
 * borders flags decide whether the image gets a one-pixel frame and which untouched edges are
 * restored afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary {
    public class MeshWarp : Filter {
        /// <summary>
        /// While true, Apply returns an unchanged copy of the image. InitPoints sets it; SetPointF
        /// and Invalidate clear it.
        /// </summary>
        bool isClean = true;//points untouched
        /// <summary>
        /// Each flag marks an image edge whose grid points may have moved. Apply pads the image
        /// when any flag is set and restores the original edge pixels for those that are not.
        /// </summary>
        bool[] borders = new bool[4];//left,right,top,bottom

        /// <summary>
        /// The point array is allocated at the largest grid size, 41 by 41, so the point counts can
        /// change up to that limit without reallocating. Only the top-left 5 by 5 block is filled
        /// with an even grid.
        /// </summary>
        public override void Init() {
            base.effectType = EffectType.Warp;
            int len = 2;
            int maxLen = 41;
            int defLen = 5;
            PointF[,] defPts = new PointF[maxLen, maxLen];
            InitPoints(defPts, defLen, defLen);
            base.info.Initialize(
                base.effectType, false, false, true,
                new IntParameter(LanguageItem.PointsHorz, defLen, len, maxLen, LanguageItem.PointsHorzHelp, ""),
                new IntParameter(LanguageItem.PointsVert, defLen, len, maxLen, LanguageItem.PointsVertHelp, ""),
                new BoolParameter(LanguageItem.TransparentColor, false, LanguageItem.TransparentColorHelp),
                new BoolParameter(LanguageItem.MirrorHorzOuter, false, LanguageItem.MirrorHorzOuterHelp),
                new BoolParameter(LanguageItem.MirrorHorzInner, false, LanguageItem.MirrorHorzInnerHelp),
                new BoolParameter(LanguageItem.MirrorVertOuter, true, LanguageItem.MirrorVertOuterHelp),
                new BoolParameter(LanguageItem.MirrorVertInner, false, LanguageItem.MirrorVertInnerHelp),
                new BoolParameter(LanguageItem.GhostMode, false, LanguageItem.GhostModeHelp),
                new BoolParameter(LanguageItem.FixatePoints, false, LanguageItem.FixatePointsHelp),
                new ColorParameter(LanguageItem.FillColor, Color.White, LanguageItem.FilterColorHelp),
                null, defPts);
            // After Initialize, slots 0 and 1 of filterPar are given the preset texture and preset
            // effect parameters.
            base.info.filterPar[0] = new FilterParameter(LanguageItem.PresetTextures, LanguageItem.PresetTexturesHelp);
            base.info.filterPar[1] = new FilterParameter(LanguageItem.PresetEffects, LanguageItem.PresetEffectsHelp);
        }
        public override IFilter Clone() {
            return base.Clone(new MeshWarp());
        }
        public MeshWarp() {
            Init();
        }

        /// <summary>
        /// Resets the grid to an even layout at the current counts and marks the warp clean with no
        /// moved borders.
        /// </summary>
        public void InitPoints() {
            InitPoints(info.points, info.Int1, info.Int2);
        }

        void InitPoints(PointF[,] points, int len0, int len1) {
            InitPoints2(points, len0, len1);
            isClean = true;
            borders[0] = borders[1] = borders[2] = borders[3] = false;
        }

        /// <summary>
        /// Ends are written as exact 0 and 1 rather than j * c0, so the outer points sit exactly on
        /// the frame. With 5 points c0 = 0.25, giving 0, 0.25, 0.5, 0.75 and 1. It needs at least 2
        /// points per direction, which the parameter minimum provides.
        /// </summary>
        void InitPoints2(PointF[,] points, int len0, int len1) {
            float c0 = 1.0f / (len0 - 1);
            float c1 = 1.0f / (len1 - 1);
            for (int j = 0; j < len0; j++) {
                for (int i = 0; i < len1; i++) {
                    float x = j == 0 ? 0 : j == len0 - 1 ? 1 : (j * c0);
                    float y = i == 0 ? 0 : i == len1 - 1 ? 1 : (i * c1);
                    points[j, i] = new PointF(x, y);
                }
            }
        }
        /// <summary>
        /// Marks the warp dirty and treats all four edges as moved, so Apply pads the image and
        /// restores no edge pixels.
        /// </summary>
        public void Invalidate() {
            isClean = false;
            borders[0] = borders[1] = borders[2] = borders[3] = true;
        }
        public PointF[,] Points {
            get {
                return info.points;
            }
        }

        /// <summary>
        /// Set's a point directly (internally).
        /// Attention:The combined usage of SetPointF and FixatePoints can result in coordinate ordering problems!
        /// </summary>
        public void SetPointF(int i, int j, float x, float y) {
            SetPointF2(i, j, x, y);
            // info.Bool2 reflects across the vertical centre line, using column Int1 - 1 - i and x
            // mapped to 1 - x. info.Bool3 reflects across the horizontal centre line, and with
            // both set the diagonal partner is written too. With 5 columns, i = 1 and x = 0.3 also
            // sets column 3 to x = 0.7; the middle column 2 is its own mirror and is skipped.
            if (info.Bool2 || info.Bool3) {
                int len0 = info.Int1 - 1;
                int len1 = info.Int2 - 1;
                int i2 = len0 - i;
                int j2 = len1 - j;
                if (info.Bool2 && i2 != i) {
                    SetPointF2(i2, j, 1.0f - x, y);
                }
                if (info.Bool3 && j2 != j) {
                    SetPointF2(i, j2, x, 1.0f - y);
                }
                if (info.Bool2 && info.Bool3) {
                    if (i2 != i && j2 != j) {
                        SetPointF2(i2, j2, 1.0f - x, 1.0f - y);
                    }
                }
            }
            isClean = false;
        }
        void SetPointF2(int i, int j, float x, float y) {
            // Bounds are checked against the allocated array, not the current counts. When
            // info.Bool5 is false, the four corners are forced to their unit-square positions and
            // edge points may slide only along their edge.
            if (i < 0 || i >= info.points.GetLength(0) ||
                j < 0 || j >= info.points.GetLength(1)) {
                return;
            }
            int len0 = info.Int1;
            int len1 = info.Int2;
            if (!info.Bool5) {
                if (i == 0 && j == 0) {
                    info.points[i, j] = new PointF(0, 0);
                    // Corners return early here, so setting a corner in this mode marks no border
                    // as moved.
                    return;
                } else if (i == 0 && j == len1 - 1) {
                    info.points[i, j] = new PointF(0, 1);
                    return;
                } else if (i == len0 - 1 && j == 0) {
                    info.points[i, j] = new PointF(1, 0);
                    return;
                } else if (i == len0 - 1 && j == len1 - 1) {
                    info.points[i, j] = new PointF(1, 1);
                    return;
                } else if (i == 0) {//left
                    info.points[i, j] = new PointF(0, y);
                } else if (i == len0 - 1) {//right
                    info.points[i, j] = new PointF(1, y);
                } else if (j == 0) {//top
                    info.points[i, j] = new PointF(x, 0);
                } else if (j == len1 - 1) {//bottom
                    info.points[i, j] = new PointF(x, 1);
                } else {
                    info.points[i, j] = new PointF(x, y);
                }
            } else {
                info.points[i, j] = new PointF(x, y);
            }
            // Any edge point written marks its border as moved. Apply uses these flags for padding
            // and for restoring edge pixels.
            if (i == 0) {
                borders[0] = true;
            }
            if (i == len0 - 1) {
                borders[1] = true;
            }
            if (j == 0) {
                borders[2] = true;
            }
            if (j == len1 - 1) {
                borders[3] = true;
            }
        }
        /// <summary>
        /// When info.Bool5 is false, snaps existing points back onto the frame. Corners go to the
        /// unit-square corners, the left and right columns to x = 0 and 1, and the top and bottom
        /// rows to y = 0 and 1. Interior points and the border flags are left unchanged.
        /// </summary>
        public void FixatePoints() {
            if (info.Bool5) {
                return;
            }
            int len0 = info.Int1;
            int len1 = info.Int2;
            for (int j = 0; j < len0; j++) {
                for (int i = 0; i < len1; i++) {
                    if (j == 0 && i == 0) {
                        info.points[j, i] = new PointF(0, 0);
                    } else if (j == 0 && i == len1 - 1) {
                        info.points[j, i] = new PointF(0, 1);
                    } else if (j == len0 - 1 && i == 0) {
                        info.points[j, i] = new PointF(1, 0);
                    } else if (j == len0 - 1 && i == len1 - 1) {
                        info.points[j, i] = new PointF(1, 1);
                    } else if (j == 0) {//left
                        info.points[j, i].X = 0;
                    } else if (j == len0 - 1) {//right
                        info.points[j, i].X = 1;
                    } else if (i == 0) {//top
                        info.points[j, i].Y = 0;
                    } else if (i == len1 - 1) {//bottom
                        info.points[j, i].Y = 1;
                    }
                }
            }
        }

        /// <summary>
        /// A horizontal spline takes row index as knots (x, y) scaled to pixels and samples y at
        /// len even x steps from 0 to rect.Width. A vertical spline swaps the roles, giving x as a
        /// function of y. Samples are offset by the rect's origin. On an exception the error is
        /// reported and null is returned.
        /// </summary>
        public PointF[] GetSpline(PointF[,] points, RectangleF rect, bool horizontal, int index, int len) {
            try {
                PointF[] pts = new PointF[len];
                SplineInterpolator spline = new SplineInterpolator(true);
                int len0 = info.Int1;
                int len1 = info.Int2;
                if (horizontal) {
                    for (int j = 0; j < len0; j++) {
                        spline.Add((double)points[j, index].X * rect.Width, (double)points[j, index].Y * rect.Height);
                    }
                    // step = width / (len - 1) puts the last sample exactly at rect.Width. Apply
                    // passes width + 1, giving one sample per pixel column plus the far edge.
                    double step = (double)rect.Width / (len - 1);
                    for (int i = 0; i < len; i++) {
                        double x = i * step;
                        pts[i].X = rect.X + (float)x;
                        pts[i].Y = rect.Y + (float)spline.Interpolate(x);
                    }
                } else {//vertical
                    for (int i = 0; i < len1; i++) {
                        spline.Add((double)points[index, i].Y * rect.Height, (double)points[index, i].X * rect.Width);
                    }
                    double step = (double)rect.Height / (len - 1);
                    for (int i = 0; i < len; i++) {
                        double y = i * step;
                        pts[i].X = rect.X + (float)spline.Interpolate(y);
                        pts[i].Y = rect.Y + (float)y;
                    }
                }
                return pts;
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return null;
        }

        public override Bitmap Apply(Bitmap srcImg) {
            return Apply(srcImg, info.points);
        }

        public Bitmap Apply(Bitmap srcImg, int frameCount, int index) {
            if (frameCount == 1) {
                return Apply(srcImg, info.points);
            }
            int len0 = info.Int1;
            int len1 = info.Int2;
            PointF[,] original = new PointF[len0, len1];
            PointF[,] points = new PointF[len0, len1];
            // The even grid at the current counts, the starting point of the blend below.
            InitPoints2(original, len0, len1);
            for (int j = 0; j < len0; j++) {
                for (int i = 0; i < len1; i++) {
                    // Linear blend from the even grid at index 0 to the edited grid at index
                    // frameCount - 1. For example, with 5 frames, frame 2 moves each point
                    // halfway. A frameCount of 1 uses the edited grid directly.
                    float x = original[j, i].X + (info.points[j, i].X - original[j, i].X) * index / (frameCount - 1);
                    float y = original[j, i].Y + (info.points[j, i].Y - original[j, i].Y) * index / (frameCount - 1);
                    points[j, i] = new PointF(x, y);
                }
            }
            return Apply(srcImg, points);
        }
        public unsafe Bitmap Apply(Bitmap srcImg, PointF[,] points) {
            if (isClean) {
                return (Bitmap)srcImg.Clone();
            }
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap src2 = null;
            // If any edge may have moved, the image is drawn at (1,1) into a copy two pixels wider
            // and taller, so edges pulled inward sample this frame. info.Color1 fills the frame
            // unless info.Bool1 selects the NewImage overload without a colour.
            if (borders[0] || borders[1] || borders[2] || borders[3]) {
                src2 = info.Bool1 ? MyImage.NewImage(srcImg, srcImg.Width + 2, srcImg.Height + 2) :
                                    MyImage.NewImage(srcImg, srcImg.Width + 2, srcImg.Height + 2, info.Color1);
                using (Graphics g = Graphics.FromImage(src2)) {
                    g.DrawImage(srcImg, 1, 1);
                }
                width = src2.Width;
                height = src2.Height;
            }
            // displacement[i, j] holds the source x and y that output pixel (i, j) reads from.
            double[,,] displacement = new double[width, height, 2];
            double xPixel, yPixel;
            int len0 = info.Int1;
            int len1 = info.Int2;
            PointF[,] horizontal = new PointF[len1, width + 1];//horizontal splines (increasing in x)
            PointF[,] vertical = new PointF[len0, height + 1];//vertical splines (increasing in y)
            RectangleF rect = new RectangleF(0, 0, width, height);
            for (int i = 0; i < len0; i++) {
                PointF[] spline = GetSpline(points, rect, false, i, height + 1);
                for (int j = 0; j < height + 1; j++) {
                    vertical[i, j] = spline[j];
                }
            }
            for (int j = 0; j < len1; j++) {
                PointF[] spline = GetSpline(points, rect, true, j, width + 1);
                for (int i = 0; i < width + 1; i++) {
                    horizontal[j, i] = spline[i];
                }
            }
            // Spacing of the undeformed grid in pixels; with width 400 and 5 columns, c0 = 100.
            double c0 = (double)width / (len0 - 1);
            double c1 = (double)height / (len1 - 1);
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    // Pixels on or left of the first column spline, right of the last, on or above
                    // the first row spline, or below the last read from (0, 0). In the padded
                    // image that is a frame pixel.
                    if (i <= vertical[0, j].X || i > vertical[len0 - 1, j].X || j <= horizontal[0, i].Y || j > horizontal[len1 - 1, i].Y) {
                        xPixel = yPixel = 0;
                    } else {
                        // index0 becomes the first column spline to the right of i in row j, or
                        // the last one, so i lies between splines index0 - 1 and index0.
                        int index0 = 1;
                        for (int k = 1; k < len0; k++) {
                            index0 = k;
                            if (vertical[k, j].X > i) {
                                break;
                            }
                        }
                        int prevIndex = index0 - 1;
                        float xPrev = vertical[prevIndex, j].X;
                        float xPrepared = vertical[index0, j].X;
                        float xDistance = i - xPrev;
                        float xPreparedDistance = xPrepared - i;
                        // The pixel's fraction between the two deformed splines is placed at the
                        // same fraction between their undeformed positions. With c0 = 100, splines
                        // 1 and 2 at x = 120 and 220, and i = 170, this gives (100*50 + 200*50) /
                        // 100 = 150, so pixel 170 reads source column 150.
                        xPixel = (prevIndex * c0 * xPreparedDistance + index0 * c0 * xDistance) / (xDistance + xPreparedDistance);

                        // The source y is found the same way, between row splines index1 - 1 and
                        // index1.
                        int index1 = 1;
                        for (int k = 1; k < len1; k++) {
                            index1 = k;
                            if (horizontal[k, i].Y > j) {
                                break;
                            }
                        }
                        int prevIndex1 = index1 - 1;
                        float yPrev = horizontal[prevIndex1, i].Y;
                        float yPrepared = horizontal[index1, i].Y;
                        float yDistance = j - yPrev;
                        float yPreparedDistance = yPrepared - j;
                        yPixel = (prevIndex1 * c1 * yPreparedDistance + index1 * c1 * yDistance) / (yDistance + yPreparedDistance);

                        // Clamping keeps the source position inside the working image.
                        if (xPixel < 0) {
                            xPixel = 0;
                        }
                        if (yPixel < 0) {
                            yPixel = 0;
                        }
                        if (xPixel >= width) {
                            xPixel = width - 1;
                        }
                        if (yPixel >= height) {
                            yPixel = height - 1;
                        }
                    }
                    displacement[i, j, 0] = xPixel;
                    displacement[i, j, 1] = yPixel;
                }
            }
            Bitmap dst = null;
            if (src2 == null) {
                // With padding, the warped result is cropped back to the original size at (1,1),
                // and both temporary images are disposed.
                dst = Deform.OffsetFilterAntiAlias(srcImg, displacement, false);
            } else {
                Bitmap result = Deform.OffsetFilterAntiAlias(src2, displacement, false);
                dst = MyImage.Clone(result, new Rectangle(1, 1, srcImg.Width, srcImg.Height));
                Utility.DisposeImage(ref src2);
                Utility.DisposeImage(ref result);
            }
            // Edges not marked as moved get their original pixels copied back. With the left or
            // top spline at 0, column 0 or row 0 meets the outside test above and would otherwise
            // read pixel (0, 0).
            if (!borders[0] || !borders[1] || !borders[2] || !borders[3]) {
                width = srcImg.Width;
                height = srcImg.Height;
                BitmapData dstData = Utility.LockBits(dst, width, height);
                BitmapData srcData = Utility.LockBits(srcImg, width, height, System.Drawing.Imaging.ImageLockMode.ReadOnly);
                // Rows hold 4 bytes per pixel; offset is the stride's extra bytes beyond width *
                // 4, and both pointers skip it after every row.
                int offset = srcData.Stride - width * 4;
                byte* src = (byte*)srcData.Scan0.ToPointer();
                byte* dstP = (byte*)dstData.Scan0.ToPointer();
                for (int j = 0; j < height; j++) {
                    for (int i = 0; i < width; i++) {
                        if ((!borders[0] && i == 0) || (!borders[1] && i == width - 1) || (!borders[2] && j == 0) || (!borders[3] && j == height - 1)) {
                            dstP[3] = src[3];
                            dstP[2] = src[2];
                            dstP[1] = src[1];
                            dstP[0] = src[0];
                        }
                        src += 4;
                        dstP += 4;
                    }
                    src += offset;
                    dstP += offset;
                }
                Utility.UnlockBits(dst, dstData);
                Utility.UnlockBits(srcImg, srcData);
            }
            return dst;
        }
    }
}
