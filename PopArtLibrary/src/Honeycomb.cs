/*
 * Renders a honeycomb of pointy-top hexagons over an image. Apply sizes the cells from the column
 * count and fills some or all cells according to the chosen color scheme. The outline helpers then
 * stroke the walls, and the result goes through ApplyBrush with the source. GetPoints supplies the
 * six corners for both the fills and the outlines, so both must use the same spacing to line up.
 * The scheme in List1 decides which colors RandomColors sets, which cells get filled and how the
 * walls are layered.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace PopArtLibrary
{
    public class Honeycomb : Filter
    {
        public override void Init()
        {
            effectType = EffectType.HONEYCOMB;
            // Apply uses these settings as follows. Int1 is the number of hexagon columns across
            // the image. Int2 scales the wall stroke, with 25 meaning the base width. Bool1 trims
            // the canvas to whole cells, and Bool2 draws over a copy of the source. List1 picks
            // one of the schemes 0 to 7.
            info.Initialize(effectType, true, true, true,
                new IntParameter[2]
                {
                    new IntParameter(LanguageItem.Size, 6, 1, 100, LanguageItem.pixel),
                    new IntParameter(LanguageItem.Width, 25, 1, 100, LanguageItem.Percent, "%"),
                },
                new BoolParameter[]
                {
                    new BoolParameter(LanguageItem.color_edge_color, false, LanguageItem.Autom),
                    new BoolParameter(LanguageItem.Reverse, false, LanguageItem.instead),
                },
                new ColorParameter[]
                {
                    new ColorParameter( Color.FromArgb(0xa2,0xa2,0xac),LanguageItem.color1),
                    new ColorParameter (Color.White,  LanguageItem.color2),
                    new ColorParameter (Color.FromArgb(0xae,0x7a,0x5a),  LanguageItem.color3),
                    new ColorParameter (Color.FromArgb(0x84,0x21,0x37),  LanguageItem.color4),
                    new ColorParameter (Color.FromArgb(0x2c,0x7b,0xdf),  LanguageItem.color5),
                },
                new ListParameter[]{
                    new ListParameter(LanguageItem.color_scheme,0,0,7,LanguageItem.color_combination)}
                );
        }

        public override void RandomValues()
        {
            // Picks a random scheme and then colors to suit it, while the size, width and flags
            // keep their values.
            info.listPar[0].Value = Utility.Rand(rand, info.listPar[0].Maximum);

            RandomColors();
        }

        public override void RandomColors()
        {
            // Scheme 0 reads Color1 to Color4, with Color2 as the wide outer stroke. Scheme 4 only
            // reads Color1 and Color2, in its fills and outline pass, so Color3 to Color5 are left
            // as they are.
            if (info.List1 == 0)
            {
                info.Color1 = ColorSpace.PMS.RandomColor(rand, false);
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
                info.Color3 = ColorSpace.PMS.RandomColor(rand, true);
                info.Color4 = ColorSpace.PMS.GetDarkColor(rand);
            }
            else if (info.List1 == 4)
            {
                info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                info.Color2 = ColorSpace.PMS.GetDarkColor(rand);

            }
            else
            {
                info.Color1 = ColorSpace.PMS.RandomColor(rand, false);
                info.Color2 = ColorSpace.PMS.RandomColor(rand, false);
                info.Color3 = ColorSpace.PMS.RandomColor(rand, false);
                info.Color4 = ColorSpace.PMS.RandomColor(rand, false);
                info.Color5 = ColorSpace.PMS.RandomColor(rand, false);
            }
        }

        public override IFilter Clone()
        {
            return Clone(new Honeycomb());
        }

        public override int GetParamCount()
        {
            // Gives five presets per scheme, which SetParam maps with index / 5; for example,
            // index 17 gives scheme 3.
            return 5 * info.listPar[0].Maximum;
        }
        public override int GetParamMainIndex()
        {
            return 0;
        }
        public override void SetParam(int index)
        {

            // Resets size and width to their defaults and turns trimming off, while Bool2 keeps
            // its current value. The five presets of one scheme differ only in the random colors
            // drawn next.
            info.Int1 = 6;
            info.Int2 = 25;
            info.Bool1 = false;
            info.List1 = index / 5;
            RandomColors();
        }

        public override string GetParamName(int language, int index)
        {

            // Presets in the same group of five get the same name, since only the scheme number is
            // shown.
            return info.listPar[0].GetName(language) + " = " + (index / 5).ToString();
        }

        public Honeycomb()
        {
            Init();
        }
        /// <summary>
        /// Writes the six corners of one pointy-top hexagon, going clockwise from the top of the
        /// left wall at (x, y) through the top apex. s is the cell width, s2 is the x offset of
        /// both apexes, d is the wall height and d2 is how far the apexes stick out. Callers pass
        /// s2 = s / 2, d = side and d2 = side / 2, which makes the hexagon regular.
        /// </summary>
        void GetPoints(PointF[] points, float x, float y, float s, float s2, float d, float d2)
        {
            points[0].X = x;
            points[0].Y = y;
            points[1].X = x + s2;
            points[1].Y = y - d2;
            points[2].X = x + s;
            points[2].Y = y;
            points[3].X = x + s;
            points[3].Y = y + d;
            points[4].X = x + s2;
            points[4].Y = y + d + d2;
            points[5].X = x;
            points[5].Y = y + d;
        }



        /// <summary>
        /// Strokes the walls of the whole grid with one pen. Each stamp is an open five-edge
        /// polyline that leaves out its left wall, which is the right wall of the stamp one column
        /// to the left. It then drops a wall of length d from the bottom apex, separating two cells
        /// of the shifted row below. A y step of 3 * d therefore covers two rows per stamp.
        /// </summary>
        void DrawLines(Graphics g, Pen pen, PointF[] points, int cx, int height, float s, float s2, float d, float d2)
        {
            float penWidth = pen.Width;
            // Scales the caller's width by Int2 / 25 and clamps it between 1 pixel and one cell
            // width; for example, a base of 10 with Int2 = 50 gives 20.
            pen.Width = Math.Max(1, Math.Min(s, penWidth * info.Int2 / 25));
            for (int i = 0; i < cx + 1; i++)
            {

                // Column 0 starts half a cell left of the image, and columns run up to cx, so
                // walls also cover both side edges.
                float x = i * s - s / 2;
                // Rows start with the top apex above the image and continue while that apex is
                // above height.
                for (float y = -d2; y - d2 < height; y += 3 * d)
                {

                    GetPoints(points, x, y, s, s2, d, d2);
                    g.DrawLines(pen, points);

                    g.DrawLine(pen, points[4].X, points[4].Y, points[4].X, points[4].Y + d);
                }
            }

            pen.Width = penWidth;
        }
        /// <summary>
        /// Chooses the wall colors and widths for a scheme and hands each stroke to the grid
        /// overload. Schemes 0 and 1 draw wide strokes first and narrower ones on top, giving
        /// banded walls. The other schemes draw a single stroke a tenth of the cell width.
        /// </summary>
        void DrawLines(Graphics g, PointF[] points, int type, int cx, int height, float s, float s2, float d, float d2)
        {
            Pen pen = new Pen(info.Color2);
            pen.EndCap = pen.StartCap = LineCap.Flat;

            if (type == 0 || type == 1)
            {
                // For s = 100, the four passes start at about 38.7, 32.3, 14.2 and 7.7 pixels,
                // before the Int2 scaling.
                float width = s * 60 / 155;
                for (int i = 0; i < 4; i++)
                {
                    if (i == 0)
                        pen.Color = info.Color2;
                    else if (i == 1)
                        pen.Color = info.Color3;
                    else if (i == 2)
                        pen.Color = info.Color2;
                    else if (i == 3)
                        pen.Color = info.Color4; ;

                    if (i == 0)
                        pen.Width = width;
                    else if (i == 1)
                        pen.Width = width * 50 / 60;
                    else if (i == 2)
                        pen.Width = width * 22 / 60;
                    else if (i == 3)
                        pen.Width = width * 12 / 60;

                    // Scheme 1 keeps only the two middle passes: Color3 with a thinner Color2 on
                    // top.
                    if (type == 1)
                    {
                        if (i == 0 || i == 3)
                            continue;
                    }
                    DrawLines(g, pen, points, cx, height, s, s2, d, d2);
                }
            }
            else if (type == 2)
            {
                pen.Color = info.Color2;
                pen.Width = s / 10;
                DrawLines(g, pen, points, cx, height, s, s2, d, d2);
            }
            else if (type == 3)
            {
                pen.Color = info.Color3;
                pen.Width = s / 10;
                DrawLines(g, pen, points, cx, height, s, s2, d, d2);
            }
            else if (type == 5)
            {
                pen.Color = info.Color4;
                pen.Width = s / 10;
                DrawLines(g, pen, points, cx, height, s, s2, d, d2);
            }
            else
            {
                // Schemes 4, 6 and 7 land here and stroke in the background color Color1.
                pen.Color = info.Color1;
                pen.Width = s / 10;
                DrawLines(g, pen, points, cx, height, s, s2, d, d2);
            }
            pen.Dispose();
            pen = null;
        }
        /// <summary>
        /// cx columns of width s span the image width, and height is s / √3, the side of a regular
        /// hexagon that is s wide.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;
            int cx = info.Int1;
            float s = Math.Max(1, (float)srcImg.Width / cx);

            float height = s / (float)Math.Sqrt(3);

            // Trims the width to whole columns and the height to whole double rows of 3 × side.
            // For 600 × 400 with cx = 6, s = 100 and side ≈ 57.7, so the period is 173 and h
            // becomes (int)(173.2 × 2) = 346. An image shorter than one period is given one
            // period.
            if (info.Bool1)
            {
                w = (int)(cx * s);
                h = (int)(3 * height * (int)(h / (int)(3 * height)));
                if (h == 0)
                    h = (int)(3 * height);
            }


            // With Bool2, drawing goes onto a copy of the source and all fills below are skipped.
            // Otherwise MyImage.NewImage builds a w × h canvas with Color1.
            Bitmap bmp1 = info.Bool2 ? (Bitmap)srcImg.Clone() : MyImage.NewImage(srcImg, w, h, info.Color1);
            Graphics g = Graphics.FromImage(bmp1);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            SolidBrush brush = new SolidBrush(info.Color1);
            PointF[] points = new PointF[6];
            // Here d is half the side and d2 half the cell width. The calls pass (s, d2, height,
            // d), so GetPoints receives s2 = s / 2, d = side and d2 = side / 2.
            float d = height / 2;
            float d2 = s / 2;

            int type = info.List1;

            if (!info.Bool2)
            {
                // Schemes 0 to 2 fill nothing, so the background shows between the walls.
                if (type == 0 || type == 1 || type == 2)
                {


                }
                else if (type == 3 || type == 4)
                {
                    brush.Color = info.Color2;
                    // Only every third column is filled. Each hit paints one cell in the current
                    // row and one in the shifted row, 1.5 cells right and 1.5 sides down.
                    for (int i = 0; i < cx + 1; i++)
                    {
                        float x = i * s - s / 2;
                        for (float y = -d; y - d < h; y += 3 * height)
                        {

                            if (i % 3 == 0)
                            {
                                GetPoints(points, x, y, s, d2, height, d);
                                g.FillPolygon(brush, points);
                                GetPoints(points, x + 2 * s - d2, y + height + d, s, d2, height, d);
                                g.FillPolygon(brush, points);
                            }

                        }
                    }
                }
                else if (type == 5 || type == 6)
                {
                    for (int i = 0; i < cx + 1; i++)
                    {
                        float x = i * s - s / 2;
                        for (float y = -d; y - d < h; y += 3 * height)
                        {

                            if (i % 3 == 0)
                            {
                                brush.Color = info.Color2;
                                GetPoints(points, x, y, s, d2, height, d);
                                g.FillPolygon(brush, points);
                                GetPoints(points, x + 2 * s - d2, y + height + d, s, d2, height, d);
                                g.FillPolygon(brush, points);

                                // Color3 cells sit one column to the right of the Color2 cells, in
                                // both rows.
                                brush.Color = info.Color3;
                                GetPoints(points, x + s, y, s, d2, height, d);
                                g.FillPolygon(brush, points);
                                GetPoints(points, (x + s) + 2 * s - d2, y + height + d, s, d2, height, d);
                                g.FillPolygon(brush, points);
                            }

                        }
                    }
                }
                else
                {

                    // The remaining scheme colors every cell, each picking one of Color2 to Color5
                    // from rand on its own.
                    Color[] colors = new Color[4];
                    colors[0] = info.Color2;
                    colors[1] = info.Color3;
                    colors[2] = info.Color4;
                    colors[3] = info.Color5;

                    for (int i = 0; i < cx + 1; i++)
                    {
                        float x = i * s - s / 2;
                        for (float y = -d; y - d < h; y += 3 * height)
                        {


                            brush.Color = colors[Utility.Rand(rand, 4)];
                            GetPoints(points, x, y, s, d2, height, d);
                            g.FillPolygon(brush, points);

                            brush.Color = colors[Utility.Rand(rand, 4)];
                            // The shifted row sits half a cell right and 1.5 sides down, matching
                            // the drop line in the outline pass.
                            GetPoints(points, x + d2, y + height + d, s, d2, height, d);
                            g.FillPolygon(brush, points);
                        }

                    }
                }
            }


            // Walls are drawn after the fills so they cover the fill edges, using the possibly
            // trimmed height h.
            DrawLines(g, points, type, cx, h, s, d2, height, d);

            brush.Dispose();
            brush = null;
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, bmp1);
        }

    }
}
