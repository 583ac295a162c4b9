/*
 * Builds mirror-kaleidoscope filters on GDI+ bitmaps: each one paints a wedge or triangle of the
 * source with a texture brush, shifted along the longer side by a 0–100 percentage, then mirrors
 * and rotates copies of that piece into a symmetric figure. Kaleidoscope30 and Kaleidoscope60 use
 * a 30-degree wedge and Kaleidoscope45 a right triangle. KaleidoscopeDouble runs Kaleidoscope60
 * twice on a half-size copy, and KaleidoscopePattern shrinks the image, runs one of those two and
 * repeats the result in a staggered grid. Every filter reads its settings from its info object,
 * which SetParam overwrites with one of 40 presets. Filters that reuse another filter copy values
 * into that inner instance before each call, and the inner instance keeps them afterwards. Apply
 * results pass through ApplyBrush with the original source, except the tiled branch of
 * Kaleidoscope60, which returns the other filter's output directly.
 */
using System;
using RenleZa;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
    /// <summary>
    /// Builds a mirrored figure from a 30-degree wedge of the source; info.Bool2 switches Apply to
    /// a four-quadrant tiled version of it.
    /// </summary>
    public class Kaleidoscope30 : Filter
    {
        //0Angle1IsImage2TiledImage3Fill4FillColor
        public override void Init()
        {
            effectType = EffectType.KALEIDOSCOPE30;
            // Registers one 0–100 integer (default 50, shown with a percent unit), three booleans
            // defaulting to false and a colour defaulting to white; the null arguments leave those
            // parameter positions empty.
            info.Initialize(effectType, false, false, true, new IntParameter(LanguageItem.LANGUAGE_KALEIDOSCOPE30_ANGLE,50, 0, 100, LanguageItem.LANGUAGE_ANGLE,"%"), null, null, null,
                new BoolParameter(LanguageItem.LANGUAGE_ORIGINAL_IMAGE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_ORIGINAL_IMAGE_COMMENT),
                new BoolParameter(LanguageItem.LANGUAGE_TILED_IMAGE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_TILED_IMAGE_COMMENT),
                new BoolParameter(LanguageItem.LANGUAGE_FILL, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_FILL_COMMENT),
                null,
                new ColorParameter(LanguageItem.LANGUAGE_FILL_COLOR, Color.White, LanguageItem.LANGUAGE_KALEIDOSCOPE30_FILL_COLOR_COMMENT),
                null, null, null, null
             );
        }
        public override IFilter Clone()
        {
            return Clone(new Kaleidoscope30());
        }
        public override int GetParamCount()
        {
            // Forty presets: SetParam maps indices 0–19 and 20–39 to the same twenty angle steps,
            // differing only in the tiled flag.
            return 2 * 20;
        }
        public override void SetParam(int index)
        {
            // Index 0–19 gives Int1 = 0, 5, …, 95 with tiling off; 20–39 repeats those steps with
            // tiling on, e.g. index 27 gives Int1 35 and Bool2 true.
            if (index < 20)
            {
                info.Int1 = 5 * index;
                info.Bool2 = false;
            }
            else
            {
                info.Int1 = 5 * (index - 20);
                info.Bool2 = true;
            }
            // Every preset also turns off the flipped-source option, sets Bool3 and resets the
            // fill colour to white, so presets never carry these over from earlier settings.
            info.Bool1 = false;
            info.Bool3 = true;
            info.Color1 = Color.White;
        }
        public override String GetParamName(int language, int index)
        {
            // The preset is loaded into info first because the name is built from info's current
            // values; the filter keeps that preset afterwards.
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 2);
        }
        public Kaleidoscope30()
        {
            // Init runs in the constructor so info holds the effect type and parameter defaults
            // before SetParam or Apply read it.
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap kaleidoscopeImg;
            if (info.Bool2)
                kaleidoscopeImg = ApplySeamlessTile(srcImg);
            else 
                kaleidoscopeImg = ApplySingle(srcImg);
            return ApplyBrush(srcImg, kaleidoscopeImg);
        }

        /// <summary>
        /// Makes a seamless tile: builds a single kaleidoscope from a half-size copy, then mirrors
        /// it into a 2x2 block so opposite edges match. E.g. an 800x600 source shrinks to 400x300,
        /// ApplySingle returns 600x519, and the result is 1200x1038.
        /// </summary>
        public Bitmap ApplySeamlessTile(Bitmap srcImg)
        {
            // create src image 
            int width = Math.Max(1, srcImg.Width / 2);
            // Math.Max keeps both sides at least 1 pixel for tiny sources, since Resize receives
            // these values directly.
            int height = Math.Max(1, srcImg.Height / 2);
            Bitmap srcImg1 = new Resize(width, height, InterpolationMode.Bicubic).Apply(srcImg);
            // create and apply effect
            Bitmap dstImage1 = ApplySingle(srcImg1);
            // create and rotate source Images
            width = dstImage1.Width;
            height = dstImage1.Height;
            // copy in sourceFrame
            Graphics g = Graphics.FromImage(dstImage1);
            g.SmoothingMode = SmoothingMode.None;
            // Snapshot taken before any drawing so the final DrawImage restores the unaltered
            // result; the mirrored copies drawn in between remain visible only where that snapshot
            // has transparent or partly transparent pixels.
            Bitmap dstImage1_clone = (Bitmap)dstImage1.Clone();
            // copy half on top of destination
            Bitmap tmp = MyImage.Clone(dstImage1, new Rectangle(0, 0, width / 2, height));
            tmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
            g.DrawImage(tmp, 2, 0); 
            g.DrawImage(tmp, 0, 0);
            tmp.Dispose();
            // copy half on top of destination (flipped)
            tmp = MyImage.Clone(dstImage1, new Rectangle(0, 0, width / 2, height));
            tmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
            // A left-right mirror of the left half goes into the right half, making that layer
            // symmetric about the vertical centre line.
            g.DrawImage(tmp, width / 2 , 0);
            tmp.Dispose();
            // final paint
            g.DrawImage(dstImage1_clone, 0, 0);
            dstImage1_clone.Dispose();
            g.Dispose();

            // The canvas is twice the kaleidoscope size in both directions, one quadrant per
            // mirrored copy.
            Bitmap dstImage2 = MyImage.NewImage(srcImg, 2 * width, 2 * height);

            g = Graphics.FromImage(dstImage2);
            g.SmoothingMode = SmoothingMode.None;
            // Each RotateFlip below changes dstImage1 in place and builds on its previous state:
            // FlipX mirrors it for the top right, Rotate180FlipX (a vertical flip) on top of that
            // gives a 180-degree turn for the bottom right, and a further FlipX leaves only the
            // vertical flip for the bottom left. Neighbouring quadrants are mirror images, so the
            // tile's edges line up.
            g.DrawImage(dstImage1, 0, 0); // top left
            dstImage1.RotateFlip(RotateFlipType.RotateNoneFlipX);
            g.DrawImage(dstImage1, width, 0); // top right
            dstImage1.RotateFlip(RotateFlipType.Rotate180FlipX);
            g.DrawImage(dstImage1, width, height); // bottom right
            dstImage1.RotateFlip(RotateFlipType.RotateNoneFlipX);
            g.DrawImage(dstImage1, 0, height); // bottom left
            g.Dispose();

            // clear memory
            Utility.DisposeImage(ref srcImg1);
            // dstImage1 is disposed only after all four draws, since each draw reads its current
            // flipped state.
            Utility.DisposeImage(ref dstImage1);

            return dstImage2;
        }

        /// <summary>
        /// Paints a 30-degree wedge of the source into a narrow stripe, places it at three
        /// orientations on a 2*minSide by sqrt(3)*minSide canvas, and mirrors the left half onto
        /// the right.
        /// </summary>
        public Bitmap ApplySingle(Bitmap srcImg)
        {
            bool isTilted = info.Bool2;
            int width = srcImg.Width;
            int height = srcImg.Height;
            int minSide = Math.Min(width, height);
            // 4-sided polygon
            double dblSidesBase = minSide * Math.Sqrt(4 / 3.0);
            int sidesBase = (int)dblSidesBase;
            if (dblSidesBase - sidesBase > 0.5)
                sidesBase = sidesBase + 1;
            //
            TextureBrush brush;
            Bitmap imgRotate = null;
            // With Bool1 set, the brush samples a flipped clone: mirrored left-right for portrait
            // sources, flipped top-to-bottom otherwise (Rotate180FlipX is a vertical flip). The
            // clone is disposed once the stripe is drawn.
            if (info.Bool1)
            {
                imgRotate = (Bitmap)srcImg.Clone();
                imgRotate.RotateFlip(height > width ? RotateFlipType.RotateNoneFlipX : RotateFlipType.Rotate180FlipX);
                brush = new TextureBrush(imgRotate);
            }
            else
            {
                brush = new TextureBrush(srcImg);
            }
            // create polygon
            Bitmap stripe = MyImage.NewImage(srcImg, sidesBase/2 + 1, minSide + 1);
            float t = sidesBase / 2.0f;
            // The points trace a wedge t wide along the top that narrows to one pixel at the
            // bottom, where its 30-degree tip lies; the extra points (t,1) and (1,minSide) keep
            // the ends from collapsing to single points.
            PointF[] points =
            {
                new PointF(  0f,     0f),
                new PointF( t,     0f),
                new PointF( t,      1f),
                new PointF( 1f, minSide),
                new PointF(  0f, minSide),
            };
            // translate brush
            if(height > width)
            {
                // Portrait: the brush moves up by Int1 percent of the extra height, computed in
                // integers so the fraction is dropped, and is offset sideways by (t - minSide)/2.
                // E.g. minSide 300, height 500, Int1 50 gives an upward shift of 100 and a
                // sideways offset of (173 - 300)/2 = -63.5.
                float shiftHeight = info.Int1 * (height - minSide)/100;;
                brush.TranslateTransform((t - minSide)/2,  -shiftHeight);
            }
            else
            {
                // Landscape or square: the brush moves left by Int1 percent of width minus t, so 0
                // samples the left edge and 100 puts the wedge's right edge at the image's right
                // edge; e.g. width 800, t 173, Int1 50 gives 313.5. Since t is below width, the
                // guard only skips the call when Int1 is 0.
                float shiftWidth = info.Int1 * (width - t) / 100f;
                if (shiftWidth > 0)
                    brush.TranslateTransform(-shiftWidth, 0);
            }
            // draw
            Graphics g = Graphics.FromImage(stripe);
            g.SmoothingMode = SmoothingMode.None;
            // The polygon is filled twice, first aliased and then anti-aliased, so the stripe gets
            // a solid interior from the first pass and smoothed edges from the second.
            g.FillPolygon(brush, points);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPolygon(brush, points);
            g.Dispose();
            brush.Dispose();
            brush = null;
            Utility.DisposeImage(ref imgRotate);
            // create dest image
            double destHeightDouble = Math.Sqrt(3) * minSide; // height
            // With tiling or Bool3 set, the canvas is made without info.Color1; otherwise that
            // colour is passed as its background. The height is truncated, e.g. 600x519 for
            // minSide 300.
            Bitmap dstImg = (isTilted || info.Bool3) ? MyImage.NewImage(srcImg, 2*minSide, (int)destHeightDouble) : MyImage.NewImage(srcImg, 2 * minSide, (int)destHeightDouble, info.Color1); // width = minSide
            g = Graphics.FromImage(dstImg);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            // set base stripe
            Bitmap tmp = (Bitmap)stripe.Clone();
            // Rotate270FlipX swaps the stripe's width and height so it lies on its side, drawn
            // flush with the bottom edge of the canvas.
            tmp.RotateFlip(RotateFlipType.Rotate270FlipX);
            g.DrawImage(tmp, 0, dstImg.Height - tmp.Height);
            Utility.DisposeImage(ref tmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // set flipped stripe
            Bitmap stripeFlip = (Bitmap)stripe.Clone();
            stripeFlip.RotateFlip(RotateFlipType.Rotate180FlipX);
            // Transforms apply to points in reverse order of these calls, so the flipped stripe is
            // first turned 30 degrees about its own origin and then moved to (minSide, 0), the top
            // centre.
            g.TranslateTransform(minSide, 0);
            g.RotateTransform(30);
            g.DrawImage(stripeFlip, 0, 0);
            Utility.DisposeImage(ref stripeFlip);
            g.ResetTransform();
            // set stripe
            g.TranslateTransform(minSide / 2f, (float)destHeightDouble / 2f);
            g.RotateTransform(30);
            g.DrawImage(stripe, 0, 0);
            Utility.DisposeImage(ref stripe);
            // clear transorfmation (for draw image must be zerro) and copy flipped dstImg
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            // The transform must be reset before the next draw: the left minSide columns are
            // copied, mirrored left-right and drawn at x = minSide over the right half, so the
            // canvas ends up symmetric about its vertical centre line.
            Bitmap tmp2 = MyImage.Clone(dstImg, new Rectangle(0,0,minSide,dstImg.Height ));
            tmp2.RotateFlip(RotateFlipType.RotateNoneFlipX);
            g.ResetTransform();
            g.DrawImage(tmp2, minSide, 0);
            Utility.DisposeImage(ref tmp2);
            g.Dispose();
            return dstImg;
        }
    }


    /// <summary>
    /// Cuts a right triangle from the source and mirrors it into a square 2x2 block; Bool2 runs the
    /// effect twice.
    /// </summary>
    public class Kaleidoscope45 : Filter
    {
        public override void Init()
        {
            effectType = EffectType.KALEIDOSCOPE45;
            // Same angle parameter as Kaleidoscope30 but only two booleans; the remaining slots
            // are empty.
            info.Initialize(effectType, false, false, true, new IntParameter(LanguageItem.LANGUAGE_KALEIDOSCOPE30_ANGLE, 50, 0, 100, LanguageItem.LANGUAGE_ANGLE, "%"), null, null, null,
                new BoolParameter(LanguageItem.LANGUAGE_ORIGINAL_IMAGE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_ORIGINAL_IMAGE_COMMENT),
                new BoolParameter(LanguageItem.LANGUAGE_DOUBLE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE45_DOUBLE_COMMENT),
                null, null, null, null, null, null, null
             );
        }
        public override IFilter Clone()
        {
            return Clone(new Kaleidoscope45());
        }
        public override int GetParamCount()
        {
            return 2 * 20;
        }
        public override void SetParam(int index)
        {
            // Same preset split as Kaleidoscope30: index 0–19 gives Int1 = 5*index with the double
            // pass off, 20–39 the same steps with it on. Unlike Kaleidoscope30, the presets leave
            // Bool3 and the colour alone.
            if (index < 20)
            {
                info.Int1 = 5 * index;
                info.Bool2 = false;
            }
            else
            {
                info.Int1 = 5 * (index - 20);
                info.Bool2 = true;
            }
            info.Bool1 = false;
        }
        public override String GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 2);
        }
        public Kaleidoscope45()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap kaleidoscopeImg;
            if (info.Bool2)
                kaleidoscopeImg = ApplyDouble(srcImg);
            else
                kaleidoscopeImg = ApplySingle(srcImg);
            return ApplyBrush(srcImg, kaleidoscopeImg);
        }

        /// <summary>
        /// Runs ApplySingle on a half-size copy and then again on that result, each pass producing
        /// a square twice the shorter side: 800x600 becomes 400x300, then 600x600, then 1200x1200.
        /// </summary>
        public Bitmap ApplyDouble(Bitmap srcImg)
        {
            Resize resize = new Resize(srcImg.Width/2, srcImg.Height/2, InterpolationMode.Bicubic);
            Bitmap smallImg = resize.Apply(srcImg);

            Bitmap singleImg = ApplySingle(smallImg);
            Bitmap doubledImg = ApplySingle(singleImg);

            // clear memory
            Utility.DisposeImage(ref smallImg);
            Utility.DisposeImage(ref singleImg);

            return doubledImg;
        }

        /// <summary>
        /// Paints the upper-left triangle of a minSide square from the source, mirrors it into a
        /// 2*minSide square, then draws a 90-degree turned copy of that block over it.
        /// </summary>
        public Bitmap ApplySingle(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            int minSide = Math.Min(width, height);

            // convert attitude to square
            Bitmap srcSquared = MyImage.NewImage(srcImg, minSide, minSide); 
            TextureBrush brush;
            Bitmap imgRotate = null;
            // Same flipped-source option as Kaleidoscope30: the clone replaces the source as the
            // brush texture and is disposed after filling.
            if (info.Bool1)
            {
                imgRotate = (Bitmap)srcImg.Clone();
                imgRotate.RotateFlip(height > width ? RotateFlipType.RotateNoneFlipX : RotateFlipType.Rotate180FlipX);
                brush = new TextureBrush(imgRotate);
            }
            else
            {
                brush = new TextureBrush(srcImg);
            }
            // create polygon
            Point[] points =
            {
                new Point() { X = 0, Y = 0 },
                new Point() { X = minSide, Y = 0 },
                new Point() { X = 0, Y = minSide },
            };
            // translate affine
            if (height > width)
            {
                // The brush moves along the longer side by Int1 percent of the excess length, in
                // integer arithmetic; there is no cross-axis offset, and the translation is
                // skipped when the shift is 0, as for square sources or Int1 0.
                float shiftHeight = info.Int1 * (height - minSide) / 100; ;
                if (shiftHeight > 0)
                    brush.TranslateTransform(0, -shiftHeight);
            }
            else
            {
                float shiftWidth = info.Int1 * (width - minSide) / 100;
                if (shiftWidth > 0)
                    brush.TranslateTransform(-shiftWidth, 0);
            }
            // draw
            Graphics g = Graphics.FromImage(srcSquared);
            g.SmoothingMode = SmoothingMode.None;
            g.FillPolygon(brush, points);
            g.Dispose();
            brush.Dispose();
            brush = null;
            Utility.DisposeImage(ref imgRotate);
            // create seamless
            Bitmap part1 = (Bitmap)srcSquared.Clone();
            part1.RotateFlip(RotateFlipType.RotateNoneFlipX);
            Bitmap dstImg = MyImage.NewImage(srcImg, 2 * minSide, 2 * minSide);
            g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.None;
            g.DrawImage(part1, 0, 0); // top-left
            g.DrawImage(srcSquared, minSide, 0); // top-right
            // Rotate180FlipX is a vertical flip, so the bottom row mirrors the top row about y =
            // minSide; part1 ends up turned 180 degrees.
            part1.RotateFlip(RotateFlipType.Rotate180FlipX);
            srcSquared.RotateFlip(RotateFlipType.Rotate180FlipX);
            g.DrawImage(part1, 0, minSide); // bottom-left
            g.DrawImage(srcSquared, minSide, minSide); // bottom-right

            // clear images
            Utility.DisposeImage(ref part1);
            Utility.DisposeImage(ref srcSquared);

            // dstImg is square, so its copy keeps the 2*minSide size after the 90-degree turn and
            // lines up exactly when drawn over it at the origin.
            Bitmap part2 = (Bitmap)dstImg.Clone();
            part2.RotateFlip(RotateFlipType.Rotate90FlipNone);
            g.DrawImage(part2, 0, 0);
            Utility.DisposeImage(ref part2);
            g.Dispose();
            return dstImg;
        }
    }

    /// <summary>
    /// Joins two mirrored 30-degree wedges into a 60-degree sector, copies it at plus and minus 60
    /// degrees and mirrors that into the lower half; Bool2 hands the work to a
    /// KaleidoscopeSeamlessTile filter.
    /// </summary>
    public class Kaleidoscope60 : Filter
    {
        //0Angle1IsImage2TiledImage3Fill4FillColor
        public override void Init()
        {
            effectType = EffectType.KALEIDOSCOPE60;
            info.Initialize(effectType, false, false, true, new IntParameter(LanguageItem.LANGUAGE_KALEIDOSCOPE30_ANGLE, 50, 0, 100, LanguageItem.LANGUAGE_ANGLE, "%"), null, null, null,
                new BoolParameter(LanguageItem.LANGUAGE_ORIGINAL_IMAGE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_ORIGINAL_IMAGE_COMMENT),
                new BoolParameter(LanguageItem.LANGUAGE_TILED_IMAGE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_TILED_IMAGE_COMMENT),
                new BoolParameter(LanguageItem.LANGUAGE_FILL, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_FILL_COMMENT),
                null,
                new ColorParameter(LanguageItem.LANGUAGE_FILL_COLOR, Color.White, LanguageItem.LANGUAGE_KALEIDOSCOPE30_FILL_COLOR_COMMENT),
                null, null, null, null
             );
        }
        public override IFilter Clone()
        {
            return Clone(new Kaleidoscope60());
        }
        public override int GetParamCount()
        {
            return 2 * 20;
        }
        public override void SetParam(int index)
        {
            // Here the second half of the presets switches Bool1, the flipped-source option, while
            // tiling is always off; e.g. index 25 gives Int1 25 and Bool1 true.
            if (index < 20)
            {
                info.Int1 = 5 * index;
                info.Bool1 = false;
            }
            else
            {
                info.Int1 = 5 * (index - 20);
                info.Bool1 = true;
            }
            info.Bool2 = false;
            info.Bool3 = true;
            info.Color1 = Color.White;
        }
        public override String GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }
        public Kaleidoscope60()
        {
            Init();
        }
        /// <summary>
        /// Clears Bool2 on this instance before applying, so this call and every later Apply take
        /// the non-tiled path until Bool2 is set again.
        /// </summary>
        public Bitmap ApplySeamlessTile(Bitmap srcImg)
        {
            info.Bool2 = false;
            return Apply(srcImg);
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Tiled mode copies the angle and flipped-source settings into a new
            // KaleidoscopeSeamlessTile filter and returns its output without ApplyBrush; Bool3 and
            // the colour are not passed on.
            if (info.Bool2)
            {
                Filter filter = new KaleidoscopeSeamlessTile();
                filter.info.Int1 = info.Int1;
                filter.info.Bool1 = info.Bool1;
                filter.info.Bool2 = false; // always without tile
                return filter.Apply(srcImg);
            }
            int width = srcImg.Width;
            int height = srcImg.Height;
            int minSide = Math.Min(width, height);
            // 6-sides polygon
            double dblSidesBase = minSide * Math.Sqrt(4 / 3.0);
            int sidesBase = (int)dblSidesBase;
            if (dblSidesBase - sidesBase > 0.5)
                sidesBase = sidesBase + 1;
            //
            Graphics g;
            TextureBrush brush;
            Bitmap imgRotate = null;
            if (info.Bool1)
            {
                imgRotate = (Bitmap)srcImg.Clone();
                imgRotate.RotateFlip(height > width ? RotateFlipType.RotateNoneFlipX : RotateFlipType.Rotate180FlipX);
                brush = new TextureBrush(imgRotate);
            }
            else
            {
                brush = new TextureBrush(srcImg);
            }
            // create polygon
            Bitmap stripe = MyImage.NewImage(srcImg, sidesBase / 2 + 1, minSide);
            float t = sidesBase / 2.0f;
            PointF[] points =
            {
                new PointF(  0f,     0f),
                new PointF( t,     0f),
                new PointF( t,      1f),
                new PointF( 1f, minSide),
                new PointF(  0f, minSide),
            };
            // translate brush
            if (height > width)
            {
                float shiftHeight = info.Int1 * (height - minSide) / 100; ;
                brush.TranslateTransform((t - minSide) / 2, -shiftHeight);
            }
            else
            {
                float shiftWidth = info.Int1 * (width - t) / 100f;
                if (shiftWidth > 0)
                    brush.TranslateTransform(-shiftWidth, 0);
            }
            // draw
            g = Graphics.FromImage(stripe);
            g.SmoothingMode = SmoothingMode.None;
            g.FillPolygon(brush, points);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPolygon(brush, points);
            g.Dispose();
            g = null;
            brush.Dispose();
            brush = null;
            Utility.DisposeImage(ref imgRotate);
            // create dest image
            Bitmap part = (Bitmap)stripe.Clone();
            part.RotateFlip(RotateFlipType.RotateNoneFlipX);
            // Canvas 2*sidesBase wide and 2*minSide tall; the steps up to the rotations fill the
            // top half, and the last step mirrors it into the bottom half.
            Bitmap dstImg = MyImage.NewImage(srcImg, 2 * sidesBase, 2 * minSide);
            g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.None;
            // The mirrored part and the stripe meet at x = sidesBase, two 30-degree wedges forming
            // a 60-degree sector with its tip at (sidesBase, minSide). Each is drawn twice, one
            // pixel apart, so the seam has no gap: for minSide 300, sidesBase 346 and part width
            // 174, part lands at 173 and 172 and the stripe at 345 and 346.
            g.DrawImage(part, sidesBase - part.Width + 1, 0);
            g.DrawImage(stripe, sidesBase - 1, 0);
            g.DrawImage(part, sidesBase - part.Width, 0);
            g.DrawImage(stripe, sidesBase, 0);
            // clear memory
            Utility.DisposeImage(ref stripe);
            Utility.DisposeImage(ref part);
            Bitmap dstImgClone;
            // Without Bool3, a fresh canvas made from the drawn image and info.Color1 becomes
            // dstImg and the drawn image is painted onto it; the drawn image itself then serves as
            // the source for the rotated copies. With Bool3, a plain clone plays that role.
            if (!info.Bool3)
            {
                Bitmap tmpImg = dstImg;
                dstImg = MyImage.NewImage(tmpImg, info.Color1);
                g.Dispose();
                g = null;
                g = Graphics.FromImage(dstImg);
                g.DrawImage(tmpImg, 0, 0);
                dstImgClone = tmpImg;
            }
            else
            {
                dstImgClone = (Bitmap)dstImg.Clone();
            }
            // create flipped partd of image
            Matrix matrix = new Matrix();
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // RotateAt turns the sector copies by 60 degrees each way about (sidesBase, minSide),
            // the shared tip, so three 60-degree sectors fan across the top half.
            matrix.RotateAt(60, new PointF(sidesBase, minSide));
            g.Transform = matrix;
            g.DrawImage(dstImgClone, 0, 0);
            // Both the matrix and the Graphics transform are cleared so the second rotation does
            // not stack on the first.
            matrix.Reset();
            g.ResetTransform();
            matrix.RotateAt(-60, new PointF(sidesBase, minSide));
            g.Transform = matrix;
            g.DrawImage(dstImgClone, 0, 0);
            matrix.Dispose();
            matrix = null;
            // clear memory
            Utility.DisposeImage(ref dstImgClone);

            g.ResetTransform();
            g.SmoothingMode = SmoothingMode.None;
            // The top minSide rows are copied, flipped vertically and drawn below, completing the
            // figure around the centre point (sidesBase, minSide).
            Bitmap originalHeight = MyImage.Clone(dstImg, new Rectangle(0, 0, dstImg.Width, minSide));
            originalHeight.RotateFlip(RotateFlipType.Rotate180FlipX);
            g.DrawImage(originalHeight, 0, minSide);
            Utility.DisposeImage(ref originalHeight);
            g.Dispose();
            g = null;
            // This non-tiled path calls ApplyBrush itself before returning.
            return ApplyBrush(srcImg, dstImg);
        }
    }

    /// <summary>
    /// Runs Kaleidoscope60 twice on a half-size copy: the first pass with Int1 in tiled mode, the
    /// second with Int2 and this filter's own tiling and fill settings.
    /// </summary>
    public class KaleidoscopeDouble : Filter
    {
        //0Angle1IsImage2TiledImage3Fill4FillColor
        public override void Init()
        {
            effectType = EffectType.KALEIDOSCOPE60_DOUBLE;
            // Two angle parameters, one per pass, plus the same booleans and fill colour as
            // Kaleidoscope60.
            info.Initialize(effectType, false, false, true, 
                new IntParameter(LanguageItem.LANGUAGE_KALEIDOSCOPE30_ANGLE, 50, 0, 100, LanguageItem.LANGUAGE_KALEIDOSCOPE60_DOUBLE_ANGLE1, "%"), 
                new IntParameter(LanguageItem.LANGUAGE_KALEIDOSCOPE30_ANGLE, 50, 0, 100, LanguageItem.LANGUAGE_KALEIDOSCOPE60_DOUBLE_ANGLE2, "%"),
                null, null,
                new BoolParameter(LanguageItem.LANGUAGE_ORIGINAL_IMAGE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_ORIGINAL_IMAGE_COMMENT),
                new BoolParameter(LanguageItem.LANGUAGE_TILED_IMAGE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_TILED_IMAGE_COMMENT),
                new BoolParameter(LanguageItem.LANGUAGE_FILL, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_FILL_COMMENT),
                null,
                new ColorParameter(LanguageItem.LANGUAGE_FILL_COLOR, Color.White, LanguageItem.LANGUAGE_KALEIDOSCOPE30_FILL_COLOR_COMMENT),
                null, null, null, null
             );
        }
        public override IFilter Clone()
        {
            return Clone(new KaleidoscopeDouble());
        }
        public override int GetParamCount()
        {
            return 2 * 20;
        }
        public override void SetParam(int index)
        {
            // Presets vary Int1 and Bool1 as in Kaleidoscope60; Int2 keeps its current value, so
            // the second-pass angle is whatever was last set.
            if (index < 20)
            {
                info.Int1 = 5 * index;
                info.Bool1 = false;
            }
            else
            {
                info.Int1 = 5 * (index - 20);
                info.Bool1 = true;
            }
            info.Int2 = info.Int2;
            info.Bool2 = false;
            info.Bool3 = true;
            info.Color1 = Color.White;
        }
        public override String GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }
        public KaleidoscopeDouble()
        {
            Init();
        }
        public Bitmap ApplySeamlessTile(Bitmap srcImg)
        {
            // As in Kaleidoscope60, Bool2 stays cleared on this instance after the call; here it
            // only reaches the second pass.
            info.Bool2 = false;
            return Apply(srcImg);
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            // The half-size copy is passed by reference to each pass, so the second pass works on
            // whatever the first left in dstImg.
            Bitmap dstImg = new Resize(srcImg.Width / 2, srcImg.Height / 2, InterpolationMode.Bicubic).Apply(srcImg);
            kaleidoscope60.info.Int1 = info.Int1;
            kaleidoscope60.info.Bool1 = info.Bool1;
            // Forcing Bool2 makes the inner Kaleidoscope60 delegate the first pass to
            // KaleidoscopeSeamlessTile.
            kaleidoscope60.info.Bool2 = true; // always true
            kaleidoscope60.info.Bool3 = true; // double-filter alwas require fill-mode SET TO TRUE!
            kaleidoscope60.Apply(ref dstImg);
            // Every setting the second pass reads is reassigned, since the shared inner instance
            // still holds the first pass's values.
            kaleidoscope60.info.Int1 = info.Int2;
            kaleidoscope60.info.Bool1 = info.Bool1;
            kaleidoscope60.info.Bool2 = info.Bool2;
            kaleidoscope60.info.Bool3 = info.Bool3;
            kaleidoscope60.info.Color1 = info.Color1;
            kaleidoscope60.Apply(ref dstImg);
            return ApplyBrush(srcImg, dstImg);
        }
        /// <summary>
        /// One Kaleidoscope60 instance reused by both passes and across calls; its settings persist
        /// between them.
        /// </summary>
        private Kaleidoscope60 kaleidoscope60 = new Kaleidoscope60();
    }

    /// <summary>
    /// Shrinks the source by a depth factor, runs a 60-degree kaleidoscope on it (single or double)
    /// and repeats the result in a staggered grid about the size of the original.
    /// </summary>
    public class KaleidoscopePattern : Filter
    {
        public override void Init()
        {
            effectType = EffectType.KALEIDOSCOPE_PATTERN;
            // Int2, the depth, runs from 1 to 50 with default 2 and divides the source size in
            // Apply.
            info.Initialize(effectType, false, false, true,
                new IntParameter[]
                {
                    new IntParameter(LanguageItem.LANGUAGE_KALEIDOSCOPE30_ANGLE, 50, 0, 100, LanguageItem.LANGUAGE_ANGLE, "%"),
                    new IntParameter(LanguageItem.LANGUAGE_KALEIDOSCOPE_PATTERN_DEPH, 2, 1, 50, LanguageItem.LANGUAGE_NONE, "")
                },
                new BoolParameter[]
                {
                    new BoolParameter(LanguageItem.LANGUAGE_ORIGINAL_IMAGE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE30_ORIGINAL_IMAGE_COMMENT),
                    new BoolParameter(LanguageItem.LANGUAGE_DOUBLE, false, LanguageItem.LANGUAGE_KALEIDOSCOPE45_DOUBLE_COMMENT)
                }
            );
        }
        public override void RandomValues()
        {
            // After the generic randomization, Int2 is redrawn with Utility.Rand between 1 and 10,
            // keeping random depths well below the parameter's maximum of 50.
            info.RandomValues(rand);
            info.Int2 = Utility.Rand(rand, 1, 10);
        }

        public override IFilter Clone()
        {
            return Clone(new KaleidoscopePattern());
        }
        public override int GetParamCount()
        {
            return 2 * 20;
        }
        public override void SetParam(int index)
        {
            if (index < 20)
            {
                info.Int1 = 5 * index;
                info.Bool1 = false;
            }
            else
            {
                info.Int1 = 5 * (index - 20);
                info.Bool1 = true;
            }
            // Presets fix depth at 3 and vary Int1 and Bool1 as in Kaleidoscope60.
            info.Int2 = 3;
        }
        public override String GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }
        public KaleidoscopePattern()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Double mode feeds Int1 to both passes, so they use the same angle; both modes turn
            // off tiling and set Bool3 so no fill colour is used.
            if (info.Bool2)
            {
                kaleidoscopeDouble.info.Int1 = info.Int1;
                kaleidoscopeDouble.info.Int2 = info.Int1;
                kaleidoscopeDouble.info.Bool1 = info.Bool1;
                kaleidoscopeDouble.info.Bool2 = false;
                kaleidoscopeDouble.info.Bool3 = true;
            }
            else
            {
                kaleidoscope.info.Int1 = info.Int1;
                kaleidoscope.info.Bool1 = info.Bool1;
                kaleidoscope.info.Bool2 = false;
                kaleidoscope.info.Bool3 = true;
            }
            int depth = info.Int2;
            // E.g. a 900x600 source at depth 3 is shrunk to 300x200 before the kaleidoscope runs.
            int width = srcImg.Width / depth;
            int height = srcImg.Height / depth;
            Bitmap smallImg = new Resize(width, height, InterpolationMode.Bicubic).Apply(srcImg);
            if (info.Bool2)
                kaleidoscopeDouble.Apply(ref smallImg);
            else
                kaleidoscope.Apply(ref smallImg);

            // split
            width = Math.Max(1, smallImg.Width - 2);
            height = Math.Max(1, smallImg.Height - 2);
            // The canvas is depth times the spacing in each direction, backed by the colour
            // sampled a quarter of the way into the small image.
            Bitmap dstImg = MyImage.NewImage(srcImg, width * depth, height * depth, smallImg.GetPixel(width / 4, height / 4));
            Graphics g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.None;

            // Two sets of copies sit in columns 1.5*width apart, the second set 0.75*width further
            // right and half a row higher; e.g. width 100 puts the first set at x -25, 125, 275
            // and the second at x 50, 200, 350.
            int offsetX = width/4;
            int offsetX2 = -width / 2;
            int offsetY = 0;
            int offsetY2 = height / 2;
            int step = width / 2;

            // Each loop runs depth+1 times, one more than depth, so the staggered copies reach the
            // right and bottom edges; each iteration draws one copy of each set.
            for (int i = 0; i < depth+1; i++)
                for (int j = 0; j < depth+1; j++)
                {
                    g.DrawImage(smallImg, i * (width + step) - offsetX, j * height-offsetY);
                    g.DrawImage(smallImg, i * (width + step) - offsetX2, j * height - offsetY2);
                }
            g.Dispose();
            g = null;
            Utility.DisposeImage(ref smallImg);

            return ApplyBrush(srcImg, dstImg);
        }
        /// <summary>
        /// Inner filters owned by this instance and reconfigured at the start of each Apply before
        /// use.
        /// </summary>
        private Kaleidoscope60 kaleidoscope = new Kaleidoscope60();
        private KaleidoscopeDouble kaleidoscopeDouble = new KaleidoscopeDouble();
    }
}
