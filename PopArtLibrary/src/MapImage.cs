/*
 * Projects a picture onto the surface of a solid (sphere, cylinder, cone, cube, a disc laid on a
 * cube, prism or pyramid) and returns a new bitmap of the shaded solid. The public Apply picks the
 * shape, either from the stored effectType or, in online mode, from the list parameter through the
 * et table. It then calls the second Apply overload, which dispatches to one Apply* method, and
 * may afterwards flatten the result onto a colored image. Each Apply* method crops the input
 * through GetImg (optionally wrapping it by XOffset/YOffset) and locks source and destination as
 * 32-bit ARGB. It then walks the destination pixels with raw pointers, samples the source with
 * ClampBilinear, and scales alpha at the edges and RGB for shading.
 */
using RenleZa;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
    /// <summary>
    /// Extends Filter and uses the inherited isOnline, info and effectType members together with
    /// ClampBilinear.
    /// </summary>
    public class MapImage : Filter
    {
        #region Variables

        private bool waterDrop;
        /// <summary>
        /// Wrap-around shift applied by GetImg, counted in steps of one max-th of the source width
        /// and height.
        /// </summary>
        private int xOffset, yOffset;

        #endregion

        #region Constructors

        public MapImage() { Init(); }

        /// <summary>
        /// Init resets effectType to MapImage, so the requested type has to be assigned after Init;
        /// Clone depends on this to keep the shape.
        /// </summary>
        public MapImage(EffectType effectType)
        {
            Init();
            this.effectType = effectType;
        }

        #endregion

        #region From Interface

        public override void Init()
        {
            effectType = EffectType.MapImage;
            AutoCylinderColor = true;

            // Parameters are only registered in online mode. Apply reads them back as Bool1
            // (shadow), Bool2 (when false, flatten onto Color1), Color1 and List1 (an index into
            // et whose default 1 selects Cylinder).
            if (isOnline)
            {
                info.Initialize(effectType,
                    false, true, true,
                    null, // Int Params
                    new BoolParameter[] {
                        new BoolParameter(LanguageItem.IT_OPTION2, true, LanguageItem.IT_SHADOW),
                        new BoolParameter(LanguageItem.IT_PALETTE, false, LanguageItem.IT_AUTO_PALETTE_COLOR)
                    },
                    new ColorParameter[]{ // Color Params
                        new ColorParameter(LanguageItem.IT_DETAIL, Color.White, LanguageItem.IT_PALETTE_COLOR)
                    },
                    new ListParameter[]{  // List Params
                        new ListParameter(LanguageItem.IT_OPTION2, 1, LanguageItem.IT_MAPPING, "", et)
                   }
                );
            }
        }

        /// <summary>
        /// Builds a new MapImage with the same effectType and hands it to the base Clone overload.
        /// </summary>
        public override IFilter Clone() { return Clone(new MapImage(effectType)); }

        /// <summary>
        /// The parameter variants are the entries of et, and index i selects et[i].
        /// </summary>
        public override int GetParamCount() { return et.Length; }

        public override void SetParam(int index) { effectType = et[index]; }

        public override string GetParamName(int language, int index)
        {
            // SetParam changes effectType as a side effect, so listing the names leaves the filter
            // set to the last index that was asked for.
            SetParam(index);
            return LP.Text(language, LanguageItem.IT_MAPPING) + " = " + LP.Name(language, effectType);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Apply in online mode uses this same value as its flatten color, and ApplyCylinder uses
        /// it for the cap when AutoCylinderColor is false.
        /// </summary>
        public Color CylinderColor { get { return info.Color1; } set { info.Color1 = value; } }

        bool autoCylinderColor = true;
        public bool AutoCylinderColor { get { return autoCylinderColor; } set { autoCylinderColor = value; } }

        bool shadow = true;
        public bool Shadow { get { return shadow; } set { shadow = value; } }

        public bool WaterDrop { get { return waterDrop; } set { waterDrop = value; } }

        public int XOffset { get { return xOffset; } set { xOffset = value; } }

        public int YOffset { get { return yOffset; } set { yOffset = value; } }

        /// <summary>
        /// Divisor for XOffset/YOffset. With width 360 and max 36, an XOffset of 9 shifts the
        /// picture by 360*9/36 = 90 pixels.
        /// </summary>
        int max = 36;
        public int Max { get { return max; } set { max = value; } }

        // The following order must be the same as LanguageItem* Order!
        // New items must be added to the end with their own LanguageItem!
        // Items may not be deleted!
        EffectType[] et = { EffectType.Sphere, EffectType.Cylinder, EffectType.Cylinder12, EffectType.Cone, EffectType.Cone3, EffectType.Cube, EffectType.Cube3, EffectType.Cube34,
            EffectType.Cube4, EffectType.Sphere3, EffectType.Sphere4, EffectType.Sphere34, EffectType.Sphere12, EffectType.Prism12, EffectType.Prism3, EffectType.Prism4,
            EffectType.Prism, EffectType.Pyramid };

        #endregion

        #region Apply Filters

        /// <summary>
        /// Returns a w×h piece of srcImg, centered along the longer axis and wrapped by the
        /// offsets; the caller owns and disposes it. Only the longer axis gets a centering offset,
        /// so callers pass the full size on at least one axis. If anything fails, it falls back
        /// first to a plain crop and then to a full clone instead of returning null.
        /// </summary>
        Bitmap GetImg(Bitmap srcImg, int w, int h)
        {
            Bitmap img = null;
            try
            {
                int width = srcImg.Width, height = srcImg.Height, x = 0, y = 0;
                // Example: a 400×300 source with w = 300 gives x = 50 and y = 0.
                if (width > height) x = (width - w) / 2;
                else if (height > width) y = (height - h) / 2;

                if (xOffset == 0 && yOffset == 0)
                {
                    img = MyImage.Clone(srcImg, new Rectangle(x, y, w, h));
                }
                else
                {
                    try
                    {
                        img = MyImage.NewImage(srcImg, w, h);
                        Graphics g = Graphics.FromImage(img);
                        // Shift in pixels. The source is drawn up to four times so that the part
                        // shifted off the left or top reappears on the right or bottom.
                        int xo = width * xOffset / max, yo = height * yOffset / max;
                        // x1 and y1 are the source extents from the crop origin to the far edges.
                        int x1 = width - x, y1 = height - y;
                        // Main tile, drawn shifted left and up by xo and yo.
                        g.DrawImage(srcImg, new Rectangle(-xo, -yo, x1, y1), x, y, x1, y1, GraphicsUnit.Pixel);
                        // The right-hand tile fills the gap when the main tile ends before w.
                        if (-xo + x1 < w) g.DrawImage(srcImg, new Rectangle(-xo + x1, -yo, width, y1), 0, y, width, y1, GraphicsUnit.Pixel);
                        // The lower tile does the same when the main tile ends before h.
                        if (-yo + y1 < h) g.DrawImage(srcImg, new Rectangle(-xo, -yo + y1, x1, height), x, 0, x1, height, GraphicsUnit.Pixel);
                        // The diagonal tile covers the corner when both gaps exist.
                        if (-xo + x1 < w && -yo + y1 < h) g.DrawImage(srcImg, new Rectangle(-xo + x1, -yo + y1, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
                        g.Dispose(); g = null;
                    }
                    catch (System.Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
                    // If the wrapped drawing failed before an image was created, the result falls
                    // back to a plain centered crop.
                    if (img == null) img = MyImage.Clone(srcImg, new Rectangle(x, y, w, h));
                }
            }
            catch (System.Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            if (img == null) img = (Bitmap)srcImg.Clone();
            return img;
        }

        /// <summary>
        /// Wraps a square crop onto a disc of radius r = w/π. Because r·asin(distance/r) spans
        /// ±r·π/2 around the center, the mapped range πr matches the crop width w. Example: w = 314
        /// gives r ≈ 99.95, r0 = 99 and a 199×199 output.
        /// </summary>
        unsafe Bitmap ApplySphere(Bitmap srcImg)
        {
            int width = srcImg.Width, height = srcImg.Height;
            // The sphere uses the largest centered square of the source.
            int w = System.Math.Min(width, height);
            double r = w / System.Math.PI;
            int r0 = (int)r;
            int r02 = r0 * r0;
            // rt is the squared inner radius of the one-pixel antialiased rim.
            double rt = (r0 - 1) * (r0 - 1);
            // Must be small width/height.
            int width0 = 2 * r0 + 1, height0 = width0;

            Bitmap img = GetImg(srcImg, w, w);
            Bitmap img0 = MyImage.NewImage(srcImg, width0, height0);

            // Lock the bitmaps.
            BitmapData dstData = Utility.LockBits(img0, width0, height0, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = img.LockBits(new Rectangle(0, 0, w, w), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int dstOffset = dstData.Stride - width0 * 4;

            byte* dst = (byte*)dstData.Scan0.ToPointer();
            byte* src = (byte*)srcData.Scan0.ToPointer();

            // The first pass only finds the most negative mapped coordinates so that the second
            // pass can shift them to start at 0. mx0 and my0 start at 0, so positive minima are
            // ignored.
            double mx0 = 0, my0 = 0;

            for (int i = 0; i < height0; i++)
            {
                for (int j = 0; j < width0; j++)
                {
                    double x = j - r;
                    double y = i - r;
                    double d2 = x * x + y * y;

                    if (d2 < r02)
                    {
                        double distance = System.Math.Sqrt(d2);
                        double rt2 = r * System.Math.Asin(distance / r);
                        double theta = System.Math.Atan2(y, x);
                        double mx = r + rt2 * System.Math.Cos(theta);
                        double my = r + rt2 * System.Math.Sin(theta);
                        if (mx < mx0) mx0 = mx;
                        if (my < my0) my0 = my;
                    }
                }
            }

            for (int i = 0; i < height0; i++)
            {
                for (int j = 0; j < width0; j++)
                {
                    double x = j - r;
                    double y = i - r;
                    double d2 = x * x + y * y;
                    if (d2 < r02)
                    {
                        double distance = System.Math.Sqrt(d2);
                        // Arc length along the sphere: it grows from 0 at the center to r·π/2 at
                        // the rim, so the crop is stretched more strongly near the edge.
                        double rt2 = r * System.Math.Asin(distance / r);
                        double theta = System.Math.Atan2(y, x);
                        // After the shift, mx and my run from about 0 to πr = w, which covers the
                        // whole crop; ClampBilinear then fills the destination pixel from that
                        // position.
                        double mx = r + rt2 * System.Math.Cos(theta) - mx0;
                        double my = r + rt2 * System.Math.Sin(theta) - my0;
                        ClampBilinear(w, w, mx, my, dst, src, srcData.Stride);


                        // Pixels in the outer ring keep only 1 − (fractional part of the distance)
                        // of their alpha. For example, a distance of 98.3 keeps 70%.
                        if (d2 >= rt)
                        {
                            // Original image might be transparent, so the filter should reflect this.
                            double d = System.Math.Sqrt(d2);
                            d = 1 - (d - (int)d);
                            dst[3] = (byte)(d * dst[3]);
                        }

                        // Shade from rt2: 1.1 at the center (slightly brightened, with each
                        // channel capped at 255) falling to 1.1 − 3.5/4 ≈ 0.225 at the rim, where
                        // rt2 = w/2.
                        double c0 = 1.1 - 3.5 * rt2 / 2 / w;
                        // WaterDrop moves c0 three quarters of the way toward 1 (rim ≈ 0.81).
                        // Without shadow it moves halfway instead (rim ≈ 0.61).
                        if (waterDrop) c0 += (1 - c0) * 3 / 4;
                        else if (!shadow) c0 += (1 - c0) / 2;
                        if (c0 >= 0)
                        {
                            dst[2] = (byte)System.Math.Min(255, (c0 * dst[2]));
                            dst[1] = (byte)System.Math.Min(255, (c0 * dst[1]));
                            dst[0] = (byte)System.Math.Min(255, (c0 * dst[0]));
                        }
                    }
                    dst += 4;
                }
                // dstOffset skips the row padding between the stride and width0·4 bytes.
                dst += dstOffset;
            }

            // Unlock the bitmaps.
            Utility.UnlockBits(img0, dstData);
            Utility.UnlockBits(img, srcData);
            Utility.DisposeImage(ref img);
            return img0;
        }

        /// <summary>
        /// Wraps the whole image around the front half of a vertical cylinder seen slightly from
        /// above. Type 2 rotates the input by 90° first and rotates the result back, which gives a
        /// horizontal cylinder; every other type behaves like 1.
        /// </summary>
        unsafe Bitmap ApplyCylinder(Bitmap srcImg, int type)
        {
            int width = srcImg.Width, height = srcImg.Height;

            // biggest possible image.
            Bitmap img = GetImg(srcImg, width, height);

            if (type == 2) img.RotateFlip(RotateFlipType.Rotate90FlipNone);
            width = img.Width; height = img.Height;

            // r = width/π makes the visible half circumference πr equal to the source width, and
            // h0 is the half-height of the end ellipses. The output is one diameter wide, and its
            // height gains 2·h0 + 1 rows for the curved top and bottom.
            double r = width / System.Math.PI, h0 = r / 3d;
            int width0 = 2 * (int)r, height0 = height + (int)(2 * h0) + 1; // height0 for shadow

            // must be small width = Pi * r.
            Bitmap img0 = MyImage.NewImage(srcImg, width0, height0);

            BitmapData dstData = Utility.LockBits(img0, width0, height0, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = Utility.LockBits(img, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int dstOffset = dstData.Stride - width0 * 4;
            byte* dst = (byte*)dstData.Scan0.ToPointer();
            byte* src = (byte*)srcData.Scan0.ToPointer();
            for (int i = 0; i < height0; i++)
            {
                for (int j = 0; j < width0; j++)
                {                    
                    // theta runs from 0 at the left edge through π/2 at the center to π at j = 2r.
                    // Min caps the Acos argument at 1.
                    double theta = System.Math.Acos(System.Math.Min(1,(r - j)/r));
                    // Source rows are pushed down by h0 at the sides and by 2·h0 in the middle,
                    // which bends the top and bottom edges into ellipse arcs.
                    double eta=i-h0- System.Math.Abs(h0*System.Math.Sin(theta));

                    if (eta >= 0 && eta < height)
                    {
                        // The horizontal source position is the arc length theta·r, running from 0
                        // to width.
                        double mx = theta * r;

                        ClampBilinear(width, height, mx, eta, dst, src, srcData.Stride);

                        // Side shade: c = 1 in the center column and 1/3 at the sides, computed as
                        // 1 − t³ and then lifted by a third of the remainder.
                        double c = System.Math.Abs(r - j)/r;
                        c = 1-c*c*c;
                        c += (1 - c) / 3;

                        // The first and last source rows get their alpha scaled by i/height0.
                        if (eta < 1 || eta >height-2)
                        {
                            double c0 = i / (double)height0;
                            dst[3] = (byte)(c0 * dst[3]);
                        }

                        // A value of c = 1 leaves the pixel unchanged.
                        if (c >= 0 && c < 1)
                        {
                            dst[2] = (byte)(c * dst[2]);
                            dst[1] = (byte)(c * dst[1]);
                            dst[0] = (byte)(c * dst[0]);
                        }
                    }
                    dst += 4;
                }
                dst += dstOffset;
            }

            Utility.UnlockBits(img0, dstData);
            Utility.UnlockBits(img, srcData);

            // Shadow
            SolidBrush brush = new SolidBrush(autoCylinderColor ? Utility.GetPixel(img, 0, 0) : info.Color1);
            // Paints the top cap over the upper ellipse, 2.2·h0 tall and spanning the full width.
            // Its color is the crop's top-left pixel unless AutoCylinderColor is off, so img is
            // disposed only after it has been read. FillEllipse disposes the brush.
            FillEllipse(img0, brush, new Rectangle(-1, 0, width0 + 1, (int)(2.2 * h0)));

            // Undoes the 90° rotation applied to the input for type 2.
            if (type == 2) img0.RotateFlip(RotateFlipType.Rotate270FlipNone);
            Utility.DisposeImage(ref img);
            return img0;
        }
        
        /// <summary>
        /// Wraps the image around a cone whose apex sits at the top center; type 2 flips vertically
        /// before and after, which puts the apex at the bottom. The circle radius r0 of row i grows
        /// linearly from 0 at the apex to r at the base.
        /// </summary>
        unsafe Bitmap ApplyCone(Bitmap srcImg, int type)
        {
            int width = srcImg.Width, height = srcImg.Height;
            // biggest possible image.
            Bitmap img = GetImg(srcImg, width, height);

            if (type == 2) img.RotateFlip(RotateFlipType.Rotate180FlipX);
            width = img.Width; height = img.Height;

            // As with the cylinder, πr equals the source width; h0 is the ellipse depth added at
            // the base.
            double r = width / System.Math.PI, h0 = 2 * r / 3d;
            int width0 = 2 * (int)r + 1, height0 = height + (int)(h0) + 1;

            // must be small width = Pi * r.
            Bitmap img0 = MyImage.NewImage(srcImg, width0, height0);

            BitmapData dstData = Utility.LockBits(img0, width0, height0, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = Utility.LockBits(img, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int dstOffset = dstData.Stride - width0 * 4;

            byte* dst = (byte*)dstData.Scan0.ToPointer();
            byte* src = (byte*)srcData.Scan0.ToPointer();

            for (int i = 0; i < height0; i++)
            {
                for (int j = 0; j < width0; j++)
                {
                    // d and d1 are the left and right slanted edges: lines from the bottom corners
                    // up to (width0/2, 0).
                    double d = height0 - (double)height0 * j / (width0 / 2);
                    double d1 = -height0 + (double)height0 * j / (width0 / 2);

                    // Keeps pixels inside the triangle, plus one extra pixel for the antialiased
                    // edge.
                    if (i >= d - 1 && i >= d1 - 1)
                    {                        
                        double r0 = r*i/(height0-1);
                        double h1 = h0*i / (height0 - 1);

                        double theta = System.Math.Acos(System.Math.Min(1, (r - j) / r0));
                        double eta = i-System.Math.Abs(h1 * System.Math.Sin(theta));

                        if (eta >= 0 && eta < height)
                        {
                            // Row i reads a centered source slice of length π·r0 =
                            // width·i/(height0 − 1). That is the full width at the base row, and
                            // half of it, starting at width/4, halfway up.
                            double mx = width / 2d - (double)width * i / 2d / (height0 - 1) + theta * r0;

                            ClampBilinear(width, height, mx, eta, dst, src, srcData.Stride);

                            // Same shading curve as the cylinder, measured against this row's
                            // radius.
                            double c = System.Math.Abs(r - j)/r0;
                            c = 1 - c * c * c;
                            c += (1 - c) / 3;

                            // a is the pixel's coverage along the slanted edges, or along the
                            // bottom edge once eta passes height − 1; a = 1 leaves alpha
                            // unchanged.
                            double a = 1;
                            if (j < r && i < d)
                            {
                                a = 1 - (d - i);
                            }
                            else if (j > r && i < d1)
                            {
                                a = 1 - (d1 - i);
                            }
                            else if (eta > height - 1)
                            {
                                a = height - eta;
                            }
                              
                            if (a >= 0 && a < 1)
                            {
                                dst[3] = (byte)(a * dst[3]);
                            }                            
                            
                            if (c >= 0 && c < 1)
                            {
                                dst[2] = (byte)(c * dst[2]);
                                dst[1] = (byte)(c * dst[1]);
                                dst[0] = (byte)(c * dst[0]);
                            }
                        }
                    }
                    dst += 4;
                }
                dst += dstOffset;
            }

            Utility.UnlockBits(img0, dstData);
            Utility.UnlockBits(img, srcData);

            if (type == 2) img0.RotateFlip(RotateFlipType.Rotate180FlipX);

            // Cones taller than 6:5 are squashed to width0 × width0·6/5, so 201×300 becomes
            // 201×241. If Resize throws, the unscaled cone is returned.
            if (height0 * 5 > width0 * 6)
            {
                try
                {
                    Bitmap img1 = new Resize(width0, width0 * 6 / 5, InterpolationMode.Bicubic).Apply(img0);
                    Utility.DisposeImage(ref img0);
                    Utility.DisposeImage(ref img);
                    return img1;
                }
                catch (System.Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(ex);
                }
            }
            Utility.DisposeImage(ref img);
            return img0;
        }
        /// <summary>
        /// Fills an antialiased ellipse on bm and disposes the brush, so callers must not reuse the
        /// brush. Errors go to MyMsgBox.ErrorBoxDev.
        /// </summary>
        void FillEllipse(Bitmap bm, Brush brush, RectangleF rect)
        {
            try
            {
                Graphics g = Graphics.FromImage(bm);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillEllipse(brush, rect);
                g.Dispose();
                brush.Dispose(); brush = null;
            }
            catch (System.Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }

        /// <summary>
        /// Draws a prism as a front face mapped straight from the crop plus a shaded slanted side,
        /// with the edges antialiased through alpha. Types 2, 3 and 4 mirror horizontally, rotate
        /// by 180° or mirror vertically. Each of these transforms is its own inverse, so the same
        /// one is applied to the input and again to the output.
        /// </summary>
        unsafe Bitmap ApplyPrism(Bitmap srcImg, int type)
        {
            int width = srcImg.Width, height0 = srcImg.Height;
            double d = System.Math.Sqrt(3), D = 2 + d, D1 = 1 + d;
            // The crop has a height-to-width ratio of (1+√3):(2+√3) ≈ 0.732.
            int width1 = width, height1 = (int)(D1 * width / D);
            if (height0 < height1)
            {
                // This is the maximum permissible height.
                height1 = height0;
                // Example: a 1000×600 source would need height 732, which is too tall, so the crop
                // becomes 819×600.
                width1 = (int)(D * height0 / D1);
            }

            // Maximum permissible image.
            Bitmap img = GetImg(srcImg, width1, height1);
            width = img.Width; height0 = img.Height;

            // Geometry in units of r = width1/(1 + √3/2). For width1 = 819, r ≈ 438.9, which gives
            // a 629×490 output.
            double r = width1 / (1 + d / 2), h0 = r / 2, s = r * d / 4, h = r / 4;
            int width0 = (int)(r + s + 1), height = (int)(r * d / 2 + h + 1);

            // Maximum permissible opening for Prism.
            if (type == 2) img.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else if (type == 3) img.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if (type == 4) img.RotateFlip(RotateFlipType.Rotate180FlipX);

            // Small image for Prism.
            Bitmap img0 = MyImage.NewImage(srcImg, width0, height);

            // Lock the bitmaps.
            BitmapData dstData = Utility.LockBits(img0, width0, height, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = Utility.LockBits(img, width, height0, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int dstOffset = dstData.Stride - width0 * 4;

            byte* dst = (byte*)dstData.Scan0.ToPointer();
            byte* src = (byte*)srcData.Scan0.ToPointer();

            for (int y = 0; y < height; y++)
            {
                // dst advances in the loop header, so continue still moves on to the next pixel.
                for (int x = 0; x < width0; x++, dst += 4)
                {
                    // Default mapping for the front face: the source shifted down by h.
                    float mx = x;
                    float my = (float)(y + h);

                    double c = 1;
                    // d1 to d5 are the y values of the edge lines at column x. d1, d2 and d3 have
                    // slope ±√3, and d4 and d5 have slope −1/√3.
                    double d1 = height - d * x;
                    double d2 = -r * d / 2 + h + d * x;
                    double d3 = 0 - d * (r / 2 + r * d / 4) + d * x;

                    double d4 = h + h0 / d - x / d;
                    double d5 = height + r / d - x / d;

                    // Above d1 or d2 lies the side face; pixels there that fall outside the side
                    // face's bounds are skipped and left untouched.
                    if (y <= d1 - 1 || y <= d2 - 1)
                    {
                        if (x <= h0 || y >= d2 || y <= d3 - 1 || y <= d4 - 1 || y >= d5 + 1) continue;

                        double a = (y + r * d / 2 - h) / d;
                        mx = (float)(a + (x - a));
                        my = (float)(y + h - (x - a) / (2 * d));
                        // Side shade rises from 2/3 at x = h0 to 1 at x = 2·h0.
                        c = (2 + (x - h0) / h0) / 3;
                        // Within two pixels of d2, the shade is blended toward 1 to soften the
                        // fold line.
                        if (y > d2 - 2)
                        {
                            double c1 = d2 - y;
                            if (c1 > 1) c1 -= 1;
                            c = c1 * c + (1 - c1);
                        }
                    }
                    // Source positions outside the crop are not sampled.
                    if (mx >= 0 && mx < width && my >= 0 && my < height0)
                        ClampBilinear(width, height0, mx, my, dst, src, srcData.Stride);

                    // a0 is the edge coverage: d1 on the left part, and d3, d4 and d5 on the
                    // right, where each later test overrides the earlier ones.
                    double a0 = 1;
                    if (x < h0)
                    {
                        if (y < d1) a0 = 1 - (d1 - y);
                    }
                    else if (x > h0)
                    {
                        if (y < d3) a0 = 1 - (d3 - y);
                        if (y < d4) a0 = 1 - (d4 - y);
                        if (y > d5) a0 = 1 - (y - d5);
                    }
                    if (a0 >= 0 && a0 < 1) dst[3] = (byte)(a0 * dst[3]);

                    if (c >= 0 && c < 1)
                    {
                        dst[2] = (byte)(c * dst[2]);
                        dst[1] = (byte)(c * dst[1]);
                        dst[0] = (byte)(c * dst[0]);
                    }
                }
                dst += dstOffset;
            }

            // Unlock the bitmaps.
            Utility.UnlockBits(img0, dstData);
            Utility.UnlockBits(img, srcData);
            Utility.DisposeImage(ref img);

            if (type == 2) img0.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else if (type == 3) img0.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if (type == 4) img0.RotateFlip(RotateFlipType.Rotate180FlipX);
            return img0;
        }

        /// <summary>
        /// Builds a cube with front, right and top faces from a w×w crop, in a square of side w0 =
        /// 4w/6. With isSphere the crop is first clipped to its inscribed disc, so the same mapping
        /// shows pieces of a disc. Example: w = 600 gives cen = 300, line = 100 and w0 = 400.
        /// </summary>
        unsafe Bitmap ApplyCube(Bitmap srcImg, int type, bool isSphere)
        {               
            int width = srcImg.Width, height = srcImg.Height;
            int w = System.Math.Min(width, height);

            // cen and line come from integer divisions and are then stored as float.
            float cen = w / 2;
            int w0 = 4 * w / 6;
            float line = w / 6;

            Bitmap curImg = null;
            Bitmap img = GetImg(srcImg, w, w);
            if (isSphere)
            {
                // Texture-filling an ellipse keeps only the inscribed disc of the crop; the square
                // crop is disposed afterwards.
                TextureBrush tb = new TextureBrush(img);
                curImg = MyImage.NewImage(srcImg, img.Width, img.Height);
                Graphics g = Graphics.FromImage(curImg);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillEllipse(tb, 0, 0, img.Width, img.Height);
                g.Dispose();
                tb.Dispose(); tb = null;
                Utility.DisposeImage(ref img);
            }
            else curImg = img;

            // Same self-inverse mirror/rotate scheme as ApplyPrism, undone after the mapping.
            if (type == 2) curImg.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else if (type == 3) curImg.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if (type == 4) curImg.RotateFlip(RotateFlipType.Rotate180FlipX);
            
            Bitmap img0 = MyImage.NewImage(srcImg, w0, w0);

            BitmapData dstData = img0.LockBits(new Rectangle(0, 0, w0, w0), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = curImg.LockBits(new Rectangle(0, 0, w, w), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int dstOffset = dstData.Stride - w0 * 4;

            byte* src = (byte*)srcData.Scan0.ToPointer();
            byte* dst = (byte*)dstData.Scan0.ToPointer();
            for (int y = 0; y < w0; y++)
            {
                for (int x = 0; x < w0; x++)
                {
                    // Front face: the left half below the top band, copied from the crop's
                    // lower-left quarter. With w = 600, destination (50, 100) reads source (50,
                    // 300).
                    if (x < cen && y >= line)
                    {
                        ClampBilinear(w, w, (double)x, (double)(cen + (y - line)), dst, src, srcData.Stride);
                    }
                    else if (y < (line - x) || y > (line + w - x)) { }
                    else
                    {
                        // The two cut corners (above line − x and below line + w − x) are skipped.
                        // The rest belongs to the right or top face, and −1 marks no face, so
                        // nothing is sampled there.
                        float mx = -1, my = -1;
                        double c = 1;

                        if (x >= cen)
                        {
                            // The right face stretches each column by cen/line (3×) and shears so
                            // that my rises with x. Its shade runs from 2/3 at x = cen toward 1 at
                            // x = cen + line.
                            mx = cen + (x - cen) * cen / line;
                            my = y - line + x;
                            c = (2F + (x - cen) / line) / 3F;
                        }
                        // The top face is checked second, so it overrides the right face where
                        // both match. Its shade runs from 1 at y = 0 down to 2/3 at y = line.
                        if (y < line && x + y < w0)
                        {
                            mx = x - line + y;
                            my = y * cen / line;
                            c = (2F + (line - y) / line) / 3F;
                        }
                        if (mx >= 0 && mx < w && my >= 0 && my < w) ClampBilinear(w, w, (double)mx, (double)my, dst, src, srcData.Stride);
                        if (c >= 0 && c < 1)
                        {
                            dst[2] = (byte)(c * dst[2]);
                            dst[1] = (byte)(c * dst[1]);
                            dst[0] = (byte)(c * dst[0]);
                        }
                    }
                    dst += 4;
                }
                dst += dstOffset;
            }
            Utility.UnlockBits(img0, dstData);
            Utility.UnlockBits(curImg, srcData);
            // curImg is either the crop or the disc image, and whichever one it is gets disposed
            // here.
            Utility.DisposeImage(ref curImg);

            if (type == 2) img0.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else if (type == 3) img0.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if (type == 4) img0.RotateFlip(RotateFlipType.Rotate180FlipX);
            return img0;
        }

        /// <summary>
        /// Maps a 14:10 crop onto two visible faces of a pyramid with its apex at the top center,
        /// then stretches the result to 115% of its height. Example: 1400×1200 gives a 1400×1000
        /// crop at y = 100, cen = 700, and corners at (0,700), (700,1000) and (1400,700).
        /// </summary>
        unsafe Bitmap ApplyPyramid(Bitmap srcImg)
        {
            int width = srcImg.Width, height = srcImg.Height;
            int width0 = width, height0 = 10 * width / 14;
            // If the source is flatter than 14:10, the height decides instead: 1400×900 gives a
            // 1260×900 crop.
            if (height < height0) { height0 = height; width0 = 14 * height / 10; }

            Bitmap img = GetImg(srcImg, width0, height0);

            width = img.Width; height = img.Height;

            double cen = width0 / 2;
            Bitmap img0 = MyImage.NewImage(srcImg, width0, height0);

            BitmapData dstData = Utility.LockBits(img0, width0, height0, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = Utility.LockBits(img, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int dstOffset = dstData.Stride - width0 * 4;
            byte* dst = (byte*)dstData.Scan0.ToPointer();
            byte* src = (byte*)srcData.Scan0.ToPointer();

            for (int y = 0; y < height0; y++)
            {
                for (int x = 0; x < width0; x++)
                {
                    // Nothing is drawn outside the four edges: the two upper slopes and the two
                    // lower ones with slope 3/7. Note that 3 * x / 7 is integer division.
                    if (y < (cen - x) || y < (x - cen) || y > cen + 3 * x / 7 || y > cen + cen * 6d / 7d - 3 * x / 7) { }
                    else
                    {
                        float mx = x, my = y;
                        double c = 1;

                        // Left face: the source is sheared by (cen − x)·3/7 and shaded from 0.2 at
                        // x = 0 to 0.9 at the apex column.
                        if (x <= cen)
                        {
                            my = (float)(y - (cen - x) * 3 / 7d);
                            c = (2 + 7 * x / cen) / 10;
                        }
                        else
                        {
                            my = (float)(y - (x - cen) * 3 / 7d);
                            // Right face: shaded from 1.0 next to the center down to 0.5 at the
                            // right edge.
                            c = (10 - 5 * (x - cen) / cen) / 10;
                        }
                        if (mx >= 0 && mx < width && my >= 0 && my < height) ClampBilinear(width, height, mx, my, dst, src, srcData.Stride);
                        if (c >= 0 && c < 1)
                        {
                            dst[2] = (byte)(c * dst[2]);
                            dst[1] = (byte)(c * dst[1]);
                            dst[0] = (byte)(c * dst[0]);
                        }
                    }
                    dst += 4;
                }
                dst += dstOffset;
            }

            Utility.UnlockBits(img0, dstData);
            Utility.UnlockBits(img, srcData);
            Utility.DisposeImage(ref img);
            try
            {
                // Vertical stretch to 115%. Any Resize failure is swallowed, and the unstretched
                // image is returned.
                Bitmap img1 = new Resize(img0.Width, img0.Height * 115 / 100, InterpolationMode.Bicubic).Apply(img0);
                Utility.DisposeImage(ref img0);
                return img1;
            }
            catch { }
            return img0;
        }
        #endregion

        #region Main Apply

        /// <summary>
        /// In online mode the parameters override the fields: shadow comes from Bool1,
        /// AutoCylinderColor is forced on, and the shape comes from et[List1], so the order of et
        /// matters.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            EffectType eType = effectType;
            if (isOnline)
            {
                shadow = info.Bool1;
                autoCylinderColor = true;
                eType = et[info.List1];
            }
            Bitmap img = Apply(srcImg, eType);
            // Unless Bool2 is set, the shape is drawn over a new image made from info.Color1, and
            // the shape image is disposed.
            if (isOnline && !info.Bool2)
            {
                Bitmap img1 = MyImage.NewImage(img, info.Color1);
                Graphics g = Graphics.FromImage(img1);
                g.DrawImage(img, 0, 0);
                g.Dispose(); g = null;
                Utility.DisposeImage(ref img);
                img = img1;
            }
            return img;
        }
        /// <summary>
        /// Maps each EffectType to one Apply* call. The Sphere3, Sphere4, Sphere34 and Sphere12
        /// types use ApplyCube with the disc option, while Sphere alone uses ApplySphere.
        /// </summary>
        public Bitmap Apply(Bitmap srcImg, EffectType type)
        {
            if (type == EffectType.Sphere) return ApplySphere(srcImg);
            else if (type == EffectType.Cylinder) return ApplyCylinder(srcImg, 1);
            else if (type == EffectType.Cylinder12) return ApplyCylinder(srcImg, 2);
            else if (type == EffectType.Cone) return ApplyCone(srcImg, 1);
            else if (type == EffectType.Cone3) return ApplyCone(srcImg, 2);
            else if (type == EffectType.Cube) return ApplyCube(srcImg, 1, false);
            else if (type == EffectType.Cube3) return ApplyCube(srcImg, 2, false);
            else if (type == EffectType.Cube34) return ApplyCube(srcImg, 3, false);
            else if (type == EffectType.Cube4) return ApplyCube(srcImg, 4, false);
            else if (type == EffectType.Sphere3) return ApplyCube(srcImg, 1, true);
            else if (type == EffectType.Sphere4) return ApplyCube(srcImg, 2, true);
            else if (type == EffectType.Sphere34) return ApplyCube(srcImg, 3, true);
            else if (type == EffectType.Sphere12) return ApplyCube(srcImg, 4, true);
            else if (type == EffectType.Prism12) return ApplyPrism(srcImg, 1);
            else if (type == EffectType.Prism3) return ApplyPrism(srcImg, 2);
            else if (type == EffectType.Prism4) return ApplyPrism(srcImg, 3);
            else if (type == EffectType.Prism) return ApplyPrism(srcImg, 4);
            else if (type == EffectType.Pyramid) return ApplyPyramid(srcImg);
            // Any other type, including MapImage itself, falls back to a vertical cylinder.
            return ApplyCylinder(srcImg, 1);
        }

        #endregion
    }
}
