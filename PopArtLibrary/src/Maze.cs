/*
 * Builds a random grid maze and paints it into a new bitmap, which is passed with the source to
 * ApplyBrush. Apply sizes the grid from the column count and the source width, then GetMap fills a
 * bool grid in which false cells are corridor and true cells stay background. One of two renderers
 * paints that grid: ApplyMaze fills the open cells as squares and, for wall type 0, adds a stepped
 * drop shadow first; ApplyMaze2 has Draw trace the open cells into chains and strokes them as
 * two-pen pipes. With tiling the grid is square and even, and openings, shadows and strokes are
 * carried across the edges so the picture repeats. The random-size option renders at a quarter of
 * the cell size and then copies the result 4×4.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
    public class Maze : Filter
    {
        public override IFilter Clone()
        {
            return base.Clone(new Maze());
        }

        #region RandomValues
        public override void RandomValues()
        {
            // Picks one of four colour schemes by the thresholds 75, 50 and 25 on the draw. Color1
            // paints corridors, Color2 is the shadow or background tone and Color3 the wall tone,
            // as the slots in Init are laid out.
            int rnd = Utility.Rand(rand, 100);
            if (rnd > 75)
            {
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
                info.Color3 = ColorSpace.PMS.GetDarkColor(rand);
            }
            else if (rnd > 50)
            {
                info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                info.Color2 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color3 = ColorSpace.PMS.GetLightColor(rand);
            }
            else if (rnd > 25)
            {
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
                // Color1 is Color2 with each channel halved, a darker shade of the same hue; e.g.
                // (200, 180, 90) gives (100, 90, 45).
                info.Color1 = Color.FromArgb(info.Color2.R / 2, info.Color2.G / 2, info.Color2.B / 2);
                info.Color3 = ColorSpace.PMS.GetDarkColor(rand);
            }
            else
            {
                info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                info.Color2 = Color.FromArgb(info.Color2.R / 2, info.Color2.G / 2, info.Color2.B / 2);
                info.Color3 = ColorSpace.PMS.GetLightColor(rand);
            }
        }
        public override int GetParamCount()
        {
            // Twelve column counts for each of the three wall types in List1; SetParam decodes the
            // index in blocks of 12.
            return 3 * 12;
        }
        public override int GetParamMainIndex()
        {
            // Index 5 decodes to 10 + 5 = 15 columns with wall type 0, which matches the defaults
            // set in Init.
            return 5;
        }
        public override void SetParam(int index)
        {
            // Colours are re-randomized on every call, and tiling is forced on with random size
            // off, so every preset renders as a tiled square grid.
            RandomValues();
            info.Bool1 = true;
            info.Bool2 = false;
            // Indexes 0..11 give wall type 0, 12..23 type 1 and 24..35 type 2, with Int1 running
            // 10..21 inside each block; e.g. index 17 gives List1 = 1 and Int1 = 15.
            if (index < 12)
            {
                info.Int1 = 10 + index;
                info.List1 = 0;
            }
            else if (index < 2 * 12)
            {
                info.Int1 = 10 + (index - 12);
                info.List1 = 1;
            }
            else
            {
                info.Int1 = 10 + (index - 24);
                info.List1 = 2;
            }
        }

        public override string GetParamName(int language, int index)
        {
            // SetParam writes into the shared info, so asking for a name also replaces the
            // filter's current settings and colours.
            SetParam(index);
            return info.TextList1(language) + ", " + info.TextInt1(language, 1);
        }
        #endregion

        #region Maze
        /// <summary>List1: 0 shadowed, 1 piped (round strokes), 2 flat corridors.</summary>
        public override void Init()
        {
            // Slot order fixes the meaning of the fields used below: Int1 columns (2..200, default
            // 15), Bool1 tiling, Bool2 random size, Color1 corridor, Color2 shading or background,
            // Color3 wall, List1 wall type.
            effectType = EffectType.Maze;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_MazeColumns, 15, 2, 200, LanguageItem.Columns),
                new BoolParameter(LanguageItem.DESC_SeamlessBackground, true, LanguageItem.Tile),
                new BoolParameter(LanguageItem.DESC_RandomSize, false, LanguageItem.RandomSize),
                new ColorParameter(LanguageItem.DESC_MazeColor, Color.White, LanguageItem.MazeColor),
                new ColorParameter(LanguageItem.DESC_D3Color, Color.Gray, LanguageItem.D3Color),
                new ColorParameter(LanguageItem.DESC_WallColor, Color.Black, LanguageItem.WallColor),
                new ListParameter(LanguageItem.DESC_WallType, 0, LanguageItem.WallType, "", false, LanguageItem.Shadow, LanguageItem.Outline, LanguageItem.Standard));
        }

        public Maze()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int imgW = srcImg.Width;
            int imgH = srcImg.Height;

            // Random size ignores the column count and adds Utility.Rand(rand, 3) to 8 columns. s
            // is the cell edge in pixels, taken from the source width and never below 1.
            int cx = info.Bool2 ? 8 + Utility.Rand(rand, 3) : info.Int1;
            int cy = cx;
            int s = Math.Max(1, imgW / cx);
            // The cell is quartered because the finished maze is copied 4×4 further down, which
            // brings the output back near the source width.
            if (info.Bool2)
            {
                s = Math.Max(1, s / 4);
            }

            // Random size implies tiling, so the map built for the 4×4 copies uses the wrap-around
            // rules.
            bool tile = info.Bool1 || info.Bool2;

            // A tiled grid is square with an even count, so its last row cy-1 is odd, and
            // therefore an open corridor row, that sits next to row 0 when the picture repeats.
            if (tile)
            {
                if (cx % 2 == 1)
                {
                    cx++;
                }
                cy = cx;
            }
            else
            {
                // Without tiling the row count follows the image height, at least 10 and raised to
                // even. E.g. 800×600 with 15 columns: s = 53, cy = 600 / 53 = 11, raised to 12,
                // giving a 795×636 maze.
                cy = Math.Max(10, imgH / s);
                if (cy % 2 == 1)
                {
                    cy++;
                }
            }

            // The output is cx*s by cy*s and can differ from the source size. Every cell left true
            // in the map shows this fill: Color3 for wall type 0, Color2 for the other types.
            Bitmap result = MyImage.NewImage(srcImg,
                          cx * s, cy * s, ((info.List1 == 1 || info.List1 == 2) ? info.Color2 : info.Color3));
            Graphics g = Graphics.FromImage(result);
            g.SmoothingMode = SmoothingMode.None;
            bool[,] map = GetMap(cx, cy, tile);
            // Types 0 and 2 fill squares, and only type 0 adds the shadow; type 1 strokes pipes.
            if (info.List1 == 0 || info.List1 == 2)
            {
                ApplyMaze(g, map, cx, cy, s, tile);
            }
            else if (info.List1 == 1)
            {
                ApplyMaze2(g, map, cx, cy, s, tile);
            }

            g.Dispose();
            g = null;

            // The quarter-size maze is drawn 16 times into a canvas four times larger on each
            // axis; e.g. a 200×200 maze becomes 800×800, and the small copy is disposed
            // afterwards.
            if (info.Bool2)
            {
                Bitmap resultOld = result;
                result = MyImage.NewImage(resultOld, resultOld.Width * 4, resultOld.Height * 4);
                g = Graphics.FromImage(result);
                g.SmoothingMode = SmoothingMode.None;

                for (int x = 0; x < 4; x++)
                {
                    for (int y = 0; y < 4; y++)
                    {
                        g.DrawImage(resultOld, x * resultOld.Width, y * resultOld.Height);
                    }
                }

                g.Dispose();
                g = null;
                Utility.DisposeImage(ref resultOld);
            }

            return ApplyBrush(srcImg, result);
        }

        #region ApplyMaze
        /// <summary>
        /// Paints each false cell as a square of edge s at (x*s, y*s). For wall type 0 a Color2
        /// shadow pass runs first, and the Color1 squares are laid over it afterwards.
        /// </summary>
        private void ApplyMaze(Graphics g, bool[,] map, int cx, int cy, int s, bool tile)
        {
            g.SmoothingMode = SmoothingMode.None;

            SolidBrush brush1 = new SolidBrush(info.Color1);
            SolidBrush brush2 = new SolidBrush(info.Color2);
            // Shadow geometry: each open cell is grown by delta on every side, then restamped
            // delta3 times, one pixel further down-right each time. E.g. s = 53 gives delta = 7,
            // delta2 = 67 and delta3 = 21, so the shadow reaches 7 px up-left and 28 px down-right
            // of the cell.
            int delta = Math.Max(1, s / 7);
            int delta2 = s + 2 * delta;
            int delta3 = 3 * delta;

            if (info.List1 == 0)
            {
                for (int x = 0; x < cx; x++)
                {
                    for (int y = 0; y < cy; y++)
                    {
                        if (!map[x, y])
                        {
                            g.FillRectangle(brush2, x * s - delta, y * s - delta, delta2, delta2);
                            // When tiling, cells on an edge also stamp a copy just past the
                            // opposite edge (x = cx, x = -1 or y = -1), so shadow that spills over
                            // one border also appears along the other.
                            if (tile)
                            {
                                if (x == 0)
                                {
                                    g.FillRectangle(brush2, cx * s - delta, y * s - delta, delta2, delta2);
                                }
                                if (x == cx - 1)
                                {
                                    g.FillRectangle(brush2, -1 * s - delta, y * s - delta, delta2, delta2);
                                }
                                if (y == cy - 1)
                                {
                                    g.FillRectangle(brush2, x * s - delta, -1 * s - delta, delta2, delta2);
                                }
                            }
                            
                            // Moving the rectangle one pixel per step builds a solid diagonal
                            // extrusion rather than a single offset copy.
                            for (int k = 1; k <= delta3; k++)
                            {
                                g.FillRectangle(brush2, x * s - delta + k, y * s - delta + k, delta2, delta2);
                                if (tile)
                                {
                                    if (x == cx - 1)
                                    {
                                        g.FillRectangle(brush2, -1 * s - delta + k, y * s - delta + k, delta2, delta2);
                                    }
                                    if (y == cy - 1)
                                    {
                                        g.FillRectangle(brush2, x * s - delta + k, -1 * s - delta + k, delta2, delta2);
                                    }
                                }
                            }
                            // Column 0 cells get a strip one cell wide that reaches delta + delta3
                            // below the cell, and row 0 cells get a strip of that length to the
                            // right, so the shadow also runs along the left and top borders.
                            if (x == 0)
                            {
                                g.FillRectangle(brush2, x * s, y * s, s, s + delta + delta3);
                                if (tile)
                                {
                                    if (tile && x == cx - 1)
                                    {
                                        g.FillRectangle(brush2, -1 * s, y * s, s, s + delta + delta3);
                                    }
                                    if (tile && y == cy - 1)
                                    {
                                        g.FillRectangle(brush2, x * s, -1 * s, s, s + delta + delta3);
                                    }
                                }
                            }

                            if (y == 0)
                            {
                                g.FillRectangle(brush2, x * s, y * s, s + delta + delta3, s);
                            }
                        }
                    }
                }
            }

            // Corridor pass for every wall type: Color1 squares at the exact cell size, drawn
            // after all shadow stamps so none of them covers a corridor cell.
            for (int x = 0; x < cx; x++)
            {
                for (int y = 0; y < cy; y++)
                {
                    if (!map[x, y])
                    {
                        g.FillRectangle(brush1, x * s, y * s, s, s);
                    }
                }
            }

            brush1.Dispose();
            brush1 = null;
            brush2.Dispose();
            brush2 = null;
        }

        /// <summary>
        /// Draws the open cells as pipes: a wide Color3 stroke under a narrower Color1 stroke along
        /// the same path, both with round joins and caps so bends and ends stay rounded.
        /// </summary>
        private void ApplyMaze2(Graphics g, bool[,] map, int cx, int cy, int s, bool tile)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // Widths scale with the cell size, 6/13 and 18/13 of s and at least 1 px; e.g. s = 26
            // gives 12 px and 36 px, which leaves a 12 px outer band on each side.
            Pen pen1 = new Pen(info.Color1, Math.Max(1.0f, 6.0f * s / 13));
            pen1.LineJoin = LineJoin.Round;
            pen1.StartCap = pen1.EndCap = LineCap.Round;
            Pen pen2 = new Pen(info.Color3, Math.Max(1.0f, 18.0f * s / 13));
            pen2.LineJoin = LineJoin.Round;
            pen2.StartCap = pen2.EndCap = LineCap.Round;

            // done marks the cells already traced and is shared by both Draw passes, so no cell is
            // stroked twice.
            bool[,] done = new bool[cx, cy];
            for (int x = 0; x < cx; x++)
            {
                for (int y = 0; y < cy; y++)
                {
                    done[x, y] = false;
                }
            }

            // Open-ended chains are traced first, and only the untraced cells that still have two
            // or more untraced open neighbours, such as closed rings, are left for the polygon
            // pass. In the other order the polygon pass would start inside open chains and close
            // them.
            Draw(g, pen1, pen2, cx, cy, s, map, done, true);
            Draw(g, pen1, pen2, cx, cy, s, map, done, false);

            pen1.Dispose();
            pen1 = null;
            pen2.Dispose();
            pen2 = null;
        }
        #endregion

        #region Map
        /// <summary>
        /// Every odd row starts fully open and every even row fully closed. Each even row then gets
        /// a few openings placed by GetIndex, each of which links the corridor rows above and below
        /// it.
        /// </summary>
        private bool[,] GetMap(int cx, int cy, bool tile)
        {
            bool[,] map = new bool[cx, cy];
            for (int x = 0; x < cx; x++)
            {
                for (int y = 0; y < cy; y++)
                {
                    map[x, y] = (y % 2 == 0);
                }
            }

            int[] first = null;
            int[] prev = null;
            int count = tile ? cy - 1 : cy;
            for (int y = 0; y < count; y++)
            {
                if (y % 2 != 1)
                {
                    // Openings per row: one, plus one per 25 columns, plus Utility.Rand(rand, 3);
                    // e.g. 60 columns gives 3 plus the random part.
                    int hcount = 1 + cx / 25 + Utility.Rand(rand, 3);
                    int[] cur = new int[hcount];
                    for (int i = 0; i < hcount; i++)
                    {
                        // -1 marks an empty slot, which Overlap ignores.
                        cur[i] = -1;
                    }
                    for (int k = 0; k < hcount; k++)
                    {
                        // An opening at column xx clears the closed row at xx-1 and xx+1 and
                        // closes the open rows above and below at xx. That leaves a vertical bar
                        // at xx with a passage on each side, joining rows y-1 and y+1.
                        int xx = GetIndex(cx, cy, y, k, hcount, cur, prev, first, tile);
                        if (xx != -1)
                        {
                            if (xx > 0)
                            {
                                map[xx - 1, y] = false;
                            }
                            if (xx < cx - 1)
                            {
                                map[xx + 1, y] = false;
                            }
                            if (y > 0)
                            {
                                map[xx, y - 1] = true;
                            }
                            if (y < cy - 1)
                            {
                                map[xx, y + 1] = true;
                            }
                            // When tiling, row 0's bar also reaches into row cy-1, which is the
                            // row above it once the picture repeats.
                            if (tile && y == 0)
                            {
                                map[xx, (cy - 1)] = true;
                            }
                            cur[k] = xx;
                        }
                    }
                    // prev keeps this row's openings so the next even row stays at least 3 columns
                    // away from them. first keeps row 0's openings, which are checked against row
                    // cy-2 when tiling.
                    prev = new int[hcount];
                    for (int i = 0; i < hcount; i++)
                    {
                        prev[i] = cur[i];
                    }
                    if (tile && y == 0)
                    {
                        first = new int[hcount];
                        for (int i = 0; i < hcount; i++)
                        {
                            first[i] = cur[i];
                        }
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// Chooses the column for the k-th opening of even row j. It redraws until the column is at
        /// least 4 from this row's openings and at least 3 from the previous even row's, and, in
        /// the last even row of a tiled grid, at least 3 from row 0's. It returns -1 when the slot
        /// stays empty.
        /// </summary>
        private int GetIndex(int cx, int cy, int j, int k, int hcount, int[] curi, int[] previ, int[] firsti, bool tile)
        {
            // d is the width of the band near each edge; e.g. cx = 16 with hcount = 2 gives d = 5.
            int d = Math.Max(2, cx / (hcount + 1));
            int i = -1;
            int count = 0;
            while (i == -1 || Overlap(i, curi, 4) || Overlap(i, previ, 3) ||
                ((tile && (j == cy - 2) && Overlap(i, firsti, 3))))
            {
                if (tile)
                {
                    // With tiling, the first opening is drawn near the left edge, starting from 2
                    // for pipes and from 1 otherwise, and the second near the right edge.
                    if (k == 0)
                    {
                        if (info.List1 == 1)
                        {
                            i = Utility.Rand(rand, 2, d);
                        }
                        else
                        {
                            i = Utility.Rand(rand, 1, d);
                        }
                    }
                    else if (k == 1)
                    {
                        // If the first opening is at column 1, column 0 is already cleared, so the
                        // second stays at cx-3 or lower. Column cx-1, which touches column 0
                        // across the wrapped edge, then stays closed.
                        if (curi[0] == 1)
                        {
                            i = cx - 3 - Utility.Rand(rand, d - 3);
                        }
                        else
                        {
                            i = cx - 2 - Utility.Rand(rand, d - 2);
                        }
                    }
                    else
                    {
                        // Later openings fall between the first two only when those are at least 8
                        // apart. Otherwise, and also when the second slot came back -1, this slot
                        // is left empty.
                        if (curi[1] - curi[0] >= 8)
                        {
                            i = curi[0] + Utility.Rand(rand, curi[1] - curi[0]);
                        }
                        else
                        {
                            return -1;
                        }
                    }
                }
                else
                {
                    // Without tiling the column is drawn from the whole row width.
                    i = Utility.Rand(rand, cx);
                }
                count++;
                // Gives up after cx draws, so a crowded row cannot loop forever; that opening is
                // then simply absent.
                if (count == cx)
                {
                    return -1;
                }
            }
            return i;
        }

        /// <summary>
        /// True when i lies closer than distance to any recorded entry; a null array and -1 entries
        /// never overlap. E.g. distance 4 with an entry of 10 rejects columns 7..13.
        /// </summary>
        private bool Overlap(int i, int[] previ, int distance)
        {
            if (previ != null)
            {
                for (int k = 0; k < previ.Length; k++)
                {
                    if (previ[k] != -1)
                    {
                        if (Math.Abs(i - previ[k]) < distance)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #region Draw
        /// <summary>
        /// Traces untraced open cells into point chains in cell coordinates and strokes each chain
        /// with pen2, then pen1. With lines true it starts only from cells that have at most one
        /// untraced open neighbour and draws open polylines. With lines false it starts from cells
        /// with two or more and draws closed polygons.
        /// </summary>
        private void Draw(Graphics g, Pen pen1, Pen pen2, int cx, int cy, int s, bool[,] map, bool[,] done, bool lines)
        {
            System.Collections.Generic.List<Point> points = new System.Collections.Generic.List<Point>();
            for (int x = 0; x < cx; x++)
            {
                for (int y = 0; y < cy; y++)
                {
                    if (!done[x, y] && !map[x, y])
                    {
                        // Counts the open neighbours not yet traced, which decides whether this
                        // cell may start a chain in the current pass.
                        int pathcount = 0;
                        if (x - 1 >= 0 && !done[x - 1, y] && !map[x - 1, y])
                        {
                            pathcount++;
                        }
                        if (x + 1 < cx && !done[x + 1, y] && !map[x + 1, y])
                        {
                            pathcount++;
                        }
                        if (y - 1 >= 0 && !done[x, y - 1] && !map[x, y - 1])
                        {
                            pathcount++;
                        }
                        if (y + 1 < cy && !done[x, y + 1] && !map[x, y + 1])
                        {
                            pathcount++;
                        }
                        if (!lines || pathcount <= 1)
                        {
                            if (lines || pathcount >= 2)
                            {
                                points.Clear();
                                int i = x, j = y;
                                points.Add(new Point(i, j));
                                done[i, j] = true;

                                // Greedy walk: each step moves to the first untraced open
                                // neighbour in the order left, right, up, down, and stops when
                                // none is left. A branch not taken stays for a later start.
                                bool c = true;
                                while (c)
                                {
                                    c = false;
                                    if (i - 1 >= 0 && !done[i - 1, j] && !map[i - 1, j])
                                    {
                                        i = i - 1;
                                        c = true;
                                    }
                                    else if (i + 1 < cx && !done[i + 1, j] && !map[i + 1, j])
                                    {
                                        i = i + 1;
                                        c = true;
                                    }
                                    else if (j - 1 >= 0 && !done[i, j - 1] && !map[i, j - 1])
                                    {
                                        j = j - 1;
                                        c = true;
                                    }
                                    else if (j + 1 < cy && !done[i, j + 1] && !map[i, j + 1])
                                    {
                                        j = j + 1;
                                        c = true;
                                    }
                                    if (c)
                                    {
                                        points.Add(new Point(i, j));
                                        done[i, j] = true;
                                    }
                                }

                                // Edge extensions: a chain end on column 0 or cx-1 whose opposite
                                // cell in the same row is open gets a point at x = -1 or x = cx. A
                                // chain end on the bottom row whose cell in row 0 is open gets a
                                // point at y = cy. The stroke then runs off the border to meet its
                                // continuation on the other side.
                                if (lines)
                                {
                                    int d1 = 0, d2 = 0, d3 = 0, d4 = 0;
                                    int y1 = points[0].Y;
                                    if (points[0].X == 0 && !map[cx - 1, y1])
                                    {
                                        d1 = 1;
                                    }
                                    else if (points[0].X == cx - 1 && !map[0, y1])
                                    {
                                        d1 = 2;
                                    }
                                    int y2 = points[points.Count - 1].Y;
                                    if (points[points.Count - 1].X == 0 && !map[cx - 1, y2])
                                    {
                                        d2 = 1;
                                    }
                                    else if (points[points.Count - 1].X == cx - 1 && !map[0, y2])
                                    {
                                        d2 = 2;
                                    }

                                    int x1 = points[0].X;
                                    if (points[0].Y == cy - 1 && !map[x1, 0])
                                    {
                                        d3 = 1;
                                    }
                                    int x2 = points[points.Count - 1].X;
                                    if (points[points.Count - 1].Y == cy - 1 && !map[x2, 0])
                                    {
                                        d4 = 1;
                                    }

                                    // A one-cell chain has both of its ends at one point, so it
                                    // gets at most one horizontal point prepended and one vertical
                                    // point appended; that supplies the second point it needs to
                                    // be drawn.
                                    if (points.Count == 1)
                                    {
                                        if (d1 == 1)
                                        {
                                            points.Insert(0, new Point(-1, y1));
                                        }
                                        else if (d1 == 2)
                                        {
                                            points.Insert(0, new Point(cx, y1));
                                        }
                                        else if (d2 == 1)
                                        {
                                            points.Insert(0, new Point(-1, y2));
                                        }
                                        else if (d2 == 2)
                                        {
                                            points.Insert(0, new Point(cx, y2));
                                        }
                                        if (d3 == 1)
                                        {
                                            points.Add(new Point(x1, cy));
                                        }
                                        else if (d4 == 1)
                                        {
                                            points.Add(new Point(x2, cy));
                                        }
                                    }
                                    else
                                    {
                                        if (d1 == 1)
                                        {
                                            points.Insert(0, new Point(-1, y1));
                                        }
                                        else if (d1 == 2)
                                        {
                                            points.Insert(0, new Point(cx, y1));
                                        }
                                        if (d2 == 1)
                                        {
                                            points.Add(new Point(-1, y2));
                                        }
                                        else if (d2 == 2)
                                        {
                                            points.Add(new Point(cx, y2));
                                        }
                                        if (d3 == 1)
                                        {
                                            points.Insert(0, new Point(x1, cy));
                                        }
                                        if (d4 == 1)
                                        {
                                            points.Add(new Point(x2, cy));
                                        }
                                    }

                                }

                                // Scaling by s puts each stroke through cell corners (x*s, y*s),
                                // and a lone point with no extension is not drawn. The wide pen
                                // goes first so the narrow stroke sits along its middle.
                                if (points.Count > 1)
                                {
                                    Point[] pixelPoints = points.ToArray();
                                    for (int k = 0; k < pixelPoints.Length; k++)
                                    {
                                        pixelPoints[k].X = pixelPoints[k].X * s;
                                        pixelPoints[k].Y = pixelPoints[k].Y * s;
                                    }
                                    if (lines)
                                    {
                                        g.DrawLines(pen2, pixelPoints);
                                        g.DrawLines(pen1, pixelPoints);
                                    }
                                    else
                                    {
                                        g.DrawPolygon(pen2, pixelPoints);
                                        g.DrawPolygon(pen1, pixelPoints);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
