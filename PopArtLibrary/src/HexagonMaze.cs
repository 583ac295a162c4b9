/*
 * Builds a random maze on a grid of hexagonal cells, with odd rows shifted half a cell to the
 * right, and draws it either flattened onto the image or as separate layers. Apply sizes the
 * hexagons from the image and the row and column counts. Generate carves passages with a
 * depth-first walk and opens an entrance and an exit, and Solve reruns the same walk through open
 * walls only to mark the path from start to end. Generate and Solve share the cells, solution,
 * stack, visitedCount, start and end, so Solve must run after Generate.
 */
using RenleZa;
using ColorSpace;
using System.Collections.Generic;
using System.Drawing;
using System;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
    public class HexagonMaze : Filter
    {
        protected int rows;             // number of rows
        protected int columns;          // number of columns
        protected MazeCell[,] cells;    // maze cells
        protected bool[,] solution;     // solution marked for drawing
        protected int visitedCount;     // visited cells count

        public override IFilter Clone() { return base.Clone(new HexagonMaze()); }

        public override void RandomValues()
        {
            base.RandomValues();

            // Int1 and Int2 fall in 4..20 and are equal three times in four; the wall width Int3
            // falls in 4..10.
            info.Int1 = 4 + rand.Next(17);
            if (Utility.Rand(rand, 100) < 75)
                info.Int2 = info.Int1;
            else
                info.Int2 = 4 + rand.Next(17);
            info.Int3 = 4 + rand.Next(7);

            info.Bool1 = true;
            info.Bool2 = true;

            // The colour scheme depends on t. Above 80: light cells and walls, with a dark
            // underlay and solution. Above 60: the reverse. Above 40: a five-colour palette fills
            // all five colours in Init order. Otherwise the underlay and solution become Color3 at
            // half brightness.
            int t = Utility.Rand(rand, 100);
            if (t > 80)
            {
                info.Color2 = PMS.GetLightColor(rand);
                info.Color3 = PMS.GetLightColor(rand);
                info.Color4 = PMS.GetDarkColor(rand);
                info.Color5 = PMS.GetDarkColor(rand);
            }
            else if (t > 60)
            {
                info.Color2 = PMS.GetDarkColor(rand);
                info.Color3 = PMS.GetDarkColor(rand);
                info.Color4 = PMS.GetLightColor(rand);
                info.Color5 = PMS.GetLightColor(rand);
            }
            else if (t > 40)
            {
                Color[] cols = MyPaletteList.RandomPalette(rand, 5);
                for (int i = 0; i < 5; i++)
                    info.colorPar[i].Value = cols[i];
            }
            else
            {
                info.Color4 = Color.FromArgb(info.Color3.R / 2, info.Color3.G / 2, info.Color3.B / 2);
                info.Color5 = info.Color4;
            }

            // One time in three the cells take the background colour and blend into it.
            if (Utility.Rand(rand, 100) < 33)
                info.Color2 = info.Color1;
        }

        public override int GetParamCount() { return 4 * 5; }
        public override int GetParamMainIndex() { return 0; }

        public override void SetParam(int index)
        {
            RandomValues();

            info.Int1 = 8;
            info.Int2 = 8;
            info.Int3 = 3;
            info.Bool1 = true;
            info.Bool2 = true;
            int mm = 5;
            // There are twenty presets, with the wall style varying fastest. For example, index 13
            // gives List1 3 and List2 2, the top-left to bottom-right entrance.
            info.List1 = index % mm;
            info.List2 = index / mm;
        }

        /// <summary>
        /// Naming a preset goes through SetParam, so it also rerandomizes and overwrites the
        /// current settings.
        /// </summary>
        public override string GetParamName(int language, int index) { SetParam(index); return info.TextList12(language); }

        /// <summary>List1: wall edge 0 shadow, 1..3 outline 3, 2 and 1.5 walls wide, 4 none; List2: start and end.</summary>
        public override void Init()
        {
            // Rows and columns range over 2..100 and wall width over 1..50 pixels; Bool3 keeps the
            // source image as the background.
            effectType = EffectType.HexagonMaze;
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_MazeRows, 8, 2, 100, LanguageItem.Rows),
                new IntParameter(LanguageItem.DESC_MazeColumns, 8, 2, 100, LanguageItem.Columns),
                new IntParameter(LanguageItem.DESC_WallWidth, 3, 1, 50, LanguageItem.WallWidth, "px"),
                new BoolParameter(LanguageItem.DESC_ShowSolution, true, LanguageItem.ShowSolution),
                new BoolParameter(LanguageItem.DESC_MazeDots, true, LanguageItem.Dots),
                new BoolParameter(LanguageItem.BACKGROUND_SOURCE, false, LanguageItem.KEEP_BACKGROUND_FROM_SOURCE_IMAGE),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
                new ColorParameter(LanguageItem.DESC_MazeColor, Color.White, LanguageItem.MazeColor),
                new ColorParameter(LanguageItem.DESC_WallColor, Color.Black, LanguageItem.WallColor),
                new ColorParameter(LanguageItem.DESC_D3Color, Color.Gray, LanguageItem.D3Color),
                new ColorParameter(LanguageItem.DESC_SolutionColor, Color.Red, LanguageItem.Solution),
                new ListParameter(LanguageItem.DESC_WallType, 0, LanguageItem.WallType, "", false,
                    LanguageItem.Shadow, LanguageItem.Block, LanguageItem.Outline, LanguageItem.Brick, LanguageItem.Standard),
                new ListParameter(LanguageItem.DESC_StartEndPoint, 0, LanguageItem.StartEndPoint, "", false,
                    LanguageItem.LeftRight, LanguageItem.TopBottom, LanguageItem.TopLeftBottomRight, LanguageItem.BottomLeftTopRight));
            info.ExportAsLayers = true;
        }

        public HexagonMaze()
        {
            Init();
        }

        /// <summary>
        /// Shared by Generate and Solve. Each entry carries its own stack of directions still to
        /// try, which DepthFirstSearch consumes.
        /// </summary>
        protected Stack<CurrentMazeCell> stack = new Stack<CurrentMazeCell>();
        protected Point start = new Point(0, 0);
        protected Point end = new Point(0, 0);

        protected int[] dirs = new int[6] { 0, 1, 2, 3, 4, 5 };
        protected int[] undirs = new int[6] { 5, 4, 3, 2, 1, 0 };
        /// <summary>
        /// Direction i moves by (delta_x[i], delta_y[i]), and on even rows vertical moves also
        /// shift one column left. So 0 is upper-left, 1 lower-left, 2 left, 3 right, 4 upper-right
        /// and 5 lower-right. undirs gives the opposite side, which is always 5 - i.
        /// </summary>
        protected int[] delta_x = new int[6] { 0, 0, -1, 1, 1, 1 };
        protected int[] delta_y = new int[6] { -1, 1, 0, 0, -1, 1 };

        protected bool OutSideMaze(int x, int y)
        {
            return false;
        }

        protected void Generate()
        {
            // Cells that OutSideMaze reports count as visited up front, so the carving loop can
            // stop once visitedCount reaches rows * columns.
            cells = new MazeCell[columns, rows];
            solution = new bool[columns, rows];
            stack.Clear();
            visitedCount = 0;

            // initialise cells
            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    if (OutSideMaze(x, y))
                    {
                        cells[x, y] = new MazeCell(true, true);
                        visitedCount++;
                    }
                    else
                        cells[x, y] = new MazeCell(true, false);
                }
            }

            int sx = rand.Next(columns);
            int sy = rand.Next(rows);
            while (cells[sx, sy].outside)
            {
                sx = rand.Next(columns);
                sy = rand.Next(rows);
            }

            stack.Push(new CurrentMazeCell(sx, sy, true, rand));

            // Each call either advances one cell or backtracks one; the loop ends when every cell
            // is visited or the stack empties.
            while (stack.Count > 0 && visitedCount < rows * columns)
                DepthFirstSearch(false);

            // Openings by List2: 0 cuts the left wall of the middle-row cell in column 0 and the
            // right wall of the matching cell in the last column; 1 uses the top and bottom cells
            // of the middle column; 2 uses the top-left and bottom-right corners; 3 uses the
            // bottom-left and top-right corners. With 8 rows, option 0 starts at (0, 4).
            if (info.List2 == 0)
            {
                start = new Point(0, rows / 2);
                end = new Point(columns - 1, rows / 2);
                cells[start.X, start.Y].wall[2] = false;
                cells[end.X, end.Y].wall[3] = false;
            }
            else if (info.List2 == 1)
            {
                start = new Point(columns / 2, 0);
                end = new Point(columns / 2, rows - 1);
                cells[start.X, start.Y].wall[0] = false;
                cells[end.X, end.Y].wall[5] = false;
            }
            else if (info.List2 == 2)
            {
                start = new Point(0, 0);
                end = new Point(columns - 1, rows - 1);
                cells[start.X, start.Y].wall[0] = false;
                cells[end.X, end.Y].wall[5] = false;
            }
            else if (info.List2 == 3)
            {
                start = new Point(0, rows - 1);
                end = new Point(columns - 1, 0);
                cells[start.X, start.Y].wall[1] = false;
                cells[end.X, end.Y].wall[4] = false;
            }
        }

        protected void Solve()
        {
            stack.Clear();
            stack.Push(new CurrentMazeCell(start.X, start.Y, true, rand));
            visitedCount = 0;

            // initialize the cells
            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    solution[x, y] = false;
                    if (OutSideMaze(x, y))
                    {
                        cells[x, y].OutSideMaze(true);
                        visitedCount++;
                    }
                    else
                        cells[x, y].visited = false;
                }
            }

            // DepthFirstSearch returns true only when end is reached. Otherwise the loop ends when
            // the stack empties or every cell is visited.
            while (stack.Count > 0 && visitedCount < rows * columns)
            {
                if (DepthFirstSearch(true))
                    break;
            }

            solution[start.X, start.Y] = true;
            solution[end.X, end.Y] = true;
        }

        protected bool DepthFirstSearch(bool solve)
        {
            CurrentMazeCell itself = stack.Peek();
            int x = itself.x;
            int y = itself.y;

            Stack<int> sti = itself.neighbors;

            // A cell whose directions are used up is popped here, on the call after its last
            // failed attempt; this is the backtracking step.
            if (sti.Count == 0)
            {
                stack.Pop();
                return false;
            }

            if (!cells[x, y].visited)
            {
                cells[x, y].visited = true;
                visitedCount++;
            }

            while (sti.Count > 0)
            {
                int i = sti.Pop();
                int nx = x + delta_x[i];
                int ny = y + delta_y[i];
                // Odd rows sit half a cell to the right, so on even rows a vertical step lands one
                // column further left.
                if (delta_y[i] != 0 && y % 2 == 0)
                    nx--;
                if (nx >= 0 && ny >= 0 && nx < columns && ny < rows && !cells[nx, ny].visited)
                {
                    if (solve)
                    {
                        // In solve mode a move needs the current cell's wall on that side to be
                        // open; a closed wall falls through to the next direction.
                        if (!cells[x, y].wall[i])
                        {
                            stack.Push(new CurrentMazeCell(nx, ny, true, rand));
                            if (nx == end.X && ny == end.Y)
                            {
                                // Dead ends have already been popped, so the stack holds just the
                                // branch from start to end, and marking every entry marks the
                                // path.
                                CurrentMazeCell[] cmcs = stack.ToArray();
                                for (int c = 0; c < cmcs.Length; c++)
                                    solution[cmcs[c].x, cmcs[c].y] = true;
                                return true;
                            }
                            return false;
                        }
                    }
                    else
                    {
                        // Carving opens the shared edge on both cells. For example, direction 4
                        // clears wall 4 here and wall 1 on the neighbour.
                        cells[x, y].wall[i] = false;
                        cells[nx, ny].wall[undirs[i]] = false;
                        stack.Push(new CurrentMazeCell(nx, ny, true, rand));
                        return false;
                    }
                }
            }

            // When no move is found, the cell stays on the stack with an empty direction stack and
            // is popped on the next call.
            return false;
        }

        private void DrawWalls(Graphics g, Pen pen, float xoffset, float yoffset, float s, float s2, float d, float d2)
        {
            PointF[] ps = new PointF[6];
            // Wall w runs between hexagon points is1[w] and is2[w]: 0 is the upper-left edge, 1
            // lower-left, 2 left, 3 right, 4 upper-right and 5 lower-right, matching the direction
            // numbers.
            int[] is1 = new int[6] { 0, 4, 5, 2, 1, 3 };
            int[] is2 = new int[6] { 1, 5, 0, 3, 2, 4 };

            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    float x0 = xoffset + x * s;
                    float y0 = yoffset + y * (d + d2);
                    if (y % 2 == 1)
                        x0 += s2;

                    GetPoints(ps, x0, y0, s, s2, d, d2);
                    for (int w = 0; w < 6; w++)
                    {
                        if (cells[x, y].wall[w])
                            g.DrawLine(pen, ps[is1[w]], ps[is2[w]]);
                    }
                }
            }
        }

        private void GetPoints(PointF[] points, float x, float y, float s, float s2, float d, float d2)
        {
            // Points run clockwise from the top of the left side: top apex, top-right,
            // bottom-right, bottom apex, bottom-left. s is the width, d the side length, and s2
            // and d2 the offsets to the apexes.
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

        public override Bitmap Apply(Bitmap srcImg) { return Apply(srcImg, LanguageType.Unknown); }

        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            layerInfo.Clear();

            int width = srcImg.Width;
            int height = srcImg.Height;

            rows = info.Int1;
            columns = info.Int2;

            // Hexagon width is the smaller of what fits across with a one-cell border and what
            // fits down, where rows advance by 1.5 side lengths. For an 800 x 600 image and an 8 x
            // 8 maze: 800 / 10 = 80 and (int)(400 * sqrt 3 / 10) = 69, so size is 69.
            float size = Math.Max(2, Math.Min(width / (columns + 2), (int)(height * 2 / 3 * Math.Sqrt(3) / (rows + 2))));
            // Wall thickness is Int3, capped at a third of the width and kept at least 1; here it
            // is 3. Unlike the d parameter of DrawWalls, this d is a pen width.
            float d = Math.Max(1, Math.Min(size / 3, info.Int3));
            // d1 is the side length of a regular hexagon of that width (about 39.84 here), d2 is
            // the apex height (19.92) and s2 is half the width (34.5).
            float d1 = size / (float)Math.Sqrt(3);
            float d2 = d1 / 2;
            float s2 = size / 2;
            // These centre the grid: x0 = (800 - 552) / 2 = 124 and y0 is about (600 - 478.1) / 2,
            // or 60.95.
            float x0 = (width - columns * size) / 2f;
            float y0 = (height - rows * (d1 + d2)) / 2f;

            Generate();

            Bitmap dstImgCopy = info.Bool3 ? (Bitmap)srcImg.Clone() : MyImage.NewImage(srcImg, info.Color1);
            Bitmap imgWalls = null;
            Bitmap imgSolution = null;

            Graphics g2 = Graphics.FromImage(dstImgCopy);
            g2.SmoothingMode = SmoothingMode.AntiAlias;

            SolidBrush backBrush = new SolidBrush(info.Color2);
            SolidBrush solutionBrush = new SolidBrush(info.Color5);

            Pen borderPen = new Pen(backBrush, 1);
            Pen wallPen1 = new Pen(info.Color3, d);
            wallPen1.StartCap = LineCap.Round;
            wallPen1.EndCap = LineCap.Round;
            Pen wallPen2 = new Pen(info.Color4, d + 4);
            wallPen2.StartCap = LineCap.Round;
            wallPen2.EndCap = LineCap.Round;
            PointF[] hexPoints = new PointF[6];

            // draw maze cells to dstImgCopy graphic
            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    float x1 = x0 + x * size;
                    float y1 = y0 + y * (d1 + d2);
                    if (y % 2 == 1)
                        x1 += s2;

                    GetPoints(hexPoints, x1, y1, size, s2, d1, d2);
                    g2.FillPolygon(backBrush, hexPoints);
                    // The 1-pixel outline in the fill colour widens each cell by half a pixel, so
                    // neighbouring cells overlap at their shared edges.
                    g2.DrawPolygon(borderPen, hexPoints);
                }
            }

            if (info.Bool1)
            {
                // For layer export the solution goes onto a separate image, and the graphics for
                // the background image is disposed first.
                if (exportLayers && !isPreview)
                {
                    imgSolution = MyImage.NewImage(dstImgCopy);
                    if (g2 != null)
                        g2.Dispose();
                    g2 = Graphics.FromImage(imgSolution);
                    g2.SmoothingMode = SmoothingMode.AntiAlias;
                }

                Solve();
                borderPen.Color = info.Color5;

                // With the example numbers the dot uses offset 18.75, offsetY of about 4.17 and
                // diameter ss = 23, all measured from the point (x1, y1).
                float offset = (size - s2 + d) / 2;
                float offsetY = (d1 - s2 + d) / 2;
                float ss = Math.Min(size / 3, s2 - d);

                for (int x = 0; x < columns; x++)
                {
                    for (int y = 0; y < rows; y++)
                    {
                        if (solution[x, y])
                        {
                            float x1 = x0 + x * size;
                            float y1 = y0 + y * (d1 + d2);
                            if (y % 2 == 1)
                                x1 += s2;

                            if (info.Bool2 && ss > 1)
                                g2.FillEllipse(solutionBrush, x1 + offset, y1 + offsetY, ss, ss);
                            else
                            {
                                GetPoints(hexPoints, x1, y1, size, s2, d1, d2);
                                g2.FillPolygon(solutionBrush, hexPoints);
                                g2.DrawPolygon(borderPen, hexPoints);
                            }
                        }
                    }
                }
            }

            // The walls also get their own layer image. With Bool1 off this replaces the
            // background's graphics; otherwise it replaces the solution's.
            if (exportLayers && !isPreview)
            {
                imgWalls = MyImage.NewImage(dstImgCopy);
                if (g2 != null)
                    g2.Dispose();
                g2 = Graphics.FromImage(imgWalls);
                g2.SmoothingMode = SmoothingMode.AntiAlias;
            }

            if (info.List1 == 0)
            {
                wallPen2.Width = d + 4;
                // Shadow mode stacks copies shifted down and slightly right. With d = 3, c takes
                // the values 0 and 1, giving offsets (0, 0) and (0.5, 1).
                for (int c = 0; c < d / 2; c++)
                    DrawWalls(g2, wallPen2, x0 + c / 2f, y0 + c, size, s2, d1, d2);
            }
            else if (info.List1 == 1)
            {
                wallPen2.Width = 3 * d;
                DrawWalls(g2, wallPen2, x0, y0, size, s2, d1, d2);
            }
            else if (info.List1 == 2)
            {
                wallPen2.Width = 2 * d;
                DrawWalls(g2, wallPen2, x0, y0, size, s2, d1, d2);
            }
            else if (info.List1 == 3)
            {
                wallPen2.Width = 3 * d / 2;
                DrawWalls(g2, wallPen2, x0, y0, size, s2, d1, d2);
            }

            // The Color3 walls always go last, on top of any underlay; List1 4 draws only these.
            DrawWalls(g2, wallPen1, x0, y0, size, s2, d1, d2);

            backBrush.Dispose();
            backBrush = null;
            solutionBrush.Dispose();
            solutionBrush = null;
            if (g2 != null)
                g2.Dispose();
            g2 = null;

            if (exportLayers && !isPreview)
            {
                // Layer export returns the source unchanged and hands over background, solution
                // and walls as up to three layers.
                if (dstImgCopy != null) layerInfo.Add(new LayerInfo(dstImgCopy, LP.Text((int)language, LanguageItem.ColoredWall), 100));
                if (imgSolution != null) layerInfo.Add(new LayerInfo(imgSolution, LP.Text((int)language, LanguageItem.Solution), 100));
                if (imgWalls != null) layerInfo.Add(new LayerInfo(imgWalls, LP.Text((int)language, LanguageItem.Front), 100));

                return (Bitmap)srcImg.Clone();
            }

            return ApplyBrush(srcImg, dstImgCopy);
        }

    }

}
