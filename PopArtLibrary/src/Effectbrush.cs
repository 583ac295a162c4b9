/*
 * Paints one dab of a brush effect straight into a canvas bitmap: a pattern fill, a clone stamp, a
 * liquify warp, or another filter's output. Apply(srcImg, orgImg) first builds a bitmap for the
 * dab rectangle. It takes that bitmap from the stored pattern or clone image, or from a filtered
 * or warped cutout of the canvas or original image. It then blends the bitmap into srcImg through
 * a circle, square or calligraphy mask. Several pieces of state carry over between dabs: the
 * cached falloff factors, the previous dab position used by the move-style liquify filters, and
 * defmap, a per-pixel coordinate map handed to the liquify filters. Exceptions are reported
 * through a message box rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
    public class Effectbrush : BasicBrush
    {
        public List<string> sortedTypes = new List<string>();
        public EffectType[] effectTypes = LP.BrushEffectTypes();
        /// <summary>
        /// Initialize the parameters to default value
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// Clone this filter
        /// </summary>
        /// <returns>a clone of this filter</returns>
        public override IFilter Clone()
        {
            // The clone gets its own copy of the image and a null original image, so it starts
            // with no defmap; the filter and clone-stamp points are not carried over.
            return new Effectbrush(effectType, brushTip, hardness, FillSize, img == null ? null : (Bitmap)img.Clone(), null, brushFactors);
        }
        /// <summary>
        /// A value of (-1, -1) marks a clone-stamp point as unset; Apply does nothing for a clone
        /// stamp until both points have non-negative coordinates.
        /// </summary>
        public Point cloneStampStartpoint1 = new Point(-1, -1);
        public Point cloneStampStartpoint2 = new Point(-1, -1);
        public Effectbrush(EffectType effectType)
            : base(BrushTipType.CircleBrush, 100, 0, Color.White, null)
        {
            Init();
            this.effectType = effectType;
        }
        /// <summary>
        /// When an original image is given, defmap is sized to it and filled with the identity
        /// mapping before any dab is painted.
        /// </summary>
        public Effectbrush(EffectType effectType, BrushTipType b, int h, Rectangle fillSize, Bitmap img, Bitmap orgImg, int[,] brushFactors)
            : base(b, h, 0, Color.White, brushFactors)
        {
            Init();
            this.effectType = effectType;
            FillSize = fillSize;
            this.img = img;
            if (orgImg != null)
            {
                defmap = new double[orgImg.Width, orgImg.Height, 2];
                InitDefmap();
            }
        }
        /// <summary>
        /// Fills defmap so that every entry holds its own coordinates: index 0 is the x and index 1
        /// is the y, for example defmap[3, 7] = (3, 7). This is the unwarped starting state the
        /// liquify filters receive.
        /// </summary>
        public void InitDefmap()
        {
            if (defmap != null)
            {
                int width = defmap.GetLength(0);
                int height = defmap.GetLength(1);
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        defmap[i, j, 0] = i;
                        defmap[i, j, 1] = j;
                    }
                }
            }
        }
        private Bitmap img;
        /// <summary>
        /// The brush owns the stored image: setting a new one disposes the previous bitmap first.
        /// </summary>
        public Bitmap Image
        {
            set
            {
                Utility.DisposeImage(ref img);
                img = value;
            }
        }
        private IFilter filter;
        /// <summary>
        /// Assigning a filter also switches it out of preview mode, so it renders at full quality
        /// when dabs call it.
        /// </summary>
        public IFilter Filter
        {
            get { return filter; }
            set
            {
                filter = value;
                filter.IsPreview(false);
            }
        }

        /// <summary>
        /// Only the stored pattern or clone image is released here; the filter is left to its
        /// owner.
        /// </summary>
        public override void Dispose()
        {
            Utility.DisposeImage(ref img);
        }

        /// <summary>
        /// The single-image overload returns an unchanged copy; painting happens only in
        /// Apply(srcImg, orgImg), which edits srcImg in place.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            return (Bitmap)srcImg.Clone(); // not doing anything
        }

        /// <summary>
        /// srcImg is the canvas being painted and is modified in place; orgImg is the unpainted
        /// original, used as the source for liquify and for filters that do not work on the canvas.
        /// </summary>
        public override unsafe void Apply(Bitmap srcImg, Bitmap orgImg)
        {
            if (!start)
            {
                return;
            }
            // Each mode needs its own input before anything is painted: liquify needs a filter,
            // while pattern and clone stamp need the stored image.
            if (effectType == EffectType.LiquifyBrush)
            {
                if (filter == null)
                {
                    return;
                }
            }
            else if (effectType == EffectType.PatternBrush || effectType == EffectType.CloneStampBrush)
            {
                if (img == null)
                {
                    return;
                }
            }
            if (effectType == EffectType.CloneStampBrush)
            {
                if (cloneStampStartpoint1.X < 0 || cloneStampStartpoint1.Y < 0 || cloneStampStartpoint2.X < 0 || cloneStampStartpoint2.Y < 0)
                {
                    return;
                }
            }
            try
            {
                // type keeps the filter's effect type only when this is a liquify brush holding
                // one of the five liquify filters; every other case is reduced to None, so the
                // liquify branches below cannot be taken by mistake.
                EffectType type = filter != null ? filter.GetEffectType() : EffectType.None;
                bool isLiquify = effectType == EffectType.LiquifyBrush && (type == EffectType.LiquifyMove || type == EffectType.LiquifyPushLeft || type == EffectType.LiquifyGrow || type == EffectType.LiquifyShrink || type == EffectType.LiquifyRotate);
                if (!isLiquify)
                {
                    type = EffectType.None;
                }
                if (isLiquify)
                {
                    // defmap must match the original image pixel for pixel, so it is rebuilt as an
                    // identity map whenever it is missing or the image size has changed.
                    if (defmap == null || defmap.GetLength(0) != orgImg.Width || defmap.GetLength(1) != orgImg.Height)
                    {
                        defmap = new double[orgImg.Width, orgImg.Height, 2];
                        InitDefmap();
                    }
                }
                // For the move-style liquify filters, a dab is skipped when the stored previous
                // position equals the current size position.
                if (type == EffectType.LiquifyMove)
                {
                    if (prevX == size.X && prevY == size.Y)
                    {
                        return;
                    }
                }
                else if (type == EffectType.LiquifyPushLeft)
                {
                    if (prevX == size.X && prevY == size.Y)
                    {
                        return;
                    }
                }
                // A pattern that differs in size from the canvas is redrawn once onto a
                // canvas-sized bitmap. Later dabs then find matching sizes and reuse it.
                if (effectType == EffectType.PatternBrush)
                {
                    if (img.Width != orgImg.Width || img.Height != orgImg.Height)
                    {
                        Bitmap newImg = MyImage.NewImage(orgImg);
                        Graphics g = Graphics.FromImage(newImg);
                        // A pattern is centred once when the canvas is less than twice its size in
                        // both directions; otherwise it is tiled from the origin. For example, a
                        // 100x100 pattern on a 150x150 canvas is drawn once at (25, 25), while on
                        // a 300x300 canvas it is tiled 3x3.
                        if (orgImg.Width < 2 * img.Width && orgImg.Height < 2 * img.Height)
                        {
                            g.DrawImage(img, (orgImg.Width - img.Width) / 2, (orgImg.Height - img.Height) / 2);
                        }
                        else
                        {
                            for (int i = 0; i < newImg.Width; i += img.Width)
                            {
                                for (int j = 0; j < newImg.Height; j += img.Height)
                                {
                                    g.DrawImage(img, i, j);
                                }
                            }
                        }
                        g.Dispose();
                        g = null;
                        Utility.DisposeImage(ref img);
                        img = newImg;
                    }
                }
                Rectangle r = size;
                // Example: a dab at (100, 100) of size 50x50 becomes the area (90, 90) with size
                // 70x70, so the warp also reaches past the brush outline.
                if (type == EffectType.LiquifyMove)
                {
                    r.X = size.X - size.Width / 5; // expand 20% on either side
                    r.Y = size.Y - size.Height / 5;
                    r.Width = size.Width * 7 / 5;
                    r.Height = size.Height * 7 / 5;
                }
                else
                {
                    r.Width += 1;
                    r.Height += 1;
                }
                int dx = r.X;
                int dy = r.Y;
                // quot is the falloff strength at the brush centre, hardness^1.5 / 1000. Hardness
                // 100 gives 1.0, and hardness 50 gives about 0.354.
                double radius = r.Width / 2.0;
                double diffRadiusSquare = radius * radius;
                double quot = hardness * Math.Sqrt(hardness) / 1000.0;
                // The calligraphy factor table may be twice the brush width. In that case the
                // painted area doubles and shifts back by half the brush size, so the table lines
                // up with the stroke.
                if (brushTip == BrushTipType.CalligraphySquareBrush && brushFactors != null)
                {
                    if (brushFactors.GetLength(0) == 2 * size.Width)
                    {
                        dx = size.X - size.Width / 2;
                        dy = size.Y - size.Height / 2;
                        r = new Rectangle(dx, dy, 2 * size.Width, 2 * size.Height);
                    }
                }
                else
                {
                    // Factors are computed when first needed and reused for later dabs, so factors
                    // must be reset if brush size or hardness changes.
                    if (factors == null)
                    {
                        // NaN marks a mask factor that has not been computed yet; the blending
                        // loops fill the cache lazily, cell by cell.
                        factors = new double[r.Width, r.Height];
                        for (int i = 0; i < r.Width; i++)
                        {
                            for (int j = 0; j < r.Height; j++)
                            {
                                factors[i, j] = double.NaN;
                            }
                        }
                    }
                }
                // r1 is the source rectangle, one pixel larger than the painted area r in each
                // direction, and is clipped below to the source image.
                Rectangle r1 = r;
                r1.Width += 1;
                r1.Height += 1;
                Bitmap bitmap = null;
                try
                {
                    if (effectType == EffectType.CloneStampBrush)
                    {
                        // The clone source keeps a fixed offset from the painted position. With
                        // start points (10, 10) and (50, 50), a dab at (60, 60) samples the image
                        // at (20, 20).
                        r1.X = cloneStampStartpoint1.X - cloneStampStartpoint2.X + r1.X;
                        r1.Y = cloneStampStartpoint1.Y - cloneStampStartpoint2.Y + r1.Y;
                        Rectangle r2 = r1;
                        r1.Intersect(new Rectangle(0, 0, img.Width, img.Height));
                        if (r1.Width == 0 || r1.Height == 0)
                        {
                            return;
                        }
                        // When the source rectangle runs off the image, the clipped part is pasted
                        // into a bitmap of full dab size at its own offset. Pixel (jx, jy) of that
                        // bitmap then still matches dab pixel (x, y); the compositing loop depends
                        // on this.
                        if (r1.Width < r2.Width || r1.Height < r2.Height)
                        {
                            bitmap = MyImage.NewImage(img, r2.Width, r2.Height);
                            Bitmap tempImg = MyImage.Clone(img, r1);
                            Graphics g = Graphics.FromImage(bitmap);
                            g.DrawImage(tempImg, (r1.X - r2.X), (r1.Y - r2.Y));
                            g.Dispose();
                            Utility.DisposeImage(ref tempImg);
                        }
                        else
                        {
                            bitmap = MyImage.Clone(img, r1);
                        }
                    }
                    else
                    {
                        if (effectType == EffectType.PatternBrush)
                        {
                            // Pattern and filter sources are clipped to the image bounds without
                            // padding, so the compositing loop below must skip off-canvas rows and
                            // columns to stay aligned.
                            r1.Intersect(new Rectangle(0, 0, img.Width, img.Height));
                            if (r1.Width == 0 || r1.Height == 0)
                            {
                                return;
                            }
                            bitmap = MyImage.Clone(img, r1);
                        }
                        else
                        {
                            r1.Intersect(new Rectangle(0, 0, orgImg.Width, orgImg.Height));
                            if (r1.Width == 0 || r1.Height == 0)
                            {
                                return;
                            }
                            if (isLiquify)
                            {
                                // The dab is handed to the liquify filter through its info values.
                                // Move gets the hardness and the shift since the previous dab,
                                // which is zero on the first dab. Push gets its strength and its
                                // angle, the stroke direction turned by 90 degrees. Grow, shrink
                                // and rotate only get the hardness.
                                FilterInfo filterInfo = filter.GetFilterInfo();
                                if (type == EffectType.LiquifyMove)
                                {
                                    filterInfo.Int3 = this.hardness;
                                    if (prevX == -1 && prevY == -1)
                                    {
                                        filterInfo.Int1 = 0;
                                        filterInfo.Int2 = 0;
                                    }
                                    else
                                    {
                                        filterInfo.Int1 = dx - prevX;
                                        filterInfo.Int2 = dy - prevY;
                                    }
                                    this.prevX = dx;
                                    this.prevY = dy;
                                }
                                else if (type == EffectType.LiquifyPushLeft)
                                {
                                    if (prevX == -1 && prevY == -1)
                                    {
                                        filterInfo.Int1 = 0;
                                    }
                                    else
                                    {
                                        filterInfo.Int1 = this.hardness;
                                        ((LiquifyPushLeft)filter).radAngle = Math.Atan2(dy - prevY, dx - prevX) - Math.PI / 2.0;
                                    }
                                    this.prevX = dx;
                                    this.prevY = dy;
                                }
                                else
                                {
                                    filterInfo.Int1 = this.hardness;
                                }
                            }
                            // Liquify always warps a cutout of the original image. Other filters
                            // sample the current canvas when their brush type is OnCanvas, so
                            // repeated dabs build on each other; otherwise they also sample the
                            // original.
                            Bitmap srcPart;
                            if (isLiquify)
                            {
                                srcPart = MyImage.Clone(orgImg, r1);
                            }
                            else
                            {
                                if (filter.GetEffectBrushType() == EffectBrushType.OnCanvas)
                                {
                                    srcPart = MyImage.Clone(srcImg, r1);
                                }
                                else
                                {
                                    srcPart = MyImage.Clone(orgImg, r1);
                                }
                            }
                            // The liquify methods also get defmap and the dab origin, so they can
                            // place the cutout within the whole image.
                            if (type == EffectType.LiquifyMove)
                            {
                                bitmap = ((LiquifyMove)filter).Move(srcPart, orgImg, defmap, dx, dy);
                            }
                            else if (type == EffectType.LiquifyPushLeft)
                            {
                                bitmap = ((LiquifyPushLeft)filter).Move(srcPart, orgImg, defmap, dx, dy);
                            }
                            else if (type == EffectType.LiquifyGrow || type == EffectType.LiquifyShrink)
                            {
                                bitmap = ((LiquifyGrow)filter).Bulge(srcPart, orgImg, defmap, dx, dy);
                            }
                            else if (type == EffectType.LiquifyRotate)
                            {
                                bitmap = ((LiquifyRotate)filter).Rotate(srcPart, orgImg, defmap, dx, dy);
                            }
                            else
                            {
                                bitmap = filter.Apply(srcPart);
                            }
                            Utility.DisposeImage(ref srcPart);
                        }
                        // A filter result of a different size is scaled to the source rectangle,
                        // so the compositing loop can index it like an unfiltered cutout.
                        if (bitmap.Width != r1.Width || bitmap.Height != r1.Height)
                        {
                            Bitmap tempBmp = MyImage.NewImage(r1.Width, r1.Height, Color.White, srcImg.HorizontalResolution, srcImg.VerticalResolution);
                            Graphics g = Graphics.FromImage(tempBmp);
                            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                            g.PixelOffsetMode = PixelOffsetMode.Half;
                            g.SmoothingMode = SmoothingMode.AntiAlias;
                            g.DrawImage(bitmap, new Rectangle(0, 0, r1.Width, r1.Height), new Rectangle(0, 0, bitmap.Width, bitmap.Height), GraphicsUnit.Pixel);
                            g.Dispose();
                            Utility.DisposeImage(ref bitmap);
                            bitmap = tempBmp;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures while building the dab bitmap are reported and leave bitmap null,
                    // which ends the dab below without touching the canvas.
                    MyMsgBox.ErrorBoxDev(ex);
                }
                if (bitmap == null)
                {
                    return;
                }
                // Both bitmaps are accessed as 32-bit ARGB, four bytes per pixel in blue, green,
                // red, alpha order, as the channel indices below assume.
                BitmapData partData = Utility.LockBits(bitmap, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                BitmapData mainData = Utility.LockBits(srcImg, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                byte* srcPix = (byte*)partData.Scan0.ToPointer();
                byte* dstPix = (byte*)mainData.Scan0.ToPointer();
                // jy and jx are positions in the dab bitmap. For clone stamp they advance on every
                // row and column, because its bitmap was padded to the full dab size. For other
                // modes they advance only inside the canvas, because those bitmaps were clipped to
                // it.
                int jy = -1;
                for (int y = 0; y < r.Height; y++)
                {
                    if (dy + y < 0 || dy + y >= srcImg.Height)
                    {
                        if (effectType == EffectType.CloneStampBrush)
                        {
                            jy++;
                        }
                        continue;
                    }
                    jy++;

                    // Rows and columns past the end of the dab bitmap are skipped, so its smaller,
                    // clipped edge cannot be read beyond its bounds.
                    if (jy >= bitmap.Height)
                    {
                        continue;
                    }
                    double tempy = y - radius;
                    tempy *= tempy;
                    // for the positive x and y directions, to speed up, avoid checking isBrushType(type)
                    int jx = -1;
                    for (int x = 0; x < r.Width; x++)
                    {
                        if (dx + x < 0 || dx + x >= srcImg.Width)
                        {
                            if (effectType == EffectType.CloneStampBrush)
                            {
                                jx++;
                            }
                            continue;
                        }
                        jx++;
                        if (jx >= bitmap.Width)
                        {
                            continue;
                        }
                        byte* tempSrc = srcPix + partData.Stride * jy + jx * 4;
                        byte* tempDst = dstPix + mainData.Stride * (dy + y) + (dx + x) * 4;
                        if (tempSrc[3] == 0) // fully transparent
                        {
                            continue;
                        }

                        // A liquify result already holds the warped pixels, so it replaces the
                        // canvas pixel outright, alpha included, without any mask.
                        if (isLiquify)
                        {
                            tempDst[2] = tempSrc[2];
                            tempDst[1] = tempSrc[1];
                            tempDst[0] = tempSrc[0];
                            tempDst[3] = tempSrc[3];
                        }
                        else if (brushTip == BrushTipType.CalligraphySquareBrush && brushFactors != null)
                        {
                            if (x >= 0 && x < brushFactors.GetLength(0) && y >= 0 && y < brushFactors.GetLength(1))
                            {
                                if (brushFactors[x, y] > 0)
                                {
                                    // Calligraphy opacity scales with both hardness and the table
                                    // value. Hardness 100 with a value of 255 gives a factor of
                                    // 1.0, a full replace, and hardness 50 gives 0.5; alpha is
                                    // left untouched.
                                    double factor = this.hardness * brushFactors[x, y] / 25500.0;
                                    double factor2 = 1.0 - factor;
                                    tempDst[2] = (byte)Math.Min(255, factor * tempSrc[2] + factor2 * tempDst[2]);
                                    tempDst[1] = (byte)Math.Min(255, factor * tempSrc[1] + factor2 * tempDst[1]);
                                    tempDst[0] = (byte)Math.Min(255, factor * tempSrc[0] + factor2 * tempDst[0]);
                                }
                            }
                        }
                        else if (brushTip == BrushTipType.CircleBrush || brushFactors == null)
                        {
                            // tempx is the squared distance from the brush centre; only pixels
                            // inside the circle are painted.
                            double tempx = (x - radius) * (x - radius) + tempy;
                            double length = Math.Sqrt(tempx);
                            if (length <= radius)
                            {
                                double factor = 1.0;
                                // At hardness 100 the factor stays 1.0, so the source fully
                                // replaces the canvas colour, and the cache is not used.
                                if (hardness < 100)
                                {
                                    if (double.IsNaN(factors[x, y]))
                                    {
                                        // Opacity falls off with squared distance, is capped at 1,
                                        // and is faded further on the outermost pixel ring for
                                        // anti-aliasing. Example: hardness 50 and radius 10 give
                                        // about 0.354 at the centre and about 0.265 at distance 5.
                                        double factor0 = quot - quot * tempx / diffRadiusSquare;
                                        factor = Math.Min(1.0, factor0);
                                        if (length > radius - 1) // anti-alias around the borders
                                        {
                                            factor *= radius - length;
                                        }
                                        factors[x, y] = factor;
                                    }
                                    else
                                    {
                                        factor = factors[x, y];
                                    }
                                }
                                double factor2 = 1.0 - factor;
                                tempDst[2] = (byte)Math.Min(255, factor * tempSrc[2] + factor2 * tempDst[2]);
                                tempDst[1] = (byte)Math.Min(255, factor * tempSrc[1] + factor2 * tempDst[1]);
                                tempDst[0] = (byte)Math.Min(255, factor * tempSrc[0] + factor2 * tempDst[0]);
                                // Only pattern and clone stamp blend alpha as well; the added 1
                                // keeps the result at 1 or more.
                                if (effectType == EffectType.PatternBrush || effectType == EffectType.CloneStampBrush)
                                {
                                    tempDst[3] = (byte)Math.Min(255, factor * tempSrc[3] + factor2 * tempDst[3] + 1);
                                }
                            }
                        }
                        else
                        {
                            // This branch covers tips that are neither circle nor calligraphy and
                            // have a factor table. It skips the first row and column and fades
                            // opacity linearly with the larger of the x and y distances from the
                            // centre.
                            if (x * y != 0)
                            {
                                double factor = 1.0;
                                if (hardness < 100)
                                {
                                    if (double.IsNaN(factors[x, y]))
                                    {
                                        // Example: hardness 100 gives quot 1.0, so with radius 10
                                        // a pixel 5 away along either axis gets 1.0 * (1 - 5/10) =
                                        // 0.5.
                                        double factor0 = quot - quot * Math.Max(Math.Abs(x - radius), Math.Abs(y - radius)) / radius;
                                        factor = Math.Min(1.0, factor0);
                                        factors[x, y] = factor;
                                    }
                                    else
                                    {
                                        factor = factors[x, y];
                                    }
                                }
                                double factor2 = 1.0 - factor;
                                tempDst[2] = (byte)Math.Min(255, factor * tempSrc[2] + factor2 * tempDst[2]);
                                tempDst[1] = (byte)Math.Min(255, factor * tempSrc[1] + factor2 * tempDst[1]);
                                tempDst[0] = (byte)Math.Min(255, factor * tempSrc[0] + factor2 * tempDst[0]);
                                if (effectType == EffectType.PatternBrush || effectType == EffectType.CloneStampBrush)
                                {
                                    tempDst[3] = (byte)Math.Min(255, factor * tempSrc[3] + factor2 * tempDst[3] + 1);
                                }
                            }
                        }
                    }
                }
                Utility.UnlockBits(bitmap, partData);
                Utility.UnlockBits(srcImg, mainData);
                // The dab bitmap is temporary and is released once it has been blended into the
                // canvas.
                Utility.DisposeImage(ref bitmap);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return;
        }
    }
}
