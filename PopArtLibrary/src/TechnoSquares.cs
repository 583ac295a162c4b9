/*
 * Turns an image into a checkerboard of foreground and background squares, and changes cells by
 * brightness into a square inside a square. Apply wraps ApplySquares in RotateEffect, with Int4 as
 * the angle for TECHNO_SQUARES_GRADIENT and Int2 for the other types. For the gradient type, the
 * brightness comes from a generated image instead of the source. The gradient helper renders a
 * gradient between white and a gray set by Int2, and the pixelate helper flattens it with the cell
 * size. ApplySquares paints the plain checkerboard first, then resizes the inner square of
 * qualifying cells in a second pass.
 */
using System;
using System.Linq;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>Filter for converting image into squares in techno or squares gradient style.</summary>
    public class TechnoSquares : Filter
    {
        /// <summary>
        /// Helpers reused across calls; ApplySquares overwrites the settings it needs before each
        /// use.
        /// </summary>
        Gradient gradient = new Gradient(EffectType.GRADIENT);
        Pixelate pixelate = new Pixelate();

        #region Filter members
        /// <summary>Sets random values for filter members.</summary>
        public override void RandomValues()
        {
            info.RandomValues(rand);
            info.Int1 = Utility.Rand(rand, 5, 16);
            if (effectType == EffectType.TECHNO_SQUARES_GRADIENT)
                info.Int2 = 100 + Utility.Rand(rand, 100);
            if (Utility.Rand(rand, 2) == 0)
                info.Int3 = 0;
            info.Bool1 = Utility.Rand(rand, 100) > 66;
            if (Utility.Rand(rand, 3) == 0)
                info.List1 = (int)Gradient.PatternType.LINEAR;
            else if (Utility.Rand(rand, 2) == 0)
                info.List1 = (int)Gradient.PatternType.RECTANGLE_4;
            if (effectType == EffectType.COLORIZE_TECHNO_SQUARES)
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
        }

        /// <summary>Clones the filter.</summary>
        /// <returns>Clone of this filter.</returns>
        public override IFilter Clone()
        {
            return base.Clone(new TechnoSquares(effectType));
        }

        /// <summary>Gets how many parameters that can be used for creating the same filter.</summary>
        /// <returns>Parameter count.</returns>
        public override int GetParamCount()
        {
            // Non-gradient types vary only the cell size; the gradient type multiplies the 15
            // sizes by the 4 patterns in the list.
            if (effectType != EffectType.TECHNO_SQUARES_GRADIENT)
                return 15;
            return 4 * 15;
        }

        /// <summary>Sets the parameter with index index. The rest of the members are random. The parameter can
        /// be set to different values by given index.</summary>
        /// <param name="index">Parameter index that determines how the filter member values should be set.</param>
        public override void SetParam(int index)
        {
            RandomValues();
            info.Bool1 = false;
            // Example: index 37 gives a cell size of 4 + 7 = 11 px and List1 = 2. For the
            // non-gradient types the index stays below 15, so List1 is 0.
            info.Int1 = 4 + (index % 15);
            // For the gradient type, 220 makes the gray end 255 - 220 = 35; for the other types
            // Int2 is the rotation passed to RotateEffect.
            info.Int2 = 220;
            info.Int3 = 0;
            info.List1 = index / 15;
        }

        /// <summary>Gets the name of the filter parameter with given index. The value has been set by SetParam() method.</summary>
        /// <param name="language">Language.</param>
        /// <param name="index">Parameter index.</param>
        /// <returns>Name.</returns>
        public override string GetParamName(int language, int index)
        {
            // Rebuilds the size and the pattern from index with the same formulas as SetParam
            // instead of calling it, so the filter's state is left as it is.
            return info.intPar[0].GetName(language) + " = " + (4 + (index % 15)).ToString() + " " + info.intPar[0].Unit +
                    (effectType == EffectType.TECHNO_SQUARES_GRADIENT ? ", " + info.listPar[0].Text(language, index / 15) : "");
        }
        #endregion

        #region TechnoSquares
        /// <summary>Int2 is the gradient's darkness for TECHNO_SQUARES_GRADIENT (Int3 its angle, Int4 the rotation), else the rotation.</summary>
        public override void Init()
        {
            bool gradient = effectType == EffectType.TECHNO_SQUARES_GRADIENT;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_SquareSize, 10, 2, 100, LanguageItem.SquareSize, "px"),
                gradient ? new IntParameter(LanguageItem.DESC_Contrast, 150, 0, 255, LanguageItem.Contrast) : new IntParameter(LanguageItem.DESC_Angle, 0, 0, 360, LanguageItem.RotationAngle),
                new IntParameter(LanguageItem.DESC_GradientAngle, 0, 0, 360, LanguageItem.GradientAngle, "", !gradient),
                new IntParameter(LanguageItem.DESC_Angle, 0, 0, 360, LanguageItem.RotationAngle, "", !gradient),
                new BoolParameter(LanguageItem.DESC_InvertGradient, false, LanguageItem.Invert, !gradient && effectType != EffectType.COLORIZE_TECHNO_SQUARES),
                new ColorParameter(LanguageItem.DESC_ForegroundColor, effectType == EffectType.COLORIZE_TECHNO_SQUARES ? Color.Navy : Color.Black, LanguageItem.ForegroundColor),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
                new ListParameter(LanguageItem.DESC_GradientType2, 0, LanguageItem.GradientType2, "", !gradient, LanguageItem.GradientLinear,
                    LanguageItem.GradientBilinear, LanguageItem.GradientRadial, LanguageItem.GradientSquare));
        }

        /// <summary>Constructor.</summary>
        /// <param name="effectType">Effect type.</param>
        public TechnoSquares(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        /// <summary>Applies the filter to a the given image.</summary>
        /// <param name="srcImg">Source image.</param>
        /// <returns>The modified image.</returns>
        public override Bitmap Apply(Bitmap srcImg)
        {
            return RotateEffect(ApplySquares, srcImg, effectType == EffectType.TECHNO_SQUARES_GRADIENT ? info.Int4 : info.Int2);
        }

        public Bitmap ApplySquares(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;
            Bitmap gradientImg = null;
            int size = info.Int1;
            if (effectType == EffectType.TECHNO_SQUARES_GRADIENT)
            {
                // Example: Int2 = 150 gives a gray of 105. Bool1 reverses which end of the
                // gradient is white.
                int col = 255 - info.Int2;
                gradient.info.Int1 = info.Int3;
                gradient.info.List1 = info.List1;
                if (info.Bool1)
                {
                    gradient.info.Color1 = Color.White;
                    gradient.info.Color2 = Color.FromArgb(col, col, col);
                }
                else
                {
                    gradient.info.Color1 = Color.FromArgb(col, col, col);
                    gradient.info.Color2 = Color.White;
                }
                gradientImg = gradient.Apply(srcImg);
                // Pixelate uses the cell size as its block size.
                pixelate.info.Int1 = size;
                pixelate.Apply(ref gradientImg);
            }
            // The clone supplies only the size; g.Clear below paints over all of it.
            Bitmap dest = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(dest);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            SolidBrush brush1 = new SolidBrush(info.Color1);
            SolidBrush brush2 = new SolidBrush(info.Color2);
            // For the colorize type, Bool1 swaps foreground and background.
            if (effectType == EffectType.COLORIZE_TECHNO_SQUARES && info.Bool1)
            {
                brush1.Color = info.Color2;
                brush2.Color = info.Color1;
            }

            // The loops run up to mx and my inclusive, so a partial cell at the right or bottom
            // edge is drawn. Example: w = 105 with size 10 gives mx = 10, and x = 10 starts at 100
            // < 105. The start-inside-the-image test drops cells that would begin past the edge.
            int mx = w / size;
            int my = h / size;
            float val = 0;

            g.Clear(brush2.Color);
            for (int x = 0; x < mx + 1; x++)
            {
                for (int y = 0; y < my + 1; y++)
                {
                    // First pass: a plain checkerboard, with foreground on cells where x + y is
                    // even and the cleared background elsewhere.
                    if ((x + y) % 2 == 0 && x * size < w && y * size < h)
                        g.FillRectangle(brush1, x * size, y * size, size, size);
                }
            }
            for (int x = 0; x < mx + 1; x++)
            {
                for (int y = 0; y < my + 1; y++)
                {
                    if (x * size < w && y * size < h)
                    {
                        // The gradient is gray, so its red channel is its brightness. The image
                        // itself is read as a weighted sum of red, green and blue at the cell's
                        // top-left pixel.
                        if (effectType == EffectType.TECHNO_SQUARES_GRADIENT)
                            val = gradientImg.GetPixel(x * size, y * size).R;
                        else
                        {
                            Color col = srcImg.GetPixel(x * size, y * size);
                            val = 0.2125f * col.R + 0.7154f * col.G + 0.0721f * col.B;
                        }
                        // Dark cells change only on background squares: the cell turns foreground
                        // with a centred background square of side size * val / 128. Example: size
                        // 10 and val 64 give a 5 px square inset by 2.5 px.
                        if (val < 128 && (x + y) % 2 == 1)
                        {
                            // Without the gradient, only values below 100 change a cell, so values
                            // from 100 to 127 keep the plain checkerboard. The gradient type has
                            // no such threshold.
                            if (effectType == EffectType.TECHNO_SQUARES_GRADIENT || val < 100)
                            {
                                // Math.Max keeps the inner square at least 1 px even when val is
                                // 0.
                                float sizeMini = Math.Max(1, size * val / 128f);
                                float d = (size - sizeMini) / 2f;
                                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                                g.FillRectangle(brush1, x * size, y * size, size, size);
                                g.FillRectangle(brush2, x * size + d, y * size + d, sizeMini, sizeMini);
                            }
                        }
                        else if (val > 128 && (x + y) % 2 == 0)
                        {
                            // Bright cells are the mirror case, on foreground squares only, with
                            // an inner side of size * (255 - val) / 128. Without the gradient they
                            // change only above 155. Example: size 10 and val 200 give about 4.3
                            // px. A value of exactly 128 matches neither branch.
                            if (effectType == EffectType.TECHNO_SQUARES_GRADIENT || val > 155)
                            {
                                float sizeMini = Math.Max(1, size * (255 - val) / 128f);
                                float d = (size - sizeMini) / 2f;
                                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                                g.FillRectangle(brush2, x * size, y * size, size, size);
                                g.FillRectangle(brush1, x * size + d, y * size + d, sizeMini, sizeMini);
                            }
                        }
                    }
                }
            }
            brush1.Dispose();
            brush1 = null;
            brush2.Dispose();
            brush2 = null;
            g.Dispose();
            g = null;
            // gradientImg is set only for the gradient type; for the others it is still null here.
            Utility.DisposeImage(ref gradientImg);
            return ApplyBrush(srcImg, dest);
        }
        #endregion
    }
}
