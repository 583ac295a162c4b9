/*
 * Strokes outlined squares or circles at scattered spots of a cell grid, over a flat background or
 * over a copy of the source. Apply starts a block at a random subset of unmarked cells, shifts its
 * origin up and left, and lets DrawShape stroke the outline; blocks larger than two cells also get
 * a smaller outline centred inside. The pen and the color cursor index are fields shared by Apply
 * and DrawShape. Each outline therefore takes the next color from Color2 to Color6, and the pen
 * keeps the width, color and line join that were last set. Bool3 switches from rectangles to
 * ellipses, and Bool2 gives rounded joins.
 */
using System;
using System.Linq;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>Filter for creating Retro/Pop effect of squares. The squares can also be rounded.</summary>
    public class RetroPopSquares : Filter
    {
        /// <summary>
        /// Color cursor shared by Apply and DrawShape. Every outline advances it by one, it wraps
        /// at the palette length, and it keeps its value between Apply calls.
        /// </summary>
        int index;
        /// <summary>
        /// One pen reused for every outline; color and width are overwritten before each draw.
        /// </summary>
        Pen pen = new Pen(Color.White, 5);

        #region Initialization
        /// <summary>Initializes the filter.</summary>
        public override void Init()
        {
            // The type is fixed here, so the parameterless constructor used by Clone always gives
            // this effect.
            effectType = EffectType.RETRO_POP_SQUARES;
            info.Initialize(effectType, true, true, true, new IntParameter(LanguageItem.DIAMETER, 100, 10, 1000, LanguageItem.SIZE_OF_THE_SHAPES, "px"), null, null, null,
                        new BoolParameter(LanguageItem.BACKGROUND_SOURCE, false, LanguageItem.KEEP_BACKGROUND_FROM_SOURCE_IMAGE),
                        new BoolParameter(LanguageItem.ROUNDED, true, LanguageItem.ROUNDED_CORNERS), new BoolParameter(LanguageItem.WITH_PADDING, false, LanguageItem.SPACE_BETWEEN_SHAPES), null,
                        new ColorParameter(LanguageItem.BACKGROUND, Color.Black, LanguageItem.COLOR_OF_THE_BACKGROUND),
                        new ColorParameter(Color.FromArgb(0, 98, 178), LanguageItem.COLOR1),
                        new ColorParameter(Color.FromArgb(255, 153, 25), LanguageItem.COLOR2),
                        new ColorParameter(Color.FromArgb(232, 17, 45), LanguageItem.COLOR3),
                        new ColorParameter(Color.FromArgb(128, 0, 128), LanguageItem.COLOR4),
                        new ColorParameter(Color.FromArgb(0, 135, 81), LanguageItem.COLOR5), null);
        }
        #endregion

        #region Filter members
        /// <summary>Sets random values for filter members.</summary>
        public override void RandomValues()
        {
            info.RandomValues(rand);
            info.Int1 = Utility.Rand(rand, 50, 151);
            info.Bool1 = Utility.Rand(rand, 100) > 90;
            // Bool2 (round joins) is true on rolls above 25; Bool3 is not set in this method.
            info.Bool2 = Utility.Rand(rand, 100) > 25;
            RandomColors();
        }

        /// <summary>Clones the filter.</summary>
        /// <returns>Clone of this filter.</returns>
        public override IFilter Clone()
        {
            return base.Clone(new RetroPopSquares());
        }

        /// <summary>Gets how many parameters that can be used for creating the same filter.</summary>
        /// <returns>Parameter count.</returns>
        public override int GetParamCount()
        {
            return 40;
        }

        public override int GetParamMainIndex()
        {
            return 5;
        }

        /// <summary>Sets the parameter with index index. The rest of the members are random. The parameter can
        /// be set to different values by given index.</summary>
        /// <param name="index">Parameter index that determines how the filter member values should be set.</param>
        public override void SetParam(int index)
        {
            // Index 0 to 19 and 20 to 39 both give Int1 = 40 to 116 in steps of 4, with Bool3 off
            // (rectangles) or on (ellipses).
            if (index < 20)
            {
                info.Int1 = 40 + 4 * index;
                info.Bool3 = false;
            }
            else
            {
                info.Int1 = 40 + 4 * (index - 20);
                info.Bool3 = true;
            }
            info.Bool1 = false;
            // Parameter variants always draw on a fresh Color1 background and use round joins.
            info.Bool2 = true;
            RandomColors();
        }

        #endregion

        #region RetroPopSquares
        /// <summary>Constructor.</summary>
        public RetroPopSquares()
        {
            Init();
        }

        /// <summary>Sets the filter's colors in semi-random way.</summary>
        public override void RandomColors()
        {
            if (Utility.Rand(rand, 100) > 50)
            {
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
            }
            else
            {
                info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                info.Color2 = ColorSpace.PMS.GetDarkColor(rand);
            }
            info.Color3 = ColorSpace.PMS.RandomColor(rand, false);
            info.Color4 = ColorSpace.PMS.GetDarkColor(rand);
            info.Color5 = ColorSpace.PMS.GetLightColor(rand);
            info.Color6 = ColorSpace.PMS.RandomColor(rand, false);
        }

        /// <summary>Applies the filter to a the given image.</summary>
        /// <param name="srcImg">Source image.</param>
        /// <returns>The modified image.</returns>
        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;
            // Example: Int1 = 100 gives dia 25 and a gap of 12.5, so a block of d cells has a side
            // of 25d - 12.5 px. ny comes from nx, so the grid follows the image's aspect ratio.
            int dia = Math.Max(1, info.Int1 / 4);
            float space = dia / 2f;
            int nx = Math.Max(1, w / dia);
            int ny = Math.Max(1, nx * h / w);
            Bitmap dest;
            if (info.Bool1)
                dest = (Bitmap)srcImg.Clone();
            else
                dest = MyImage.NewImage(srcImg, info.Color1);
            Graphics g = Graphics.FromImage(dest);
            float s2 = space / 2f;
            Color[] coleur = new Color[5] { info.Color2, info.Color3, info.Color4, info.Color5, info.Color6 };
            bool[,] mark = new bool[nx, ny];

            for (int x = 0; x < nx; x++)
            {
                for (int y = 0; y < ny; y++)
                {
                    // A block starts only at an unmarked cell and only when the roll is at most
                    // 25. Marked cells are skipped later, but a shifted block can still cover
                    // cells of blocks drawn earlier.
                    if (!mark[x, y] && Utility.Rand(rand, 100) <= 25)
                    {
                        int d = Utility.Rand(rand, 2, 3);
                        // The origin moves up and left by a random number of cells. When the shift
                        // is larger than x or y the origin is negative, and the bounds check in
                        // the marking loop allows for that.
                        int x0 = x - Utility.Rand(rand, d);
                        int y0 = y - Utility.Rand(rand, d);
                        float xx = (x0 * dia) + s2;
                        float yy = (y0 * dia) + s2;
                        float diaMm = (d * dia) - space;

                        DrawShape(g, coleur, xx, yy, diaMm);

                        if (d > 2)
                        {
                            // Inner outline, one cell in from each side and centred on the outer
                            // one. Example: dia 25 and d 3 give an outer side of 62.5, an inner
                            // side of 25 at an offset of 18.75, and a pen of max(1, 25 / 20) =
                            // 1.25 px.
                            float diaMp = (d - 2) * dia;
                            index = (index + 1) % coleur.Length;
                            pen.Color = coleur[index];
                            pen.Width = Math.Max(1, diaMp / 20);
                            if (Utility.Rand(rand, 100) > 75)
                                pen.Width *= 2 + Utility.Rand(rand, 3);
                            if (info.Bool3)
                                g.DrawEllipse(pen, xx + (diaMm - diaMp) / 2, yy + (diaMm - diaMp) / 2, diaMp, diaMp);
                            else
                                g.DrawRectangle(pen, xx + (diaMm - diaMp) / 2, yy + (diaMm - diaMp) / 2, diaMp, diaMp);
                        }
                        // Marks the d x d cells from the shifted origin so later cells there start
                        // no block.
                        for (int i = x0; i < x0 + d; i++)
                        {
                            for (int j = y0; j < y0 + d; j++)
                            {
                                if (i >= 0 && i < nx && j >= 0 && j < ny)
                                    mark[i, j] = true;
                            }
                        }
                    }
                }
            }
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, dest);
        }

        /// <summary>Draws a circle or square in the given color sequence.</summary>
        /// <param name="g">Graphics.</param>
        /// <param name="colors">Colors.</param>
        /// <param name="x">X-coordinate of top left corner.</param>
        /// <param name="y">Y-coordinate of top left corner.</param>
        /// <param name="dia">Diameter.</param>
        public void DrawShape(Graphics g, Color[] colors, float x, float y, float dia)
        {
            try
            {
                if (colors == null)
                {
                    colors = new Color[5] { info.Color2, info.Color3, info.Color4, info.Color5, info.Color6 };
                }
                // Smoothing is always on here, whatever Bool2 is.
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // Round joins stay on the shared pen for later outlines, since nothing here sets
                // another join.
                if (info.Bool2)
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                index = (index + 1) % colors.Length;
                pen.Color = colors[index];
                // The width grows with the shape: a twentieth of its side, at least 1 px, and on
                // rolls above 75 it is multiplied by a random factor.
                pen.Width = Math.Max(1, dia / 20);
                if (Utility.Rand(rand, 100) > 75)
                    pen.Width *= 2 + Utility.Rand(rand, 2);

                if (info.Bool3)
                    g.DrawEllipse(pen, x, y, dia, dia);
                else
                    g.DrawRectangle(pen, x, y, dia, dia);
            }
            catch { }
        }
        #endregion
    }
}
