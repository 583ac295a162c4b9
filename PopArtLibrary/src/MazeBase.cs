using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Base of the grid mazes. ApplyMaze carves a perfect maze (a spanning tree: every cell is reached
    /// by exactly one path) and draws it. Styles: 0 plain walls, 1 walls with a shadow, 2 block walls,
    /// 3 outlined walls, 4 tiled block walls (hatch pattern `stone`).
    /// </summary>
    public abstract class MazeBase : Filter
    {
        protected const int TILE_COUNT = 8;
        private static readonly HatchStyle[] tiles = { HatchStyle.HorizontalBrick, HatchStyle.DiagonalBrick, HatchStyle.LargeCheckerBoard,
            HatchStyle.Weave, HatchStyle.Shingle, HatchStyle.Divot, HatchStyle.OutlinedDiamond, HatchStyle.Plaid };
        // Start and end of each layout (LanguageItem.LeftRight ... ConnectedSquares4): x, y (0 first,
        // 1 middle, 2 last cell) and the outer side opened there (0 none, 1 left, 2 top, 3 right, 4 bottom).
        private static readonly int[,] layouts = { { 0, 1, 1, 2, 1, 3 }, { 1, 0, 2, 1, 2, 4 }, { 1, 1, 0, 2, 2, 3 }, { 1, 1, 0, 2, 2, 4 },
            { 1, 1, 0, 2, 2, 0 }, { 0, 0, 1, 2, 2, 3 }, { 0, 2, 1, 2, 0, 3 }, { 0, 0, 1, 2, 2, 3 } };

        /// <summary>Tile pattern of style 4 (0..TILE_COUNT-1).</summary>
        protected int stone;

        public override void Init()
        {
            effectType = (EffectType)Enum.Parse(typeof(EffectType), GetType().Name);
            IntParameter columns = new IntParameter(LanguageItem.DESC_MazeColumns, 15, 2, 200, LanguageItem.Columns);
            IntParameter rows = new IntParameter(LanguageItem.DESC_MazeRows, 15, 2, 200, LanguageItem.Rows);
            IntParameter size = new IntParameter(LanguageItem.DESC_MazeSize, 9, 2, 200, LanguageItem.MazeSize);
            IntParameter wallWidth = new IntParameter(LanguageItem.DESC_WallWidth, 3, 1, 50, LanguageItem.WallWidth, "px");
            BoolParameter[] bools = { new BoolParameter(LanguageItem.DrawSmoothBordersToTheShapes, true, LanguageItem.Smoothing),
                new BoolParameter(LanguageItem.DESC_MazeDots, false, LanguageItem.Dots),
                new BoolParameter(LanguageItem.DESC_ShowSolution, false, LanguageItem.ShowSolution) };
            ColorParameter[] colors = { new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
                new ColorParameter(LanguageItem.DESC_MazeColor, Color.White, LanguageItem.MazeColor),
                new ColorParameter(LanguageItem.DESC_WallColor, Color.Black, LanguageItem.WallColor),
                new ColorParameter(LanguageItem.DESC_D3Color, Color.Gray, LanguageItem.D3Color),
                new ColorParameter(LanguageItem.DESC_SolutionColor, Color.Red, LanguageItem.Solution) };
            ListParameter layout = new ListParameter(LanguageItem.DESC_StartEndPoint, 0, LanguageItem.StartEndPoint, "", false,
                LanguageItem.LeftRight, LanguageItem.TopBottom, LanguageItem.CenterBottomRight1, LanguageItem.CenterBottomRight2,
                LanguageItem.CenterBottomRight3, LanguageItem.TopLeftBottomRight, LanguageItem.BottomLeftTopRight,
                LanguageItem.ConnectedSquares1, LanguageItem.ConnectedSquares2, LanguageItem.ConnectedSquares3, LanguageItem.ConnectedSquares4);
            LanguageItem[] styles = { LanguageItem.Standard, LanguageItem.Shadow, LanguageItem.Block, LanguageItem.Outline, LanguageItem.Brick };
            switch (effectType)
            {
                case EffectType.MazeGenerator:
                    info.Initialize(effectType, false, true, true, columns, rows, wallWidth, bools, colors,
                        new ListParameter(LanguageItem.DESC_WallType, 0, LanguageItem.WallType, "", false, styles), layout);
                    break;
                case EffectType.ArcadeStyle:
                    string[] names = Array.ConvertAll(tiles, t => t.ToString());
                    info.Initialize(effectType, false, true, true, columns, rows, bools[0], bools[1],
                        new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.Black, LanguageItem.BackgroundColor),
                        new ColorParameter(LanguageItem.DESC_MazeColor, Color.Black, LanguageItem.MazeColor),
                        new ColorParameter(LanguageItem.DESC_MazeDots, Color.Yellow, LanguageItem.Dots),
                        new ListParameter(LanguageItem.Brick, 0, LanguageItem.Tile, "", names), layout);
                    break;
                case EffectType.TankBattalion:
                    info.Initialize(effectType, false, true, true, columns, rows, bools[0], layout);
                    break;
                default:
                    // MazeFromShape and MazeFromClipArt: a square grid of Int1 cells, style List1 + 1.
                    info.Initialize(effectType, false, true, true, size, wallWidth,
                        effectType == EffectType.MazeFromClipArt ? new IntParameter(LanguageItem.DESC_MazeClipArt, 0, 0, 0, LanguageItem.ClipArt) : null,
                        bools, colors, new ListParameter(LanguageItem.DESC_WallType, 0, LanguageItem.WallType, "", false, styles[1], styles[2], styles[3], styles[4]));
                    break;
            }
            info.ExportAsLayers = true;
        }

        /// <summary>
        /// Draws a maze of columns x rows cells over the size of src. MazeFromShape and MazeFromClipArt
        /// keep it to the cells whose centre is dark in src (the whole grid when none is). smooth: anti-aliased,
        /// round walls; dots: a dot in every cell; solution: the path from start to end. Colours: background,
        /// maze floor, wall, wall edge (shadow, outline, block bevel) and accent (dots, solution, tile pattern).
        /// </summary>
        protected Bitmap ApplyMaze(Bitmap src, LanguageType language, int columns, int rows, int wallWidth, bool smooth, bool dots, bool solution,
            Color background, Color floor, Color wall, Color edge, Color accent, int style, int layout)
        {
            int w = src.Width, h = src.Height;
            int cols = Utility.Clamp(columns, 1, Math.Max(1, w / 3)), rws = Utility.Clamp(rows, 1, Math.Max(1, h / 3)), n = cols * rws;
            layout = Utility.Clamp(layout, 0, 10);
            bool[] cells = ShapeCells(src, cols, rws);
            bool[] east, south;
            Carve(cols, rws, cells, layout < 7 ? 1 : layout - 5, out east, out south);

            int[,] L = layouts;
            int k = Math.Min(layout, 7);
            int start = Nearest(cells, cols, rws, Pos(L[k, 0], cols), Pos(L[k, 1], rws));
            int end = Nearest(cells, cols, rws, Pos(L[k, 3], cols), Pos(L[k, 4], rws));
            int startSide = start == Pos(L[k, 0], cols) + Pos(L[k, 1], rws) * cols ? L[k, 2] : 0;
            int endSide = end == Pos(L[k, 3], cols) + Pos(L[k, 4], rws) * cols ? L[k, 5] : 0;

            bool blocks = style == 2 || style == 4;
            // Cell (x, y) spans grid units (x, y) .. (x + 1, y + 1); block mazes use 2n + 1 units a side.
            float fx = blocks ? w / (2f * cols + 1) : w / (float)cols, fy = blocks ? h / (2f * rws + 1) : h / (float)rws;
            Func<int, PointF> centre = i => blocks ? new PointF((2 * (i % cols) + 1.5f) * fx, (2 * (i / cols) + 1.5f) * fy)
                : new PointF((i % cols + 0.5f) * fx, (i / cols + 0.5f) * fy);

            Bitmap dst = MyImage.NewImage(src, background);
            using (Graphics g = Graphics.FromImage(dst))
            using (SolidBrush floorBrush = new SolidBrush(floor), wallBrush = new SolidBrush(wall), edgeBrush = new SolidBrush(edge), accentBrush = new SolidBrush(accent))
            {
                g.SmoothingMode = smooth ? SmoothingMode.AntiAlias : SmoothingMode.None;
                if (blocks)
                {
                    using (HatchBrush tile = new HatchBrush(tiles[Utility.Clamp(stone, 0, TILE_COUNT - 1)], accent, wall))
                        for (int by = 0; by < 2 * rws + 1; by++)
                            for (int bx = 0; bx < 2 * cols + 1; bx++)
                            {
                                RectangleF r = RectangleF.FromLTRB(bx * fx, by * fy, (bx + 1) * fx, (by + 1) * fy);
                                if (IsFloor(bx, by, cols, rws, cells, east, south) || IsOpening(bx, by, cols, start, startSide) || IsOpening(bx, by, cols, end, endSide))
                                    g.FillRectangle(floorBrush, r);
                                else if (Touches(bx, by, cols, rws, cells))
                                {
                                    if (style == 4)
                                        g.FillRectangle(tile, r);
                                    else
                                    {
                                        float b = Math.Max(1, Math.Min(fx, fy) / 6);
                                        g.FillRectangle(edgeBrush, r);
                                        g.FillRectangle(wallBrush, r.X, r.Y, r.Width - b, r.Height - b);
                                    }
                                }
                            }
                }
                else
                {
                    for (int i = 0; i < n; i++)
                        if (cells[i]) g.FillRectangle(floorBrush, i % cols * fx, i / cols * fy, fx, fy);
                    List<PointF[]> walls = Walls(cols, rws, cells, east, south, start, startSide, end, endSide, fx, fy);
                    float ww = Math.Max(1, wallWidth), s = Math.Max(1, ww / 2);
                    if (style == 1) DrawWalls(g, walls, edge, ww, smooth, s);
                    if (style == 3) DrawWalls(g, walls, edge, ww + 2 * Math.Max(1, ww / 3), smooth, 0);
                    DrawWalls(g, walls, wall, ww, smooth, 0);
                }
                float d = Math.Max(2, Math.Min(fx, fy) / 5);
                if (dots)
                    for (int i = 0; i < n; i++)
                        if (cells[i]) g.FillEllipse(accentBrush, centre(i).X - d / 2, centre(i).Y - d / 2, d, d);
                if (solution && start != end)
                    using (Pen pen = new Pen(accent, d) { LineJoin = LineJoin.Round, StartCap = LineCap.Round, EndCap = LineCap.Round })
                        g.DrawLines(pen, Path(cols, rws, east, south, start, end).ConvertAll(i => centre(i)).ToArray());
            }
            if (exportLayers && !isPreview)
            {
                layerInfo.Clear();
                layerInfo.Add(new LayerInfo((Bitmap)dst.Clone(), LP.Text((int)language, LanguageItem.Maze)));
            }
            return dst;
        }

        private static int Pos(int code, int count) { return code == 0 ? 0 : code == 1 ? count / 2 : count - 1; }

        /// <summary>
        /// The maze cells: for the image mazes the cells whose centre pixel is dark and opaque; all cells
        /// otherwise or when no centre is dark.
        /// </summary>
        private bool[] ShapeCells(Bitmap src, int cols, int rows)
        {
            bool[] cells = new bool[cols * rows];
            bool any = false;
            if (effectType == EffectType.MazeFromShape || effectType == EffectType.MazeFromClipArt)
                for (int i = 0; i < cells.Length; i++)
                {
                    Color c = src.GetPixel((int)((i % cols + 0.5) * src.Width / cols), (int)((i / cols + 0.5) * src.Height / rows));
                    any |= cells[i] = c.A >= 128 && c.R * 299 + c.G * 587 + c.B * 114 < 128000;
                }
            if (!any)
                for (int i = 0; i < cells.Length; i++) cells[i] = true;
            return cells;
        }

        /// <summary>
        /// Kruskal's algorithm on random edge weights gives a spanning tree of the whole grid (east[i]: a
        /// passage from cell i to i + 1, south[i]: to i + cols). Edges between squares of the squares x squares
        /// partition, and edges touching a cell outside the maze, weigh more, so every square and every part of
        /// the shape is first carved on its own. Then cells outside the maze that lead nowhere are pruned; the
        /// outside cells left bridge the parts of the shape and become maze cells.
        /// </summary>
        private void Carve(int cols, int rows, bool[] cells, int squares, out bool[] east, out bool[] south)
        {
            int n = cols * rows;
            east = new bool[n];
            south = new bool[n];
            List<KeyValuePair<double, int>> edges = new List<KeyValuePair<double, int>>();
            for (int i = 0; i < n; i++)
                for (int dir = 0; dir < 2; dir++)
                {
                    int x = i % cols, y = i / cols, j = dir == 0 ? i + 1 : i + cols;
                    if (dir == 0 ? x == cols - 1 : y == rows - 1) continue;
                    int jx = j % cols, jy = j / cols;
                    double weight = rand.NextDouble();
                    if (x * squares / cols != jx * squares / cols || y * squares / rows != jy * squares / rows) weight += 1;
                    if (!cells[i] || !cells[j]) weight += 2;
                    edges.Add(new KeyValuePair<double, int>(weight, 2 * i + dir));
                }
            edges.Sort((a, b) => a.Key.CompareTo(b.Key));
            int[] parent = new int[n];
            for (int i = 0; i < n; i++) parent[i] = i;
            Func<int, int> root = null;
            root = i => parent[i] == i ? i : (parent[i] = root(parent[i]));
            foreach (KeyValuePair<double, int> e in edges)
            {
                int i = e.Value / 2, j = e.Value % 2 == 0 ? i + 1 : i + cols;
                int ri = root(i), rj = root(j);
                if (ri == rj) continue;
                parent[ri] = rj;
                if (e.Value % 2 == 0) east[i] = true; else south[i] = true;
            }
            // Prune dead ends outside the maze; what is left of the outside bridges the parts of the shape.
            bool[] outside = new bool[n];
            for (int i = 0; i < n; i++) outside[i] = !cells[i];
            for (bool pruned = true; pruned; )
            {
                pruned = false;
                for (int i = 0; i < n; i++)
                {
                    if (!outside[i]) continue;
                    List<int> links = Links(i, cols, rows, east, south);
                    if (links.Count > 1) continue;
                    foreach (int j in links)
                        if (j == i + 1) east[i] = false; else if (j == i - 1) east[j] = false; else if (j > i) south[i] = false; else south[j] = false;
                    outside[i] = false;
                    pruned = true;
                }
            }
            for (int i = 0; i < n; i++) cells[i] = cells[i] || Links(i, cols, rows, east, south).Count > 0;
        }

        private static List<int> Links(int i, int cols, int rows, bool[] east, bool[] south)
        {
            List<int> links = new List<int>();
            if (east[i]) links.Add(i + 1);
            if (south[i]) links.Add(i + cols);
            if (i % cols > 0 && east[i - 1]) links.Add(i - 1);
            if (i >= cols && south[i - cols]) links.Add(i - cols);
            return links;
        }

        private static int Nearest(bool[] cells, int cols, int rows, int x, int y)
        {
            int best = 0;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < cells.Length; i++)
            {
                double dx = i % cols - x, dy = i / cols - y;
                if (cells[i] && dx * dx + dy * dy < bestDistance)
                {
                    best = i;
                    bestDistance = dx * dx + dy * dy;
                }
            }
            return best;
        }

        /// <summary>The cells from start to end along the tree (breadth-first search).</summary>
        private static List<int> Path(int cols, int rows, bool[] east, bool[] south, int start, int end)
        {
            int[] from = new int[cols * rows];
            for (int i = 0; i < from.Length; i++) from[i] = -1;
            Queue<int> queue = new Queue<int>();
            queue.Enqueue(start);
            from[start] = start;
            while (queue.Count > 0)
            {
                int i = queue.Dequeue();
                foreach (int j in Links(i, cols, rows, east, south))
                    if (from[j] < 0)
                    {
                        from[j] = i;
                        queue.Enqueue(j);
                    }
            }
            List<int> path = new List<int> { end };
            while (path[0] != start) path.Insert(0, from[path[0]]);
            return path;
        }

        /// <summary>
        /// Wall segments (in pixels) round the maze cells: between two cells without a passage and towards
        /// the outside, except the openings of start and end (side 1 left, 2 top, 3 right, 4 bottom).
        /// </summary>
        private static List<PointF[]> Walls(int cols, int rows, bool[] cells, bool[] east, bool[] south,
            int start, int startSide, int end, int endSide, float fx, float fy)
        {
            List<PointF[]> walls = new List<PointF[]>();
            for (int i = 0; i < cells.Length; i++)
            {
                if (!cells[i]) continue;
                int x = i % cols, y = i / cols;
                for (int side = 1; side <= 4; side++)
                {
                    if ((i == start && side == startSide) || (i == end && side == endSide)) continue;
                    bool draw;
                    if (side == 1) draw = x == 0 || !cells[i - 1] || !east[i - 1];
                    else if (side == 2) draw = y == 0 || !cells[i - cols] || !south[i - cols];
                    else if (side == 3) draw = x == cols - 1 || !cells[i + 1];
                    else draw = y == rows - 1 || !cells[i + cols];
                    if (!draw) continue;
                    float x0 = side == 3 ? x + 1 : x, y0 = side == 4 ? y + 1 : y;
                    walls.Add(new[] { new PointF(x0 * fx, y0 * fy), new PointF((side % 2 == 0 ? x + 1 : x0) * fx, (side % 2 == 1 ? y + 1 : y0) * fy) });
                }
            }
            return walls;
        }

        private static void DrawWalls(Graphics g, List<PointF[]> walls, Color color, float width, bool smooth, float offset)
        {
            using (Pen pen = new Pen(color, width))
            {
                pen.StartCap = pen.EndCap = smooth ? LineCap.Round : LineCap.Square;
                foreach (PointF[] p in walls)
                    g.DrawLine(pen, p[0].X + offset, p[0].Y + offset, p[1].X + offset, p[1].Y + offset);
            }
        }

        /// <summary>Floor blocks of a block maze: the cells and the passages between them.</summary>
        private static bool IsFloor(int bx, int by, int cols, int rows, bool[] cells, bool[] east, bool[] south)
        {
            if (bx == 0 || by == 0 || bx == 2 * cols || by == 2 * rows || (bx % 2 == 0 && by % 2 == 0)) return false;
            int i = (bx - 1) / 2 + (by - 1) / 2 * cols;
            if (bx % 2 == 1 && by % 2 == 1) return cells[i];
            return bx % 2 == 0 ? east[i] && cells[i] && cells[i + 1] : south[i] && cells[i] && cells[i + cols];
        }

        /// <summary>Whether a block borders a maze cell (so it is a wall, unless it is floor).</summary>
        private static bool Touches(int bx, int by, int cols, int rows, bool[] cells)
        {
            for (int y = Math.Max(0, (by - 1) >> 1); y <= Math.Min(rows - 1, by >> 1); y++)
                for (int x = Math.Max(0, (bx - 1) >> 1); x <= Math.Min(cols - 1, bx >> 1); x++)
                    if (cells[x + y * cols]) return true;
            return false;
        }

        /// <summary>The outer block of cell i on the given side.</summary>
        private static bool IsOpening(int bx, int by, int cols, int i, int side)
        {
            int cx = 2 * (i % cols) + 1, cy = 2 * (i / cols) + 1;
            return side != 0 && bx == cx + (side == 1 ? -1 : side == 3 ? 1 : 0) && by == cy + (side == 2 ? -1 : side == 4 ? 1 : 0);
        }
    }
}
