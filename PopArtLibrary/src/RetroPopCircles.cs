/*
 * Draws a grid of nested pop-art shapes over a background, in one of two layouts chosen by
 * effectType. For RETRO_POP_CIRCLES, Apply packs the image with square blocks of one or more
 * cells. A bool occupancy grid stops blocks from overlapping, and DrawShape fills each block with
 * a stack of nested shapes that mixes palette colors with background-colored bands. For any other
 * effect type, every cell gets the same size and Apply draws the nested stack itself, using a
 * fixed or random offset angle. In both layouts Int1 sets the cell size, Int2 the nested count,
 * Bool2 switches from antialiased ellipses to unsmoothed squares, Color1 is the background and
 * Color2 to Color6 are the shape palette.
 */
using System;
using System.Linq;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>The RetroPopCircles class is a filter used to create a Retro/Pop effect using circles.</summary>
    public class RetroPopCircles : Filter
    {
        #region Initialization

        /// <summary>Initializes the filter.</summary>
        public override void Init()
        {
            // The two branches fill the same parameter slots, but only the second one fills the
            // third int slot (read by Apply as Int3, the offset angle) and the third bool slot
            // (Bool3, a new angle for each cell). The default nested count and the default colors
            // also differ.
            if (effectType == EffectType.RETRO_POP_CIRCLES)
                info.Initialize(effectType, false, true, true, new IntParameter(LanguageItem.DIAMETER, 100, 10, 1000, LanguageItem.SIZE_OF_THE_SHAPES, "px"),
                            new IntParameter(LanguageItem.OVERLAPPING, 5, 1, 20, LanguageItem.NUMBER_OF_NESTED_SHAPES, ""), null, null,
                            new BoolParameter(LanguageItem.BACKGROUND_SOURCE, false, LanguageItem.KEEP_BACKGROUND_FROM_SOURCE_IMAGE),
                            new BoolParameter(LanguageItem.ANTIALIASING, false, LanguageItem.SMOOTH_EDGES), null, null,
                            new ColorParameter(LanguageItem.BACKGROUND, Color.White, LanguageItem.COLOR_OF_THE_BACKGROUND),
                            new ColorParameter(Color.FromArgb(107, 74, 74), LanguageItem.COLOR1),
                            new ColorParameter(Color.FromArgb(107, 201, 219), LanguageItem.COLOR2),
                            new ColorParameter(Color.FromArgb(221, 89, 0), LanguageItem.COLOR3),
                            new ColorParameter(Color.FromArgb(186, 182, 110), LanguageItem.COLOR4),
                            new ColorParameter(Color.FromArgb(128, 0, 0), LanguageItem.COLOR5), null);

            else
                info.Initialize(effectType, false, true, true, new IntParameter(LanguageItem.DIAMETER, 100, 10, 1000, LanguageItem.SIZE_OF_THE_SHAPES, "px"),
                            new IntParameter(LanguageItem.OVERLAPPING, 4, 1, 20, LanguageItem.NUMBER_OF_NESTED_SHAPES, ""), new IntParameter(LanguageItem.ANGLE, 45, 0, 360, LanguageItem.ANGLE_OF_THE_NESTED_SHAPES, ""), null,
                            new BoolParameter(LanguageItem.BACKGROUND_SOURCE, false, LanguageItem.KEEP_BACKGROUND_FROM_SOURCE_IMAGE),
                            new BoolParameter(LanguageItem.ANTIALIASING, false, LanguageItem.SMOOTH_EDGES), new BoolParameter(LanguageItem.RANDOM_ANGLE, false, LanguageItem.RANDOM_ANGLE_FOR_EACH_SHAPE), null,
                            new ColorParameter(LanguageItem.BACKGROUND, Color.FromArgb(75, 136, 52), LanguageItem.COLOR_OF_THE_BACKGROUND),
                            new ColorParameter(Color.FromArgb(142, 190, 133), LanguageItem.COLOR1),
                            new ColorParameter(Color.FromArgb(255, 242, 112), LanguageItem.COLOR2),
                            new ColorParameter(Color.FromArgb(246, 162, 65), LanguageItem.COLOR3),
                            new ColorParameter(Color.FromArgb(190, 65, 15), LanguageItem.COLOR4),
                            new ColorParameter(Color.FromArgb(255, 255, 255), LanguageItem.COLOR5), null);
        }

        #endregion

        #region Filter members

        /// <summary>Sets random values for filter members.</summary>
        public override void RandomValues()
        {
            // Starts from info's own randomization and then overrides the size, the nested count
            // and the three switches. Bool1, which keeps the source as background, comes out true
            // only on rolls above 90.
            info.RandomValues(rand);
            info.Int1 = Utility.Rand(rand, 50, 151);
            info.Int2 = Utility.Rand(rand, 1, 10);
            info.Bool1 = Utility.Rand(rand, 100) > 90;
            info.Bool2 = Utility.Rand(rand, 100) > 75;
            info.Bool3 = Utility.Rand(rand, 100) > 75;
            // RandomColors runs last, so it overwrites Color1 to Color6.
            RandomColors();
        }

        /// <summary>Clones the filter.</summary>
        /// <returns>Clone of this filter.</returns>
        public override IFilter Clone()
        {
            // The copy is constructed with the same effectType, so its Init registers the same
            // layout's parameters.
            return base.Clone(new RetroPopCircles(effectType));
        }

        /// <summary>Gets how many parameters that can be used for creating the same filter.</summary>
        /// <returns>Parameter count.</returns>
        public override int GetParamCount()
        {
            // Forty indexes: SetParam maps 0 to 19 and 20 to 39 onto the same twenty sizes, once
            // with Bool2 false and once with Bool2 true.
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
            if (index < 20)
            {
                // Int1 runs from 40 to 116 in steps of 4. Example: index 7 gives Int1 = 68, so the
                // circles layout uses cells of 68 / 4 = 17 px; index 27 gives the same size with
                // Bool2 set.
                info.Int1 = 40 + 4 * index;
                info.Bool2 = false;
            }
            else
            {
                info.Int1 = 40 + 4 * (index - 20);
                info.Bool2 = true;
            }
            // Every parameter variant draws on a fresh Color1 background rather than on a copy of
            // the source, and the colors are rolled again on each call.
            info.Bool1 = false;
            RandomColors();
        }

        public override string GetParamName(int language, int index)
        {
            // SetParam runs first, so asking for a name also switches this filter's size, Bool2,
            // Bool1 and colors to that variant.
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 2);
        }

        #endregion

        #region RetroPopCircles

        /// <summary>Constructor.</summary>
        /// <param name="effectType">Effect type.</param>
        public RetroPopCircles(EffectType effectType)
        {
            // effectType must be set before Init, because Init chooses the parameter set from it.
            this.effectType = effectType;
            Init();
        }

        /// <summary>Sets the filter's colors in semi-random way.</summary>
        public override void RandomColors()
        {
            // One of Color1 and Color2 comes from the dark pool and the other from the light pool,
            // in random order. The background (Color1) and the first shape color (Color2)
            // therefore never come from the same pool.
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
            Bitmap dest;
            // Palette for the shapes. Color1 is left out because it is the background. After
            // Color6 both layouts wrap back to Color2.
            Color[] cir = new Color[5]{ info.Color2, info.Color3, info.Color4, info.Color5, info.Color6 };

            if (effectType == EffectType.RETRO_POP_CIRCLES)
            {
                // In this layout a cell is a quarter of Int1. Example: Int1 = 100 on a 400 x 300
                // image gives dia 25, space about 8.33, nx = 16 and ny = 16 * 300 / 400 = 12. ny
                // comes from nx, so the grid follows the image's aspect ratio.
                int dia = Math.Max(1, info.Int1 / 4);
                float space = dia / 3f;
                int nx = Math.Max(1, w / dia);
                int ny = Math.Max(1, nx * h / w);
                // With Bool1 the shapes are drawn over a copy of the source; otherwise they go
                // onto a new image filled with Color1.
                if (info.Bool1)
                    dest = (Bitmap)srcImg.Clone();
                else
                    dest = MyImage.NewImage(srcImg, info.Color1);
                Graphics g = Graphics.FromImage(dest);
                g.SmoothingMode = info.Bool2 ? System.Drawing.Drawing2D.SmoothingMode.None : System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                float s2 = space / 2f;
                SolidBrush brush1 = new SolidBrush(info.Color1);
                SolidBrush brush2 = new SolidBrush(info.Color2);
                // Occupancy grid. A cell becomes true once a drawn block covers it, and later
                // blocks in the scan skip it or shrink around it.
                bool[,] mark = new bool[nx, ny];

                for (int x = 0; x < nx; x++)
                {
                    for (int y = 0; y < ny; y++)
                    {
                        if (!mark[x, y])
                        {
                            // Block side in cells, clipped so the block stays inside the grid.
                            // Clipping to nx - x or ny - y never goes below 1, because x < nx and
                            // y < ny.
                            int d = Utility.Rand(rand, 3, 2);
                            if (x + d > nx)
                                d = nx - x;
                            if (y + d > ny)
                                d = ny - y;
                            bool oke = true;
                            // oke starts true only so the loop is entered. Inside, it turns true
                            // again when any cell of the d x d block is already marked; d then
                            // shrinks by one and the block is scanned again. Example: d = 3 at (4,
                            // 0) with (6, 1) marked drops to d = 2, finds (4..5, 0..1) free and
                            // stops with oke false.
                            while (d > 1 && oke != false)
                            {
                                oke = false;
                                for (int i = x; i < x + d; i++)
                                {
                                    for (int j = y; j < y + d; j++)
                                    {
                                        if (mark[i, j])
                                        {
                                            oke = true;
                                            // break leaves only the inner loop; the outer loop
                                            // keeps scanning, which cannot change the result
                                            // because oke is already true.
                                            break;
                                        }
                                    }
                                }
                                if (oke)
                                    d--;
                            }
                            // Always true here. The loop ends either with a free block (oke false)
                            // or with d at 1, and a 1 x 1 block is the current cell, which is
                            // unmarked.
                            if (!oke || d == 1)
                            {
                                // The shape starts half a gap inside its first cell and its side
                                // is d cells minus one gap, so neighbouring blocks are one gap
                                // apart. Example: dia 25 and d 2 at cell (3, 1) give a 41.67 px
                                // shape at (79.17, 29.17).
                                DrawShape(g, cir, (x * dia) + s2, (y * dia) + s2, (d * dia) - space);
                                for (int i = x; i < x + d; i++)
                                {
                                    for (int j = y; j < y + d; j++)
                                    {
                                        if (i >= 0 && i < nx && j >= 0 && j < ny)
                                            mark[i, j] = true;
                                    }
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
            }
            else
            {
                // This layout uses Int1 directly as the cell size, with a gap of a tenth of it.
                // Example: Int1 = 100 gives 90 px shapes with 5 px on every side.
                int dia = Math.Max(1, info.Int1);
                float space = dia / 10f;
                int nx = Math.Max(1, w / dia);
                int ny = Math.Max(1, nx * h / w);
                if (info.Bool1)
                    dest = (Bitmap)srcImg.Clone();
                else
                    dest = MyImage.NewImage(srcImg, nx * dia, ny * dia, info.Color1);
                Graphics g = Graphics.FromImage(dest);
                g.SmoothingMode = info.Bool2 ? System.Drawing.Drawing2D.SmoothingMode.None : System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                float s2 = space / 2f;
                SolidBrush brush2 = new SolidBrush(info.Color2);

                for (int x = 0; x < nx; x++)
                {
                    for (int y = 0; y < ny; y++)
                    {
                        // Every cell starts its color cycle at Color2, so all cells share the same
                        // color order.
                        int n = 0;
                        brush2.Color = cir[n];
                        float d = dia - space;
                        float ds = d / 2f;
                        RectangleF rect = new RectangleF(x * dia + s2, y * dia + s2, d, d);
                        if (info.Bool2)
                            Utility.FillClearRectangle(g, brush2, rect);
                        else
                            g.FillEllipse(brush2, rect);

                        if (info.Int2 != 1)
                        {
                            double angle;
                            // Bool3 rolls a new angle for each cell; otherwise Int3 degrees apply
                            // to every cell.
                            if (info.Bool3)
                                angle = (Utility.Rand(rand, 360) * Math.PI) / 180.0;
                            else
                                angle = (info.Int3 * Math.PI) / 180.0;
                            float x0 = rect.X + ds;
                            float y0 = rect.Y + ds;
                            // Offset vector for the nested shapes: three quarters of the outer
                            // radius, pointing against the angle. It is halved for squares.
                            float dx = (float)(-ds * Math.Cos(angle) * 3.0 / 4.0);
                            float dy = (float)(-ds * Math.Sin(angle) * 3.0 / 4.0);
                            if (info.Bool2)
                            {
                                dx /= 2f;
                                dy /= 2f;
                            }

                            for (int i = 0; i < info.Int2 - 1; i++)
                            {
                                // k runs from 1/Int2 up to (Int2 - 1)/Int2, so each nested shape
                                // is d/Int2 smaller and its center moves a further share of the
                                // offset. Example: Int2 = 4 gives sizes 0.75d, 0.5d and 0.25d, so
                                // the smallest is never zero.
                                float k = (i + 1f) / (info.Int2);
                                rect = Utility.RectangleFromCenter(x0 + (dx * k), y0 + (dy * k), d - (d * k));

                                // n walks through the palette and wraps after the fifth color, so
                                // with more than five shapes the colors repeat.
                                n++;
                                if (n == cir.Length)
                                    n = 0;
                                brush2.Color = cir[n];
                                if (info.Bool2)
                                    Utility.FillClearRectangle(g, brush2, rect);
                                else
                                    g.FillEllipse(brush2, rect);
                            }
                        }
                    }
                }
                brush2.Dispose();
                brush2 = null;
                g.Dispose();
                g = null;
            }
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
            // Any exception while drawing is swallowed, so Apply goes on with the next block.
            try
            {
                // A null palette falls back to the same Color2 to Color6 order that Apply builds.
                if (colors == null)
                {
                    colors = new Color[5]{ info.Color2, info.Color3, info.Color4, info.Color5, info.Color6 };
                }
                SolidBrush brush1 = new SolidBrush(info.Color1);
                SolidBrush brush2 = new SolidBrush(info.Color2);
                g.SmoothingMode = info.Bool2 ? System.Drawing.Drawing2D.SmoothingMode.None : System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                // The outer shape starts at a random palette position, while in the uniform-grid
                // layout every cell starts at Color2.
                int n = Utility.Rand(rand, colors.Length);
                brush2.Color = colors[n];
                float ds = dia / 2f;
                RectangleF rect = new RectangleF(x, y, dia, dia);

                if (info.Bool2)
                    Utility.FillClearRectangle(g, brush2, rect);
                else
                    g.FillEllipse(brush2, rect);

                if (info.Int2 == 1)
                    return;

                // The angle here is always random; Int3 and Bool3 are not read.
                double angle = (Utility.Rand(rand, 360) * Math.PI) / 180.0;
                float x0 = rect.X + ds;
                float y0 = rect.Y + ds;
                float dx = (float)(-ds * Math.Cos(angle) * 3.0 / 4.0);
                float dy = (float)(-ds * Math.Sin(angle) * 3.0 / 4.0);
                if (info.Bool2)
                {
                    dx /= 2f;
                    dy /= 2f;
                }

                for (int i = 0; i < info.Int2 - 1; i++)
                {
                    float k = (i + 1f) / (info.Int2);
                    rect = Utility.RectangleFromCenter(x0 + (dx * k), y0 + (dy * k), dia - (dia * k));

                    // The first and the fifth nested shapes are filled with the background Color1
                    // and do not advance n, which leaves background bands between colored shapes.
                    // A fifth nested shape needs Int2 of at least 6. Example: Int2 = 5 with n
                    // starting at 2 draws Color4, then Color1, Color5, Color6 and Color2.
                    if (i == 0 || i == 4)
                    {
                        if (info.Bool2)
                            g.FillRectangle(brush1, rect);
                        else
                            g.FillEllipse(brush1, rect);
                    }
                    else
                    {
                        n++;
                        if (n == colors.Length)
                            n = 0;
                        brush2.Color = colors[n];
                        if (info.Bool2)
                            Utility.FillClearRectangle(g, brush2, rect);
                        else
                            g.FillEllipse(brush2, rect);
                    }
                }
                brush2.Dispose();
                brush2 = null;
                brush1.Dispose();
                brush1 = null;
            }
            catch { }
        }
        #endregion
    }
}
