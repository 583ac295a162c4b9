using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Tessellation: the image is tiled with a pattern of coloured cells (info.colors, painted in
    /// TessellationControl): hexagons (Tessellation), squares (Tessellation2) or triangles
    /// (Tessellation3). Triangle and hexagon patterns have 4 size x 2 size cells, square patterns
    /// size x size.
    /// </summary>
    public class Tessellation : Filter
    {
        private const int MAX_SIZE = 40;
        private static readonly float SQRT3 = (float)Math.Sqrt(3);

        public override void Init()
        {
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_TESCount, 4, 1, 50, LanguageItem.Count),
                new IntParameter(LanguageItem.DESC_TESTileSize, 2, 1, MAX_SIZE, LanguageItem.TileSize),
                new IntParameter(LanguageItem.DESC_TESRotate, 0, 0, 359, LanguageItem.Rotate, "°"),
                new BoolParameter(LanguageItem.DESC_TESLines, false, LanguageItem.Lines),
                new ColorParameter(LanguageItem.DESC_LineColor, Color.Black, LanguageItem.LineColor));
            // Default pattern: three colours in diagonal bands.
            Color[] palette = { Color.FromArgb(0, 90, 160), Color.FromArgb(250, 200, 40), Color.White };
            info.colors = new Color[4 * MAX_SIZE, 4 * MAX_SIZE];
            for (int i = 0; i < 4 * MAX_SIZE; i++)
                for (int j = 0; j < 4 * MAX_SIZE; j++) info.colors[i, j] = palette[(i + 2 * j) % 3];
        }

        public override IFilter Clone()
        {
            return base.Clone(new Tessellation(effectType));
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 2 + index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Tessellation(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, size = info.Int2;
            bool squares = effectType == EffectType.Tessellation2, triangles = effectType == EffectType.Tessellation3;
            // Count patterns across the width.
            int cell = Math.Max(1, w / (info.Int1 * (squares ? 1 : 4) * size));
            float periodX = (squares ? 1 : 4) * size * cell;
            float periodY = squares ? size * cell : triangles ? 2 * size * cell * SQRT3 : size * cell * SQRT3;
            Bitmap dst = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(dst))
            using (SolidBrush brush = new SolidBrush(Color.White))
            using (Pen pen = info.Bool1 ? new Pen(info.Color1) : null)
            {
                g.TranslateTransform(w / 2f, h / 2f);
                g.RotateTransform(info.Int3);
                // Tiles cover the circle round the image, so every angle leaves no gap.
                float d = (float)Math.Sqrt((double)w * w + (double)h * h) / 2;
                for (float oy = -d - periodY; oy < d; oy += periodY)
                    for (float ox = -d - periodX; ox < d; ox += periodX)
                    {
                        if (squares) DrawSquares(g, brush, pen, info.colors, new PointF(ox, oy), cell, size);
                        else if (triangles) DrawTriangle(g, brush, pen, info.colors, new PointF(ox, oy + periodY / 2), cell, size);
                        else DrawHexagon(g, brush, pen, info.colors, new PointF(ox, oy + periodY / 2), cell, size);
                    }
            }
            return ApplyBrush(srcImg, dst);
        }

        private static void DrawSquares(Graphics g, SolidBrush brush, Pen pen, Color[,] colors, PointF origin, int cell, int size)
        {
            for (int j = 0; j < size; j++)
                for (int i = 0; i < size; i++)
                {
                    brush.Color = colors[i, j];
                    g.FillRectangle(brush, origin.X + i * cell, origin.Y + j * cell, cell, cell);
                    if (pen != null) g.DrawRectangle(pen, origin.X + i * cell, origin.Y + j * cell, cell, cell);
                }
        }

        /// <summary>
        /// Draws 2 size rows of 4 size triangles (base 2 cell, alternately pointing up and down)
        /// from origin, the middle of the left edge; brush must be a SolidBrush, pen may be null.
        /// </summary>
        public static void DrawTriangle(Graphics g, Brush brush, Pen pen, Color[,] colors, PointF origin, int cell, int size)
        {
            float th = cell * SQRT3, top = origin.Y - size * th;
            for (int j = 0; j < 2 * size; j++)
                for (int i = 0; i < 4 * size; i++)
                {
                    float x = origin.X + i * cell, y = top + j * th;
                    PointF[] tri = (i + j) % 2 == 0
                        ? new PointF[] { new PointF(x, y + th), new PointF(x + 2 * cell, y + th), new PointF(x + cell, y) }
                        : new PointF[] { new PointF(x, y), new PointF(x + 2 * cell, y), new PointF(x + cell, y + th) };
                    ((SolidBrush)brush).Color = colors[i, j];
                    g.FillPolygon(brush, tri);
                    if (pen != null) g.DrawPolygon(pen, tri);
                }
        }

        /// <summary>
        /// Draws 2 size rows of 4 size hexagons (pointing up, cell wide, odd rows half a cell to the
        /// right) from origin, the middle of the left edge; brush must be a SolidBrush, pen may be null.
        /// </summary>
        public static void DrawHexagon(Graphics g, Brush brush, Pen pen, Color[,] colors, PointF origin, int cell, int size)
        {
            float r = cell / SQRT3;
            for (int j = 0; j < 2 * size; j++)
                for (int i = 0; i < 4 * size; i++)
                {
                    PointF c = HexagonCentre(origin, cell, size, i, j);
                    PointF[] hex = new PointF[6];
                    for (int k = 0; k < 6; k++)
                    {
                        double a = (60 * k - 30) * Math.PI / 180;
                        hex[k] = new PointF(c.X + (float)(r * Math.Cos(a)), c.Y + (float)(r * Math.Sin(a)));
                    }
                    ((SolidBrush)brush).Color = colors[i, j];
                    g.FillPolygon(brush, hex);
                    if (pen != null) g.DrawPolygon(pen, hex);
                }
        }

        /// <summary>
        /// The [column, row] of the DrawTriangle cell under mouse; may lie outside the grid.
        /// </summary>
        public static Point GetTriangleColorIndex(PointF origin, Point mouse, int cell, int size)
        {
            float th = cell * SQRT3;
            double fy = (mouse.Y - (origin.Y - size * th)) / th, fx = (mouse.X - origin.X) / (double)cell;
            int j = (int)Math.Floor(fy), k = (int)Math.Floor(fx);
            fy -= j;
            fx -= k;
            // In the strip of columns k the triangles k and k - 1 meet along a diagonal.
            bool up = ((k + j) % 2 + 2) % 2 == 0;
            bool inK = up ? fx + fy >= 1 : fy <= fx;
            return new Point(inK ? k : k - 1, j);
        }

        /// <summary>
        /// The [column, row] of the DrawHexagon cell under mouse (the nearest centre); may lie
        /// outside the grid.
        /// </summary>
        public static Point GetHexagonColorIndex(PointF origin, Point mouse, int cell, int size)
        {
            float v = cell * SQRT3 / 2;
            int j0 = (int)Math.Round((mouse.Y - origin.Y) / v + size - 0.5);
            Point best = Point.Empty;
            double bestDistance = double.MaxValue;
            for (int j = j0 - 1; j <= j0 + 1; j++)
            {
                int i = (int)Math.Round((mouse.X - origin.X - cell / 2f - (Odd(j) ? cell / 2f : 0)) / cell);
                PointF c = HexagonCentre(origin, cell, size, i, j);
                double d = (c.X - mouse.X) * (c.X - mouse.X) + (c.Y - mouse.Y) * (c.Y - mouse.Y);
                if (d < bestDistance) { bestDistance = d; best = new Point(i, j); }
            }
            return best;
        }

        private static PointF HexagonCentre(PointF origin, int cell, int size, int i, int j)
        {
            return new PointF(origin.X + cell / 2f + i * cell + (Odd(j) ? cell / 2f : 0), origin.Y + (j - size + 0.5f) * cell * SQRT3 / 2);
        }

        private static bool Odd(int j)
        {
            return (j % 2 + 2) % 2 == 1;
        }
    }
}
