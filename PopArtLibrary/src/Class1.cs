/*
 * Builds image effects on a shared Filter base: a brick-wall pattern, a blueprint look, a
 * disco-ball tile mosaic, and a hundred-dollar-bill composite that can also be scattered or fanned
 * across a canvas. Each class declares its parameters in Init through info.Initialize and offers
 * numbered presets through GetParamCount, SetParam and GetParamName. GetParamName calls SetParam,
 * so reading a preset name also changes the filter's info. Blueprint and DiscoBall chain helper
 * filters held in fields, setting each helper's info just before calling it.
 * BackgroundOfDollarBills forwards to the static DollarBill.ApplyDollar, which renders one bill
 * through a reused DollarBill instance and then either draws copies of it or records them as
 * layers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;

using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Paints rows of bricks over a background-colored image, leaving mortar gaps between them,
    /// using one of seven bond layouts selected by List2.
    /// </summary>
    public class BrickWall : Filter
    {

        /// <summary>
        /// Randomizes the shade chance Int3, the brick color and the bond (List2 0..4, the first
        /// five layouts). The background is a light palette color when a Utility.Rand(rand, 100)
        /// roll is below 25, otherwise light gray. Rows, brick length and the flags keep their
        /// current values.
        /// </summary>
        public override void RandomValues()
        {
            info.Int3 = rand.Next(101);
            info.Color1 = ColorSpace.PMS.RandomColor(rand, false);
            info.Color2 = Utility.Rand(rand, 100) < 25 ? ColorSpace.PMS.GetLightColor(rand) : Color.FromArgb(224, 224, 224);
            info.List2 = rand.Next(5);
        }

        public override IFilter Clone()
        {
            return Clone(new BrickWall());
        }

        public override int GetParamMainIndex()
        {
            return 4;
        }

        public override int GetParamCount()
        {
            return 10;
        }

        public override void SetParam(int index)
        {
            // Presets 0..4 are the first five bonds with per-brick shading; presets 5..9 are the
            // same bonds in one flat color (Bool1 true). Rows are fixed at 19 in both cases. For
            // example, index 7 gives Bool1 true and List2 2.
            if (index < 5)
            {
                info.Int1 = 19;
                info.Bool1 = false;
                info.List2 = index;
                return;
            }

            info.Int1 = 19;
            info.Bool1 = true;
            info.List2 = index - 5;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            // Because SetParam runs first, asking for a preset name overwrites Int1, Bool1 and
            // List2 on this filter.
            return info.TextList1Bool1(language, 2, 1);
        }

        /// <summary>
        /// Int1 rows, Int2 brick length in fifths of the brick height; List1 is not read, List2 is the bond.
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.BrickWall;
            // Besides the fields described above, Int3 is the percent chance of a darker brick,
            // Bool1 is monochrome, Bool2 is bevel, Bool3 is gradient, Color1 is the brick and
            // Color2 is the background. List2 indexes the seven bonds in the order listed.
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_MazeRows, 19, 2, 200, LanguageItem.Rows),
                new IntParameter(LanguageItem.BrickWidth, 10, 1, 50, LanguageItem.BrickWidth),
                new IntParameter(LanguageItem.DESC_BrickColor, 50, 0, 100, LanguageItem.lightShades, "%"),
                new BoolParameter(LanguageItem.BrickMonochrome, false, LanguageItem.BrickMonochrome),
                new BoolParameter(LanguageItem.DESC_BevelEdgesSize, true, LanguageItem.LineJoinBevel),
                new BoolParameter(LanguageItem.BrickGradient, false, LanguageItem.BrickGradient),
                new ColorParameter(LanguageItem.DESC_BrickColor, Color.FromArgb(178, 64, 40), LanguageItem.BrickColor),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.FromArgb(224, 224, 224), LanguageItem.BackgroundColor),
                new ListParameter[] { null, new ListParameter(LanguageItem.DESC_BrickPattern, 0, LanguageItem.BrickPattern, "", false,
                    LanguageItem.StretcherBond, LanguageItem.RakingStretcherBond1, LanguageItem.RakingStretcherBond2, LanguageItem.RakingStretcherBond3,
                    LanguageItem.EnglishBond, LanguageItem.EnglishCrossBond, LanguageItem.FlemishBond) });
        }
        public BrickWall() { Init(); }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // The row height is rounded down to a multiple of five so the mortar gap is exactly a
            // fifth of it. For a 600 px image with 19 rows: 600/19 = 31, spacing 6, cellHeight 30,
            // cellWidth 60 when Int2 is 10, and shadow 3. Rows repeat every 36 px, so 17 rows are
            // drawn rather than 19.
            int cellHeight = Math.Max(1, srcImg.Height / info.Int1);
            int spacing = Math.Max(1, cellHeight / 5);
            cellHeight = 5 * spacing;
            int cellWidth = info.Int2 * spacing;
            int shadow = spacing / 2;
            // Gaps that are never painted keep this Color2 fill, which forms the mortar.
            Bitmap dstImg = MyImage.NewImage(srcImg, info.Color2);
            Graphics g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.None;

            int x = 0;
            int y = 0;
            int direction = info.List2;
            int width = cellWidth;

            // A two-stop gradient reused for every brick; its colors are set per brick only when
            // Bool3 is on.
            MCGradient gradient = new MCGradient();
            gradient.GradientType = GradientType.BlackWhite;
            gradient.Count = 2;
            gradient.Angle = 0;

            SolidBrush brush = new SolidBrush(Color.Black);

            // Entry 0 is the brick color; entries 1..5 scale it to 50%..90%. For example,
            // (178,64,40) becomes (89,32,20) at index 1 and (160,57,36) at index 5.
            SolidBrush[] brushColors = new SolidBrush[6];
            brushColors[0] = new SolidBrush(info.Color1);
            for (int i = 1; i < 6; i++)
            {
                brushColors[i] = new SolidBrush(Color.FromArgb(info.Color1.R * (4 + i) / 10, info.Color1.G * (4 + i) / 10, info.Color1.B * (4 + i) / 10));
            }

            // loop each cell
            bool first = true;
            // layer counts rows from 0. first starts true and flips after each row, so it is true
            // on even rows.
            int layer = -1;
            while (y < dstImg.Height)
            {
                layer++;
                bool wholeBrick = true;
                // Each row restarts at the left edge with a whole brick at full width; the bond
                // code below may shift or narrow it.
                x = 0;
                width = cellWidth;

                #region shift each layer
                // With pitch P = cellWidth + spacing (66 in the example), bond 0 shifts even rows
                // left by P/2 = 33 and bond 1 shifts them by P/4 = 16. Odd rows start at 0.
                if (direction == 0)
                {
                    if (first)
                    {
                        x = -(cellWidth + spacing) / 2;
                    }
                }
                else if (direction == 1)
                {
                    if (first)
                    {
                        x = -(cellWidth + spacing) / 4;
                    }
                }
                else if (direction == 2)
                {
                    // Bonds 2 and 3 use a four-row cycle of offsets: 0, -16, -33, -49 for bond 2
                    // and 0, -49, -33, -16 for bond 3. The joints therefore move a quarter pitch
                    // per row, in opposite directions.
                    if (layer % 4 == 0)
                    {
                        x = 0;
                    }
                    else if (layer % 4 == 1)
                    {
                        x = -(cellWidth + spacing) / 4;
                    }
                    else if (layer % 4 == 2)
                    {
                        x = -(cellWidth + spacing) / 2;
                    }
                    else if (layer % 4 == 3)
                    {
                        x = -(cellWidth + spacing) * 3 / 4;
                    }
                }
                else if (direction == 3)
                {
                    if (layer % 4 == 0)
                    {
                        x = 0;
                    }
                    else if (layer % 4 == 1)
                    {
                        x = -(cellWidth + spacing) * 3 / 4;
                    }
                    else if (layer % 4 == 2)
                    {
                        x = -(cellWidth + spacing) / 2;
                    }
                    else if (layer % 4 == 3)
                    {
                        x = -(cellWidth + spacing) / 4;
                    }
                }

                else if (direction == 4)
                {
                    // Bond 4 turns odd rows into half-length bricks: (60 - 6) / 2 = 27 wide,
                    // starting at -(27 + 6) / 2 = -16.
                    if (!first)
                    {
                        width = (cellWidth - spacing) / 2;
                        x = -(width + spacing) / 2;
                    }
                }
                else if (direction == 5)
                {
                    if (!first)
                    {
                        // Bond 5 starts odd rows at 60/4 - 6 - 60 = -51. The column loop then
                        // alternates whole and half widths on every row.
                        x = cellWidth / 4 - spacing - cellWidth;
                    }
                }
                else if (direction == 6)
                {
                    if (!first)
                    {
                        // Bond 6 gives odd rows the same 27-wide half bricks as bond 4. Its even
                        // rows alternate whole and half bricks in the column loop.
                        width = (cellWidth - spacing) / 2;
                        x = -(width + spacing) / 2;
                    }
                }
                #endregion

                // loop column
                while (x < dstImg.Width)
                {
                    // wholeBrick flips after every brick, so widths in bond 5 run 60, 30, 60, 30
                    // across each row.
                    if (direction == 5)
                    {
                        width = wholeBrick ? cellWidth : cellWidth / 2;
                    }
                    else if (direction == 6)
                    {
                        // In bond 6, even rows run 60, 27, 60, 27 and odd rows are 27 throughout.
                        width = first ? (wholeBrick ? cellWidth : (cellWidth - spacing) / 2) : (cellWidth - spacing) / 2;
                    }

                    // draw one cell
                    if (info.Bool1)
                    {
                        // Monochrome mode skips shading, bevel and gradient and uses the base
                        // color only.
                        g.FillRectangle(brushColors[0], x, y, width, cellHeight);
                    }
                    else
                    {
                        int bifidIndex = 0;
                        // When a roll is below Int3 out of 100, one of the five darker brushes is
                        // chosen at random for this brick.
                        if (Utility.Rand(rand, 100) < info.Int3)
                            bifidIndex = 1 + rand.Next(5);

                        Color c = brushColors[bifidIndex].Color;
                        if (info.Bool3)
                        {
                            // The second gradient color is the brick color at 75% or at 125%
                            // (capped at 255). The stop order is also random, so the shading runs
                            // in either direction.
                            Color c2 = rand.Next(2) == 0 ? Color.FromArgb(c.R * 3 / 4, c.G * 3 / 4, c.B * 3 / 4) : Color.FromArgb(Math.Min(255, c.R * 5 / 4), Math.Min(255, c.G * 5 / 4), Math.Min(255, c.B * 5 / 4));
                            if (rand.Next(2) == 0)
                            {
                                gradient.SetColor(0, c);
                                gradient.SetColor(1, c2);
                            }
                            else
                            {
                                gradient.SetColor(0, c2);
                                gradient.SetColor(1, c);
                            }
                        }

                        if (info.Bool2)
                        {
                            // The 125% highlight covers the whole cell, and the 60% shadow covers
                            // it offset by shadow px. The face, inset by shadow on every side,
                            // then leaves a light strip along the top and left and a dark strip
                            // along the right and bottom, each shadow px wide.
                            brush.Color = Color.FromArgb(Math.Min(255, c.R * 5 / 4), Math.Min(255, c.G * 5 / 4), Math.Min(255, c.B * 5 / 4));
                            g.FillRectangle(brush, x, y, width, cellHeight);

                            brush.Color = Color.FromArgb(c.R * 6 / 10, c.G * 6 / 10, c.B * 6 / 10);
                            g.FillRectangle(brush, x + shadow, y + shadow, width - shadow, cellHeight - shadow);

                            // With Bool3 on, a second roll below 50 draws the face as a gradient;
                            // other faces use the flat shade.
                            if (info.Bool3 && Utility.Rand(rand, 100) < 50)
                            {
                                gradient.Draw(g, new RectangleF(x + shadow, y + shadow, width - 2 * shadow, cellHeight - 2 * shadow));
                            }
                            else
                            {
                                g.FillRectangle(brushColors[bifidIndex], x + shadow, y + shadow, width - 2 * shadow, cellHeight - 2 * shadow);
                            }
                        }
                        else
                        {
                            if (info.Bool3 && Utility.Rand(rand, 100) < 50)
                            {
                                gradient.Draw(g, new RectangleF(x, y, width, cellHeight));
                            }
                            else
                            {
                                g.FillRectangle(brushColors[bifidIndex], x, y, width, cellHeight);
                            }
                        }


                    }

                    // Steps past the brick and one mortar gap; the last brick of a row may run
                    // past the right edge.
                    x += width + spacing;
                    wholeBrick = !wholeBrick;
                }
                // Moves down one row plus one gap; flipping first alternates between the two row
                // types.
                y += cellHeight + spacing;
                first = !first;
            }


            g.Dispose();
            g = null;
            // The drawn pattern is handed to ApplyBrush together with the source.
            return ApplyBrush(srcImg, dstImg);
        }

    }

    /// <summary>
    /// Scatters copies of a rendered bill over a square canvas. When the effect type is
    /// FanOfDollarBill, the copies are fanned out from the canvas center instead.
    /// </summary>
    public class BackgroundOfDollarBills : Filter
    {

        /// <summary>
        /// The bill renderer is reused across calls, so its bill and mask bitmaps load only on the
        /// first render.
        /// </summary>
        private DollarBill dollarBill = new DollarBill();

        public override void Init()
        {
			// The type constructor sets FanOfDollarBill before calling Init, and this check keeps
			// it; any other value becomes BackgroundOfDollarBill.
			if (effectType != EffectType.FanOfDollarBill)
				effectType = EffectType.BackgroundOfDollarBill;
            // Int1 sizes the bill image and is passed on to DollarBill, Int2 is the number of
            // bills, Bool1 makes the background transparent, and Color1 fills it otherwise.
            info.Initialize(
                effectType,
                false, true, false,

                new IntParameter(LanguageItem.ImageSize, 40, 0, 100, LanguageItem.Percent)
                , new IntParameter(LanguageItem.Quantity, 25, 1, 200, LanguageItem.QuantityHelp)
                , null
                , null

				, new BoolParameter(LanguageItem.Transparent, false, LanguageItem.TransparentHelp)
                , null
                , null
                , null

                , new ColorParameter(LanguageItem.BackgroundColor, Color.FromArgb(32, 90, 32), LanguageItem.NotTransparent)
                , null
                , null
                , null
                , null
                );
            // Allows ApplyDollar to emit each bill as its own layer when layer export is requested
            // and this is not a preview.
            info.ExportAsLayers = true;
        }

        public override IFilter Clone()
        {
            return Clone(new BackgroundOfDollarBills());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 40;
            // Presets keep size 40 and an opaque background and step the quantity by 5: index 0
            // gives 5 bills and index 19 gives 100.
            info.Int2 = 5 + 5 * index;
            info.Bool1 = false;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 2);
        }

        public BackgroundOfDollarBills(EffectType effectType)
        {
            // The type is assigned before Init so that Init can keep the fan variant.
            this.effectType = effectType;
            Init();
        }

        public BackgroundOfDollarBills() { Init(); }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Layer names default to English when no language is given.
            return Apply(srcImg, LanguageType.English);
        }

        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            // Copies the online and server-path settings into the reused bill renderer before
            // delegating.
            dollarBill.isOnline = isOnline;
            dollarBill.serverPath = serverPath;
            return DollarBill.ApplyDollar(srcImg, effectType, this, rand, dollarBill, language);
        }
        
    }

    /// <summary>
    /// Finds edges with a Laplace filter, smooths them, maps the tones through a gradient built
    /// from Color1, and can overlay a grid of translucent white lines.
    /// </summary>
    public class Blueprint : Filter
    {

        public override void Init()
        {
			effectType = EffectType.Blueprint;
            // Bool1 turns the grid on and is on by default; the blue Color1 feeds the gradient.
            info.Initialize(effectType,
                false, false, true,
                new BoolParameter[] { new BoolParameter(LanguageItem.Guide, true, LanguageItem.GuideHelp) }
                , new ColorParameter[] { new ColorParameter(LanguageItem.BackgroundColor, Color.FromArgb(0, 72, 153), LanguageItem.NotTransparent) }
                );
        }

        /// <summary>
        /// Helper filters are kept in fields and reused on every Apply; their settings are assigned
        /// inside Apply.
        /// </summary>
        private Laplace laplace = new Laplace(false);
        private MCGradient mcGradient = new MCGradient(EffectType.BlueprintGradient);
        private EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();

        public Blueprint() { Init(); }

        public override IFilter Clone()
        {
            return Clone(new Blueprint());
        }

        public override int GetParamCount()
        {
            return 2;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            // Preset 0 draws the grid and preset 1 leaves it out.
            info.Bool1 = index == 0;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextBool1(language, 1);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width, height = srcImg.Height;
            
            // The order matters: edges are found first, then blurred, then recolored. Each
            // Apply(ref) replaces dstImg with its result.
            Bitmap dstImg = laplace.Apply(srcImg);
            edgePreservingBlur.info.Int1 = 20;
            edgePreservingBlur.info.Int2 = 40;
            edgePreservingBlur.Apply(ref dstImg);

            mcGradient.BlueprintGradient(info.Color1);
            mcGradient.Apply(ref dstImg);

            if (info.Bool1)
            {
                // The grid spacing follows the image size. For 1000x700: (1000 + 700) / 70 = 24,
                // the thin pen is max(1, 24/30) = 1 px, and the thick pen is 2 px. Both are white
                // at alpha 102.
                int step = Math.Max(3, (width + height) / 70);
                Graphics g = Graphics.FromImage(dstImg);
                g.SmoothingMode = SmoothingMode.None;
                Pen p1 = new Pen(Color.FromArgb(102, Color.White), Math.Max(1, step / 30));
                Pen p2 = new Pen(Color.FromArgb(102, Color.White), 2 * p1.Width);
                // The vertical counter starts at 1, so the 5th, 10th, and so on vertical lines are
                // thick. The horizontal counter starts at 0, so the 1st, 6th, and so on horizontal
                // lines are thick.
                int x = step / 2, index = 1;
                while (x < width)
                {
                    g.DrawLine(index % 5 == 0 ? p2 : p1, x, 0, x, height);
                    x += step;
                    index++;
                }

                int y = step / 2;
                index = 0;
                while (y < height)
                {
                    g.DrawLine(index % 5 == 0 ? p2 : p1, 0, y, width, y);
                    y += step;
                    index++;
                }

                g.Dispose();
                g = null;

            }
            return ApplyBrush(srcImg, dstImg);
        }

    }

    /// <summary>
    /// Pixelates the image into tiles, sprinkles extra light and source-colored tiles, outlines
    /// every tile with a dark and light line pair, then passes the result through a chain of
    /// sharpening, contrast, blur, desaturation, enlargement, mapping and glow.
    /// </summary>
    public class DiscoBall : Filter
    {

        public override void Init()
        {
			effectType = EffectType.DiscoBall;
            // Int1 is the tile size in px, Int2 the brightness, Int3 the speckle (grayscale
            // opacity), Int4 the sprinkle density, Bool1 transparency and Color1 the background
            // used when transparency is off.
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.PixelSize, 20, 8, 200, LanguageItem.Pixel, "px")
                , new IntParameter(LanguageItem.Brightness, 20, 0, 100, LanguageItem.UnsharpMask)
                , new IntParameter(LanguageItem.Speckle, 50, 0, 100, LanguageItem.Stipple)
                , new IntParameter(LanguageItem.Sprinkle, 80, 0, 100, LanguageItem.SprinkleHelp)

				, new BoolParameter(LanguageItem.Transparent, true, LanguageItem.TransparentHelp)
                , null
                , null
                , null

                , new ColorParameter(LanguageItem.BackgroundColor, Color.White, LanguageItem.NotTransparent)
                , null
                , null
                , null
                , null
                );
        }

        public override void RandomValues()
        {
            // The shared randomizer runs first; tile size, brightness and speckle are then redrawn
            // with Utility.Rand, while sprinkle keeps the shared value.
            info.RandomValues(rand);
            info.Int1 = Utility.Rand(rand, 10, 31);
            info.Int2 = Utility.Rand(rand, 10, 31);
            info.Int3 = Utility.Rand(rand, 101);
        }

        private Pixelate pixelate = new Pixelate();
        private UnsharpMask unsharpMask = new UnsharpMask(EffectType.UnsharpMask);
        /// <summary>
        /// This one instance runs twice in Apply, and the second call reuses the settings from the
        /// first.
        /// </summary>
        private BrightnessContrast brightnessContrast = new BrightnessContrast();
        private EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();
        private Grayscale grayscale = new Grayscale();
        private MapImage mapImage = new MapImage(EffectType.MapImage);
        private UnsharpMask glow = new UnsharpMask(EffectType.Glow);

        public DiscoBall() { Init(); }

        public override IFilter Clone()
        {
            return Clone(new DiscoBall());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override int GetParamMainIndex()
        {
            return 1;
        }

        public override void SetParam(int index)
        {
            // Presets vary only the tile size: 8 + 2 * index, so 8 to 46 px over the 20 presets.
            info.Int1 = 8 + 2 * index;
            info.Int2 = 20;
            info.Int3 = 50;
            info.Int4 = 80;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width, height = srcImg.Height;

            // The pixelated copy uses Int1-sized cells at 75 opacity.
            pixelate.info.Int1 = info.Int1;
            pixelate.info.Bool1 = true;
            pixelate.info.Opacity = 75;
            Bitmap dstImg = pixelate.Apply(srcImg);

            Graphics g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.None;
            if (info.Int4 > 0)
            {
                SolidBrush brush1 = new SolidBrush(Color.White);
                // The tile count is divided by a factor that shrinks as sprinkle rises. For
                // 1000x800 with 20 px tiles and sprinkle 80: 800000 / 400 = 2000 tiles, / (51 -
                // 40) gives 181, plus 1 is 182. At sprinkle 100 the factor is 1, so the count is
                // every tile plus one.
                int sprinkleCount = (int)((float)width * (float)height / (info.Int1 * info.Int1) / (51f - info.Int4 / 2f)) + 1;
                for (int i = 0; i < sprinkleCount; i++)
                {
                    // The first pass paints near-white tiles, with each channel drawn from 240
                    // plus a Utility.Rand(rand, 16) roll.
                    brush1.Color = Color.FromArgb(240 + Utility.Rand(rand, 16), 240 + Utility.Rand(rand, 16), 240 + Utility.Rand(rand, 16), 255);
                    // Tile positions snap to multiples of Int1 plus 1, the same offset as the grid
                    // lines drawn below.
                    g.FillRectangle(brush1, info.Int1 * Utility.Rand(rand, width / info.Int1) + 1,
                        info.Int1 * Utility.Rand(rand, height / info.Int1) + 1, info.Int1, info.Int1);
                }
                for (int i = 0; i < sprinkleCount; i++)
                {
                    // The second pass paints tiles in the color of a random source pixel, with
                    // alpha from 240 plus a roll.
                    brush1.Color = Color.FromArgb(240 + Utility.Rand(rand, 16), srcImg.GetPixel(Utility.Rand(rand, width), Utility.Rand(rand, height)));
                    g.FillRectangle(brush1, info.Int1 * Utility.Rand(rand, width / info.Int1) + 1,
                        info.Int1 * Utility.Rand(rand, height / info.Int1) + 1, info.Int1, info.Int1);
                }
                brush1.Dispose();
                brush1 = null;
            }

            Pen pen = new Pen(Color.Black, 1);
            // Enough lines to cover the longer side. Each line overshoots the image by one pen
            // width at both ends so the edges are fully covered.
            int n = Math.Max(width, height) / info.Int1 + 1;
            for (int i = 0; i < n; i++)
            {
                float k = i * info.Int1 + 1;
                g.DrawLine(pen, -pen.Width, k, width + pen.Width, k);
            }
            for (int i = 0; i < n; i++)
            {
                float j = i * info.Int1 + 1;
                g.DrawLine(pen, j, -pen.Width, j, height + pen.Width);
            }
            // The white lines sit one pixel after the black ones, giving each tile edge a dark
            // then light pair.
            pen.Color = Color.White;
            for (int i = 0; i < n; i++)
            {
                float k = i * info.Int1 + 2;
                g.DrawLine(pen, -pen.Width, k, width + pen.Width, k);
            }
            for (int i = 0; i < n; i++)
            {
                float j = i * info.Int1 + 2;
                g.DrawLine(pen, j, -pen.Width, j, height + pen.Width);
            }
            g.Dispose();
            g = null;

            unsharpMask.info.Int1 = 5;
            unsharpMask.info.Int2 = 20;
            unsharpMask.Apply(ref dstImg);

            brightnessContrast.info.Int1 = 0;
            // Int2 becomes 100 plus the brightness parameter, which is 120 with the default of 20.
            brightnessContrast.info.Int2 = 100 + info.Int2;
            brightnessContrast.Apply(ref dstImg);

            edgePreservingBlur.Apply(ref dstImg);

            // Speckle sets how strongly the grayscale result covers the colored image.
            grayscale.info.Opacity = info.Int3;
            grayscale.Apply(ref dstImg);

            // Enlarges both sides by pi/2, so 1000x800 becomes 1571x1257. The output is therefore
            // larger than the source.
            Resize resize = new Resize((int)(Math.PI * width / 2 + 1), (int)(Math.PI * height / 2 + 1), InterpolationMode.Bicubic);
            resize.Apply(ref dstImg);

            mapImage.Apply(ref dstImg);

            brightnessContrast.Apply(ref dstImg);

            // The glow strength grows with brightness: 20 + 20/4 = 25 at the default.
            glow.info.Int1 = 20 + info.Int2 / 4;
            glow.Apply(ref dstImg);

            // When transparency is off, the result is drawn over a Color1-filled image, which then
            // replaces it.
            if (!info.Bool1)
            {
                Bitmap opaque = MyImage.NewImage(dstImg, info.Color1);
                g = Graphics.FromImage(opaque);
                g.DrawImage(dstImg, 0, 0);
                Utility.DisposeImage(ref dstImg);
                dstImg = opaque;
            }

            return ApplyBrush(srcImg, dstImg);
        }

    }

    /// <summary>
    /// Engraves the source image and places it behind a hundred-dollar-bill picture. The bill's
    /// transparency comes from a separate mask, so the engraving shows through.
    /// </summary>
    public class DollarBill : Filter
    {
        /// <summary>
        /// The bill and mask bitmaps are loaded once and kept for later calls. After the first
        /// call, the bill already carries the mask's alpha.
        /// </summary>
        private Bitmap db;
        private Bitmap dbmask;

        public override void Init()
        {
            effectType = EffectType.DollarBill;
            // The only parameter, Int1, is passed on to the engraving filter.
            info.Initialize(effectType,
                false, true, false,
                new IntParameter(LanguageItem.ImageSize, 40, 0, 100, LanguageItem.Percent))
                ;
        }

        public override IFilter Clone()
        {
            return Clone(new DollarBill());
        }

        public override int GetParamCount()
        {
            return 12;
        }

        public override void SetParam(int index)
        {
            // Presets step Int1 by 2, from 30 at index 0 up to 52 at index 11.
            info.Int1 = 30 + 2 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }
		
        private Engraved engraved = new Engraved(EffectType.DollarBillEngraved);

        public DollarBill() { Init(); }

        public override Bitmap Apply(Bitmap srcImg)
        {
			
            // The images load and the mask merges only while the bill is still unloaded.
            if (db == null)
            {
                db = MyImage.FromFile(FullPath("\\Resources\\Images\\100-Dollar-Bill.jpg"));
                if (dbmask == null)
                {
                    dbmask = MyImage.FromFile(FullPath("\\Resources\\Images\\100-Dollar-Bill-mask.png"));
                }

                // If either file fails to load, the result is an unchanged copy of the source.
                if (db == null || dbmask == null)
                    return (Bitmap)srcImg.Clone();

                int dstw = dbmask.Width, dsth = dbmask.Height;
                System.Drawing.Imaging.BitmapData srcDataMask = Utility.LockBits(dbmask, dstw, dsth, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                System.Drawing.Imaging.BitmapData dstData = Utility.LockBits(db, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                int i;
                unsafe
                {
                    // Each row of locked data can be wider than 4 bytes times its width. This
                    // offset skips that padding in the mask after each row.
                    int srcMaskOffset = srcDataMask.Stride - dstw * 4;
                    byte* pSrcMask = (byte*)srcDataMask.Scan0.ToPointer();
                    byte* pDst = (byte*)dstData.Scan0.ToPointer();
                    for (i = 0; i < dsth; ++i)
                    {
                        // The alpha byte (byte 3 of each 32bpp ARGB pixel) of mask pixel (row i,
                        // column j) is copied to bill pixel (row i, column 900 + j). This cuts the
                        // mask's shape into the bill, starting at bill column 900.
                        for (int j = 0; j < dstw; ++j)
                        {
                            (pDst + i * dstData.Stride + (900 + j) * 4)[3] = pSrcMask[3];
                            pSrcMask += 4;
                        }
                        pSrcMask += srcMaskOffset;
                    }
                }
                Utility.UnlockBits(dbmask, srcDataMask);
                Utility.UnlockBits(db, dstData);

            }
            // The engraving uses fixed detail values with a dark ink color and a paper color; only
            // Int1 comes from this filter.
            engraved.info.Int1 = info.Int1;
            engraved.info.Int2 = 2;
            engraved.info.Int3 = 3;
            engraved.info.Color1 = Color.FromArgb(62, 62, 64);
            engraved.info.Color2 = Color.FromArgb(214, 214, 192);
            Bitmap tempImg = null;
            Bitmap tmpImg2 = null;
            int w, h, w2, h2;
            w = dbmask.Width;
            h = dbmask.Height;
            w2 = srcImg.Width;
            h2 = srcImg.Height;
            Rectangle rect = new Rectangle(0, 0, w2, h2);
			// Compares height/width ratios so that the photo can be cropped to the mask's shape.
			double r = h/(double)w;
			double r2 = h2/(double)w2;
			
            if (r2 == r)
            {
                // Int5 rises with the image width and is capped at 200: a width of 1000 or more
                // gives 200, a width of 500 gives 200 - 60 = 140, and the lowest value is 80.
                engraved.info.Int5 = 200 - 120 * Math.Max(0, 1000 - srcImg.Width) / 1000;
                tmpImg2 = engraved.Apply(srcImg);
            }
            else
            {
                if (r2 > r)
                {
                    // A source relatively taller than the mask is cropped to a centered band. For
                    // example, with a mask ratio of 0.5 and a 1000x800 source, the band is 500
                    // high starting at y 150. A relatively wider source is cropped to a centered
                    // column in the same way.
                    rect = new Rectangle(0, (int)((h2 - r * w2) / 2), w2, (int)(r * w2));
                }
                else
                {
                    rect = new Rectangle((int)((w2 - h2 / r) / 2), 0, (int)(h2 / r), h2);
                }

                tempImg = MyImage.Clone(srcImg, rect);
                engraved.info.Int5 = 200 - 120 * Math.Max(0, 1000 - tempImg.Width) / 1000;
                tmpImg2 = engraved.Apply(tempImg);
            }
			
            // The cropped copy is only needed to produce the engraving, so it is released here.
            Utility.DisposeImage(ref tempImg);
            // The output is as tall as the engraving and as wide as that height at the bill's
            // aspect ratio. It is filled with the paper color.
            Bitmap dstImg = MyImage.NewImage(srcImg, tmpImg2.Height * db.Width / db.Height, tmpImg2.Height, engraved.info.Color2);
            Graphics g = Graphics.FromImage(dstImg);
            // The engraving is drawn unscaled at column 900 scaled to the output width, which
            // lines it up with the window made by the mask.
            g.DrawImage(tmpImg2, new Rectangle(900 * dstImg.Width / db.Width, 0, tmpImg2.Width, tmpImg2.Height),
               0, 0, tmpImg2.Width, tmpImg2.Height, GraphicsUnit.Pixel);
            g.InterpolationMode = InterpolationMode.Bicubic;
            // The bill is drawn last, stretched to the whole output, so only its transparent
            // window shows the engraving underneath.
            g.DrawImage(db, new Rectangle(0, 0, dstImg.Width, dstImg.Height), 0, 0, db.Width, db.Height, GraphicsUnit.Pixel);
            g.Dispose();
            Utility.DisposeImage(ref tmpImg2);
            return dstImg;
        }


        /// <summary>
        /// Renders one bill, shrinks it, adds a drop shadow and lays copies on a square canvas. In
        /// export mode, each copy becomes a LayerInfo instead of being drawn.
        /// </summary>
        public static Bitmap ApplyDollar(Bitmap srcImg, EffectType type, Filter filter, Random rand, DollarBill dollarBill, LanguageType language)
        {
            FilterInfo info = filter.info;

            List<LayerInfo> layerInfos = filter.GetLayerInfo((int)language);

            // The filter's layer list is cleared on every call, so layers from an earlier run do
            // not carry over.
            layerInfos.Clear();

            dollarBill.info.Int1 = info.Int1;
            Bitmap dollars = dollarBill.Apply(srcImg);
            // The bill is shrunk to 5/12 of its rendered size; for example, 2400x1000 becomes
            // 1000x416.
            var resizeBillF = new Resize(5 * dollars.Width / 12, 5 * dollars.Height / 12, InterpolationMode.Bicubic);
            Bitmap dollar = resizeBillF.Apply(dollars);
            
            Filter dropShadowFilter = new DropShadow();
            dropShadowFilter.info.Int1 = 0;
            dropShadowFilter.info.Int2 = 0;
            // The shadow setting grows with the bill width but never goes below 40.
            dropShadowFilter.info.Int3 = Math.Max(40, dollar.Width / 12);
            dropShadowFilter.info.Int4 = 40;
            dropShadowFilter.Apply(ref dollar);

            int spacing = Math.Max(10, dollar.Width / 10);
            // The canvas is 2 * (bill width + spacing) on each side. A 1000-wide bill gives a
            // spacing of 100 and a canvas of 2200x2200, transparent when Bool1 is on and filled
            // with Color1 otherwise.
            int longEdge = dollar.Width + spacing;

            Bitmap dstImg = info.Bool1 ? MyImage.NewImage(srcImg, 2 * longEdge, 2 * longEdge) : MyImage.NewImage(srcImg, 2 * longEdge, 2 * longEdge, info.Color1);
            Graphics g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            float xx, yy, angle;
            xx = yy = angle = 0;
            if (type == EffectType.FanOfDollarBill)
            {
                float sectorAngle = 0;
                if (info.Int2 > 1)
                {
                    // Splits the spread of Int3 degrees evenly across the bills. For example, 5
                    // bills over 120 degrees are 30 degrees apart, and a single bill gets 0.
                    sectorAngle = info.Int3 * 1f / (info.Int2 - 1);
                }

                for (int i = 0; i < info.Int2; i++)
                {
                    // In export mode the bills go only into layers, and the returned canvas keeps
                    // just the background.
                    if ((info.ExportAsLayers && filter.exportLayers) && !filter.isPreview)
                    {
                        angle = 90 + i * sectorAngle;
                        double radian = angle * Math.PI / 180;
                        // Moves from the canvas center by half a bill width against the angle's
                        // direction, then subtracts half the bill size, giving the top-left corner
                        // stored for the layer.
                        xx = longEdge - dollar.Width * (float)Math.Cos(radian) / 2 - dollar.Width / 2;
                        yy = longEdge - dollar.Width * (float)Math.Sin(radian) / 2 - dollar.Height / 2;
                        if (info.Bool2)
                        {
                            xx -= spacing / 2f - rand.Next(spacing);
                            yy -= spacing / 2f - rand.Next(spacing);
                        }
                        layerInfos.Add(new LayerInfo((Bitmap)dollar.Clone(), LP.Name((int)language, EffectType.DollarBill) + " " + (layerInfos.Count + 1), (int)xx, (int)yy, angle, 100));
                    }
                    else
                    {
                        // The drawn fan starts at -90 degrees. The bill's left-edge midpoint is
                        // pinned to the canvas center, so each bill extends outward from there at
                        // its angle.
                        angle = -90 + i * sectorAngle;
                        g.TranslateTransform(longEdge, longEdge);
                        g.RotateTransform(angle);
                        g.TranslateTransform(0, -dollar.Height / 2f);
                        if (info.Bool2)
                        {
                            // With Bool2 on, each bill is shifted along its own length by up to
                            // half the spacing either way.
                            g.TranslateTransform(-spacing / 2f + rand.Next(spacing), yy);
                        }
                        g.DrawImage(dollar, new Rectangle(0, 0, dollar.Width, dollar.Height), 0, 0, dollar.Width, dollar.Height, GraphicsUnit.Pixel);
                        g.ResetTransform();
                    }
                }
            }
            else
            {
                for (int i = 0; i < info.Int2; i++)
                {
                    // Each bill's position is drawn so it may start up to half a bill beyond the
                    // top or left edge.
                    xx = -dollar.Width / 2 + rand.Next(dollar.Width / 2 + dstImg.Width);
                    yy = -dollar.Height / 2 + rand.Next(dollar.Height / 2 + dstImg.Height);
                    // Each angle adds a random 0..89 degrees to the previous one, wrapping at 360.
                    angle = (angle + rand.Next(90)) % 360;

                    if ((info.ExportAsLayers && filter.exportLayers) && !filter.isPreview)
                    {
                        // Layer positions are shifted up and left by a quarter of width plus
                        // height.
                        layerInfos.Add(new LayerInfo((Bitmap)dollar.Clone(), LP.Name((int)language, EffectType.DollarBill) + " " + (layerInfos.Count + 1), (int)(xx - (dollar.Width + dollar.Height) / 4), (int)(yy - (dollar.Width + dollar.Height) / 4), angle, 100));
                    }
                    else
                    {
                        // Sets a transform for the bill's rectangle and angle, so the bill is
                        // drawn at the origin and then the transform is reset.
                        MyMath.RotateGraphics(g, new RectangleF(xx, yy, dollar.Width, dollar.Height), angle);
                        g.DrawImage(dollar, 0, 0);
                        g.ResetTransform();
                    }
                }
            }

            g.Dispose();
            g = null;
            // Layers hold their own clones of the bill, so both working bitmaps are released
            // before returning.
            Utility.DisposeImage(ref dollars);
            Utility.DisposeImage(ref dollar);
            return dstImg;
        }

    }

}
