/*
 * xUnit tests for geometric and generative filters: Canny edges, CanvasSize anchoring,
 * RotateByAngle, WetFloorReflection, Clouds and the Tessellation cell lookup. Each test builds a
 * small bitmap with Filled or Pattern, sets the filter's info fields, applies the filter and
 * checks individual pixels, sizes or returned indices.
 */
using System;
using System.Drawing;
using PopArtLibrary;
using RenleZa;
using Xunit;

public class CanvasEffectTests
{
    /// <summary>
    /// Returns a w×h bitmap cleared to a single colour; the caller owns it.
    /// </summary>
    internal static Bitmap Filled(int w, int h, Color color)
    {
        Bitmap bm = new Bitmap(w, h);
        using (Graphics g = Graphics.FromImage(bm)) g.Clear(color);
        return bm;
    }

    // A picture with a different colour in every pixel.
    private static Bitmap Pattern(int w, int h)
    {
        // Red follows x and green follows y, so a pixel moved to the wrong place shows up; for
        // example, (1, 2) is (20, 60, 21).
        Bitmap bm = new Bitmap(w, h);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++) bm.SetPixel(x, y, Color.FromArgb(255, x * 20 % 256, y * 30 % 256, (x + y) * 7 % 256));
        return bm;
    }

    [Fact]
    public void CannyMarksTheRectangleEdgeAndNotTheFlatArea()
    {
        // Black 60×60 image with a white square covering x and y from 20 to 39.
        Bitmap src = Filled(60, 60, Color.Black);
        using (Graphics g = Graphics.FromImage(src)) g.FillRectangle(Brushes.White, 20, 20, 20, 20);
        Bitmap dst = new Canny().Apply(src);
        // Marked edge pixels are those with a full red channel.
        Func<int, int, bool> edge = (x, y) => dst.GetPixel(x, y).R == 255;
        // Along the left side of the rectangle, within a pixel of x = 20.
        for (int y = 24; y < 36; y++) Assert.True(edge(19, y) || edge(20, y) || edge(21, y));
        // Pixels more than five away from the square, and the 9×9 core inside it (26 to 34), must
        // stay unmarked.
        for (int y = 0; y < 60; y++)
            for (int x = 0; x < 60; x++)
                if (x < 15 || x > 45 || y < 15 || y > 45 || (x > 25 && x < 35 && y > 25 && y < 35)) Assert.False(edge(x, y));
    }

    [Fact]
    public void CanvasSizePutsTheImageAtItsAnchor()
    {
        CanvasSize filter = new CanvasSize();
        filter.info.List1 = 1;    // pixels
        filter.info.List2 = 8;    // bottom right
        filter.info.Int1 = 30;
        filter.info.Int2 = 20;
        filter.info.Color1 = Color.Blue;
        // The 10×8 red image at the bottom right of a 30×20 canvas covers x 20–29 and y 12–19. The
        // checks test two of its corners, then a pixel just to its left and one just above it,
        // which must be background blue.
        Bitmap dst = filter.Apply(Filled(10, 8, Color.Red));
        Assert.Equal(new Size(30, 20), dst.Size);
        Assert.Equal(Color.Red.ToArgb(), dst.GetPixel(20, 12).ToArgb());
        Assert.Equal(Color.Red.ToArgb(), dst.GetPixel(29, 19).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), dst.GetPixel(19, 19).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), dst.GetPixel(29, 11).ToArgb());
    }

    [Fact]
    public void RotateByAngle90MatchesRotateFlip()
    {
        Bitmap src = Pattern(7, 5);
        RotateByAngle filter = new RotateByAngle();
        filter.info.Int1 = 90;
        // Rotating the 7×5 pattern gives 5×7; the two results must agree pixel for pixel.
        Bitmap a = filter.Apply(src), b = new RotateFlip(RotateFlipType.Rotate90FlipNone).Apply(src);
        Assert.Equal(b.Size, a.Size);
        for (int y = 0; y < b.Height; y++)
            for (int x = 0; x < b.Width; x++) Assert.Equal(b.GetPixel(x, y).ToArgb(), a.GetPixel(x, y).ToArgb());
    }

    [Fact]
    public void WetFloorReflectionMirrorsTheImageBelowIt()
    {
        Bitmap src = Pattern(6, 10);
        WetFloorReflection filter = new WetFloorReflection();
        filter.info.Int1 = 50;
        filter.info.Int2 = 100;
        Bitmap dst = filter.Apply(src);
        // The expected 15 rows are the 10 source rows plus 5 rows of reflection, half the height,
        // which matches Int1 = 50.
        Assert.Equal(new Size(6, 15), dst.Size);
        for (int x = 0; x < 6; x++)
        {
            // Rows above the reflection are copied unchanged.
            Assert.Equal(src.GetPixel(x, 3).ToArgb(), dst.GetPixel(x, 3).ToArgb());
            // The first row of the reflection is the last row of the image at full opacity.
            Assert.Equal(src.GetPixel(x, 9).ToArgb(), dst.GetPixel(x, 10).ToArgb());
        }
        // Further down the mirrored row 7 fades towards the white background.
        Color c = dst.GetPixel(1, 12), s = src.GetPixel(1, 7);
        // Lighter or equal in every channel but not identical, which shows the fade rather than a
        // plain copy.
        Assert.True(c.R >= s.R && c.G >= s.G && c.B >= s.B && c != s);
    }

    [Fact]
    public void CloudsCoverTheImageInTheirColours()
    {
        Clouds filter = new Clouds(EffectType.Clouds);
        filter.info.Int1 = 20;
        Bitmap dst = filter.Apply(Filled(40, 30, Color.Red));
        // Every channel of every output pixel must lie between that channel's minimum and maximum
        // across the three cloud colours, so no red from the source can show outside that range.
        Color[] cs = { filter.Color1, filter.Color2, filter.Color3 };
        // k selects the channel: 0 for R, 1 for G, 2 for B.
        Func<Color, int, int> channel = (c, k) => k == 0 ? c.R : k == 1 ? c.G : c.B;
        for (int y = 0; y < 30; y++)
            for (int x = 0; x < 40; x++)
                for (int k = 0; k < 3; k++)
                {
                    int v = channel(dst.GetPixel(x, y), k);
                    Assert.InRange(v, Math.Min(channel(cs[0], k), Math.Min(channel(cs[1], k), channel(cs[2], k))),
                        Math.Max(channel(cs[0], k), Math.Max(channel(cs[1], k), channel(cs[2], k))));
                }
    }

    [Fact]
    public void TessellationFindsTheCellUnderAPoint()
    {
        PointF origin = new PointF(2, 100);
        const int cell = 10, size = 3;
        // th is the triangle height for a side of 10, about 17.32. Tracing the formulas gives p =
        // (62, (int)88.45) = (62, 88) and q = (52, (int)87.01) = (52, 87) for origin (2, 100) and
        // size 3.
        float th = cell * (float)Math.Sqrt(3);
        // Triangle (5, 2) points down ((5 + 2) is odd): its centroid lies a third of the way down.
        Point p = new Point(2 + 5 * cell + cell, (int)(100 - size * th + 2 * th + th / 3));
        Assert.Equal(new Point(5, 2), Tessellation.GetTriangleColorIndex(origin, p, cell, size));
        // Hexagon (4, 1): odd row, so its centre is half a cell to the right.
        Point q = new Point(2 + cell / 2 + 4 * cell + cell / 2, (int)(100 + (1 - size + 0.5f) * th / 2));
        Assert.Equal(new Point(4, 1), Tessellation.GetHexagonColorIndex(origin, q, cell, size));
    }
}
