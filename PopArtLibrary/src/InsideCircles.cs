/*
 * Surrounds an image with alternating bands of two colors. In one mode, concentric circle outlines
 * are painted over a copy of the image. In the other, nested filled rectangles are painted on an
 * enlarged canvas and the image is drawn into its middle. Bool1 picks the mode, and Init defaults
 * it to circles only for the InsideCircles effect type. Int1 is the band count and Int2 the band
 * thickness in pixels. Color1 paints the even bands, counted from the outside, and Color2 the odd
 * ones.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Nested circles
    /// </summary>
    public class InsideCircles : Filter
    {
        #region Initialize

        public override void Init()
        {
            // Nested circles/squares
            info.Initialize(effectType, true, true, true,
                // Count
                new IntParameter(LanguageItem.Count_, 8, 1, 100, LanguageItem.pieces),
                // Width
                new IntParameter(LanguageItem.Circles_width, 10, 1, 200, LanguageItem.pixel, "px"),
                // Type
                new BoolParameter(LanguageItem.Type, effectType == EffectType.InsideCircles, LanguageItem.Circles),
                null,
                // Background
                new ColorParameter(Color.Black, LanguageItem.Color1),
                // Color
                new ColorParameter(Color.White, LanguageItem.Color2));
        }

        public override void RandomValues()
        {
            info.Int1 = Utility.Rand(rand, 4, 7);
            info.Int2 = Utility.Rand(rand, 2, 39);
            info.Color1 = ColorSpace.PMS.RandomColor(rand, false);
            info.Color2 = ColorSpace.PMS.GetLightColor(rand);
        }

        public override IFilter Clone()
        {
            return base.Clone(new InsideCircles(effectType));
        }

        #endregion

        #region Params

        public override int GetParamCount()
        {
            return 15;
        }

        public override void SetParam(int index)
        {
            // Indexes 0 to 14 give counts 4 to 18. Thickness is 5 for indexes 0 to 4, 4 for 5 to
            // 9, and 3 for 10 to 14. Colors are drawn again at random, so GetParamName, which
            // calls this, changes the filter's current settings.
            info.Int1 = 4 + index;
            if (index < 5) info.Int2 = 5;
            else if (index < 10) info.Int2 = 4;
            else info.Int2 = 3;
            info.Color1 = ColorSpace.PMS.RandomColor(rand, false);
            info.Color2 = ColorSpace.PMS.GetLightColor(rand);
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        #endregion

        public InsideCircles(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        public InsideCircles(EffectType effectType, int count, int width, Color color1, Color color2)
        {
            this.effectType = effectType;
            Init();
            info.Int1 = count;
            info.Int2 = width;
            info.Color1 = color1;
            info.Color2 = color2;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            var n = info.Int1;
            var width = info.Int2;
            // A total band width over 2000 px returns an unchanged copy; for example, 100 bands of
            // 21 px. A zero count or zero thickness returns a copy too.
            if (n * width > 2000) return (Bitmap)srcImg.Clone();
            Bitmap dstImg = null;
            if (width == 0 || n == 0) return (Bitmap)srcImg.Clone();
            if (info.Bool1)
            {
                dstImg = (Bitmap)srcImg.Clone();
            }
            else
            {
                dstImg = MyImage.NewImage(srcImg, srcImg.Width + 2 * n * width, srcImg.Height + 2 * n * width);
            }

            var gr = Graphics.FromImage(dstImg);

            if (info.Bool1)
            {
                var pen = new Pen(info.Color1, width);
                var diagonal = MyMath.Pythagoras(dstImg.Width, dstImg.Height);
                // The diagonal exceeds both sides, so both offsets are negative and ring 0 has a
                // diameter close to the diagonal, reaching the corners. Example: 300x400 gives
                // diagonal 500, addx -100 and addy -50, so ring 0 with width 10 has a 490x490 box
                // at (-95,-45).
                var addx = (int)(dstImg.Width - diagonal) / 2;
                var addy = (int)(dstImg.Height - diagonal) / 2;

                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                for (int i = 0; i < n; i++)
                {
                    // The pen stroke is centered on the path, so offsetting by half the width
                    // makes ring i cover the band from i*width to (i+1)*width inward from the
                    // outermost edge.
                    var ii = i * width + width / 2;
                    pen.Color = (i % 2 == 0) ? info.Color1 : info.Color2;
                    gr.DrawEllipse(pen, ii + addx, ii + addy, dstImg.Width - 2 * (ii + addx), dstImg.Height - 2 * (ii + addy));
                }
                // The antialiased pass redraws the same rings over the unsmoothed ones. Edges get
                // blended while the band areas stay fully covered.
                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                for (int i = 0; i < n; i++)
                {
                    var ii = i * width + width / 2;
                    pen.Color = (i % 2 == 0) ? info.Color1 : info.Color2;
                    gr.DrawEllipse(pen, ii + addx, ii + addy, dstImg.Width - 2 * (ii + addx), dstImg.Height - 2 * (ii + addy));
                }
                pen.Dispose();
                pen = null;
            }
            else
            {
                var brush = new SolidBrush(info.Color1);
                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                for (int i = 0; i < n; i++)
                {
                    var wi = i * width;
                    brush.Color = (i % 2 == 0) ? info.Color1 : info.Color2;
                    // Each rectangle is inset width pixels more than the previous one. The last
                    // one, inset (n-1)*width, still covers the area where the source is drawn
                    // next.
                    gr.FillRectangle(brush, wi, wi, dstImg.Width - 2 * wi, dstImg.Height - 2 * wi);
                }

                // Example: a 100x80 source with 3 bands of 10 px gives a 160x140 canvas, with the
                // source placed at (30,30).
                var r = new Rectangle(n * width, n * width, srcImg.Width, srcImg.Height);
                MyImage.Clear(dstImg, r);
                gr.DrawImage(srcImg, r);

                brush.Dispose();
                brush = null;
            }

            gr.Dispose();
            gr = null;

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
