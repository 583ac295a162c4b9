/*
 * Covers the image with a grid of dots on square cells, where some dots span a block of several
 * cells. Apply places dots greedily column by column, tracks covered cells in a boolean grid, then
 * gives any unmarked cell a one-cell dot. Bool2 turns the circles into squares, and Bool1 draws
 * over a copy of the source instead of a Color1 background. SetParam and RandomColors set what
 * Apply reads, and the result goes through ApplyBrush with the source.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace PopArtLibrary
{
    public class RandomSizedDots : Filter
    {
        public override void Init()
        {
            effectType = EffectType.MULTICOLORTREX2;
            // Int1 is the number of columns and Int2 the largest dot size in cells. Color1 is the
            // background and Color2 to Color6 form the dot palette, as Apply uses them.
            info.Initialize(effectType, true, true, true,
                 new IntParameter(LanguageItem.QUANTITY, 50, 1, 200, LanguageItem.pixel),
                 new IntParameter(LanguageItem.maximum_size, 5, 1, 20, LanguageItem.cells),
                 null,
                 null,
                 new BoolParameter(LanguageItem.Reverse, false, LanguageItem.instead),
                 new BoolParameter(LanguageItem.round, false, LanguageItem.shape),
                 null,
                 null,
                 new ColorParameter(LanguageItem.effect_color, Color.FromArgb(0x6b, 0x30, 0x21), LanguageItem.Tint),
                 new ColorParameter(Color.FromArgb(0x0, 0xb2, 0xa0), LanguageItem.color1),
                 new ColorParameter(Color.FromArgb(0xfc, 0x7, 0x4f), LanguageItem.color2),
                 new ColorParameter(Color.FromArgb(0xf9, 0xe0, 0x8c), LanguageItem.color3),
                 new ColorParameter(Color.FromArgb(0, 128, 128), LanguageItem.color4),
                 new ColorParameter(Color.FromArgb(0, 0, 0), LanguageItem.color5),
                 null
             );
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);
            // Int1 is at least 11 here, so the cap on Int2 is always 10.
            info.Int1 = 11 + Utility.Rand(rand, 90);
            info.Int2 = Utility.Rand(rand, 1, Math.Min(10, info.Int1));
            // Drawing over the source and square dots are both the rarer outcomes.
            info.Bool1 = Utility.Rand(rand, 100) > 90;
            info.Bool2 = Utility.Rand(rand, 100) > 75;
            RandomColors();

        }
        public override IFilter Clone()
        {
            return Clone(new RandomSizedDots() );
        }

        public override int GetParamCount()
        {
            return 40;
        }
        public override int GetParamMainIndex()
        {
            return 7;
        }
        public override void SetParam(int index)
        {
            // Indexes 0 to 19 give circles and 20 to 39 squares, with 4 + 2k columns for k = index
            // mod 20; for example, index 25 gives 14 columns of squares. Every preset uses dots up
            // to 4 cells wide on a Color1 background.
            if (index < 20)
            {
                info.Int1 = 4 + 2 * index;
                info.Bool2 = false;
            }
            else
            {
                info.Int1 = 4 + 2 * (index - 20);
                info.Bool2 = true;
            }
            info.Int2 = 4;
            info.Bool1 = false;
            RandomColors();
        }

        public override string GetParamName(int language, int index)
        {
            // Applies the preset to this filter, including new random colors, before building the
            // name from it.
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 2);
        }

        public RandomSizedDots()
        {
            Init();
        }

  

        public override void RandomColors()
        {

            // Color1 and Color2 are always one dark and one light color, so the background
            // contrasts with the first palette color.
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

            info.Color3 = ColorSpace.PMS.RandomColor(rand, true);
            info.Color4 = ColorSpace.PMS.GetDarkColor(rand);
            info.Color5 = ColorSpace.PMS.GetLightColor(rand);
            info.Color6 = ColorSpace.PMS.RandomColor(rand, true);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;

            // Cells are square and sized from the width alone, and tilesY rounds down. For
            // example, 800 × 600 with 50 columns gives 16-pixel cells and 37 rows, leaving an
            // 8-pixel strip at the bottom.
            float sizeUnit = Math.Max(1, (float)w / info.Int1);
            float sizeMin = sizeUnit / 4;
            int tilesX = info.Int1;
            int tilesY = Math.Max(1, tilesX * h / w);

            Bitmap bmp1;
            // Bool1 keeps the source under the dots; otherwise MyImage.NewImage gives a Color1
            // canvas.
            if (info.Bool1)
            {
                bmp1 = (Bitmap)srcImg.Clone();
            }
            else
            {

                bmp1 = MyImage.NewImage(srcImg, info.Color1);
            }
            Graphics g = Graphics.FromImage(bmp1);
            if (info.Bool2)
            {
                g.SmoothingMode = SmoothingMode.None;
                // Square dots use a bigger inset than round ones. It is halved below, giving a gap
                // of a quarter cell for squares and an eighth for circles on each side.
                sizeMin = sizeUnit / 2;
            }
            else
                g.SmoothingMode = SmoothingMode.AntiAlias;

            sizeMin = sizeMin / 2;


            SolidBrush brush = new SolidBrush(info.Color2);

            Color[] randomColors = new Color[5];
            randomColors[0] = info.Color2;
            randomColors[1] = info.Color3;
            randomColors[2] = info.Color4;
            randomColors[3] = info.Color5;
            randomColors[4] = info.Color6;

            // Marks cells already covered by a dot, scanned column by column from top to bottom.
            bool[,] tiles = new bool[tilesX, tilesY];
            for (int i = 0; i < tilesX; i++)
                for (int j = 0; j < tilesY; j++)
                {
                    if (!tiles[i, j])
                    {
                        int tileSizeMax = info.Int2;
                        float tileSize;
                        // When the roll exceeds 75, the size comes from the upper half of the
                        // range; for example, a maximum of 5 gives 3 + Rand(rand, 3). Otherwise it
                        // comes from Rand(rand, 1, max).
                        if (tileSizeMax > 1 && Utility.Rand(rand, 100) > 75)
                        {
                            tileSize = (tileSizeMax + 1) / 2 + Utility.Rand(rand, 1 + tileSizeMax / 2);
                        }
                        else
                            tileSize = Utility.Rand(rand, 1, tileSizeMax);
                        // Clips the block to the grid so the occupancy checks stay within the
                        // array.
                        if (i + tileSize > tilesX)
                            tileSize = tilesX - i;
                        if (j + tileSize > tilesY)
                            tileSize = tilesY - j;

                        bool hasTile = true;
                        // Shrinks the block one cell at a time until none of its cells is taken.
                        // Cells to the right and below may already be covered by bigger dots from
                        // earlier columns. The cell (i, j) itself is free, so size 1 always fits.
                        while (tileSize > 1 && hasTile != false)
                        {
                            hasTile = false;
                            for (int ii = i; ii < i + tileSize; ii++)
                            {
                                for (int jj = j; jj < j + tileSize; jj++)
                                {
                                    if (tiles[ii, jj])
                                    {
                                        hasTile = true;
                                        break;
                                    }
                                }
                            }
                            if (hasTile)
                                tileSize--;
                        }

                        brush.Color = randomColors[Utility.Rand(rand, randomColors.Length)];

                        // The dot is inset by sizeMin on every side of its block. For example, a
                        // 3-cell circle on 16-pixel cells starts 2 pixels in and is 44 pixels
                        // wide.
                        if (info.Bool2)
                            g.FillRectangle(brush, i * sizeUnit + sizeMin, j * sizeUnit + sizeMin, tileSize * sizeUnit - sizeMin * 2, tileSize * sizeUnit - sizeMin * 2);
                        else
                            g.FillEllipse(brush, i * sizeUnit + sizeMin, j * sizeUnit + sizeMin, tileSize * sizeUnit - sizeMin * 2, tileSize * sizeUnit - sizeMin * 2);
                        // Marks the whole block so later cells inside it are skipped.
                        for (int ii = i; ii < i + tileSize; ii++)
                        {
                            for (int jj = j; jj < j + tileSize; jj++)
                            {
                                if (ii >= 0 && ii < tilesX && jj >= 0 && jj < tilesY)
                                    tiles[ii, jj] = true;
                            }
                        }
                    }
                }

            // Gives a one-cell dot to any cell the first pass left unmarked.
            for (int i = 0; i < tilesX; i++)
                for (int j = 0; j < tilesY; j++)
                {
                    if (!tiles[i, j])
                    {
                        brush.Color = randomColors[Utility.Rand(rand, randomColors.Length)];

                        if (info.Bool2)
                            g.FillRectangle(brush, i * sizeUnit + sizeMin, j * sizeUnit + sizeMin, sizeUnit - sizeMin * 2, sizeUnit - sizeMin * 2);
                        else
                            g.FillEllipse(brush, i * sizeUnit + sizeMin, j * sizeUnit + sizeMin, sizeUnit - sizeMin * 2, sizeUnit - sizeMin * 2);
                    }
                }

            brush.Dispose();
            brush = null;
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, bmp1);

        }

    }
}
