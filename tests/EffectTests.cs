/*
 * xUnit pixel tests for image filters: blurs, sharpening, inversion, posterizing, colour reduction
 * and replacement, dithering, gradients, paint bucket fills and despeckling. Image builds a test
 * bitmap from a per-pixel delegate and Colors collects the distinct colours of a result. Tests
 * that compare against named colours such as Color.Black use ToArgb, because Color equality also
 * compares whether a colour is named, and GetPixel returns unnamed colours.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using PopArtLibrary;
using RenleZa;
using Xunit;

public class EffectTests
{
    private delegate Color PixelAt(int x, int y);

    private static Bitmap Image(int w, int h, PixelAt pixel)
    {
        Bitmap bm = new Bitmap(w, h);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                bm.SetPixel(x, y, pixel(x, y));
        return bm;
    }

    /// <summary>
    /// The set is built from GetPixel results, so it only matches other unnamed colours, for
    /// example those made with Color.FromArgb.
    /// </summary>
    private static HashSet<Color> Colors(Bitmap bm)
    {
        HashSet<Color> colors = new HashSet<Color>();
        for (int y = 0; y < bm.Height; y++)
            for (int x = 0; x < bm.Width; x++)
                colors.Add(bm.GetPixel(x, y));
        return colors;
    }

    [Fact]
    public void GaussianBlurSoftensAnEdgeAndKeepsFlatAreas()
    {
        // Black on the left half and white on the right; pixels far from the edge stay pure, while
        // columns 19 and 20 next to it must land between the two tones.
        Bitmap dst = new GaussianBlur(5).Apply(Image(40, 8, (x, y) => x < 20 ? Color.Black : Color.White));
        Assert.Equal(Color.FromArgb(0, 0, 0), dst.GetPixel(2, 4));
        Assert.Equal(Color.FromArgb(255, 255, 255), dst.GetPixel(37, 4));
        Assert.InRange(dst.GetPixel(19, 4).R, 30, 225);
        Assert.InRange(dst.GetPixel(20, 4).R, 30, 225);
    }

    [Fact]
    public void SharpenKernelLeavesAFlatImageUnchanged()
    {
        Color flat = Color.FromArgb(90, 140, 200);
        Assert.Equal(new HashSet<Color> { flat }, Colors(new Sharpen().Apply(Image(9, 7, (x, y) => flat))));
    }

    [Fact]
    public void MotionBlurSmearsOnlyAlongItsAngle()
    {
        // A single black dot at (10, 10): pixels four to the left and right get darker, while
        // pixels three above and below stay white, so angle 0 smears horizontally.
        Bitmap dst = new MotionBlur(10, 0).Apply(Image(21, 21, (x, y) => x == 10 && y == 10 ? Color.Black : Color.White));
        Assert.NotEqual(255, dst.GetPixel(14, 10).R);
        Assert.NotEqual(255, dst.GetPixel(6, 10).R);
        Assert.Equal(255, dst.GetPixel(10, 7).R);
        Assert.Equal(255, dst.GetPixel(10, 13).R);
    }

    [Fact]
    public void InvertTwiceGivesTheSourceBack()
    {
        Bitmap src = Image(16, 4, (x, y) => Color.FromArgb(100 + 9 * x, 16 * x, 60 * y, 255 - 16 * x));
        Bitmap once = new Invert().Apply(src);
        // Pixel (0, 0) is ARGB (100, 0, 0, 255); inverting keeps the alpha and replaces each
        // channel v with 255 − v.
        Assert.Equal(Color.FromArgb(100, 255, 255, 0), once.GetPixel(0, 0));
        Bitmap twice = new Invert().Apply(once);
        for (int x = 0; x < 16; x++)
            Assert.Equal(src.GetPixel(x, 3), twice.GetPixel(x, 3));
    }

    [Fact]
    public void PosterizeTwoLeavesTwoLevelsPerChannel()
    {
        // Red and green run over the full range 0 to 255 and blue over 0 to 127; with 2 levels,
        // every channel of the result must be 0 or 255.
        Bitmap dst = new Posterize(2).Apply(Image(256, 2, (x, y) => Color.FromArgb(x, 255 - x, x / 2)));
        HashSet<int> levels = new HashSet<int>();
        foreach (Color c in Colors(dst))
        {
            levels.Add(c.R);
            levels.Add(c.G);
            levels.Add(c.B);
        }
        Assert.Equal(new HashSet<int> { 0, 255 }, levels);
    }

    [Fact]
    public void ReduceColorsLeavesAtMostNColoursAllInThePalette()
    {
        ReduceColors reduce = new ReduceColors();
        reduce.info.Int1 = 5;
        HashSet<Color> colors = Colors(reduce.Apply(Image(32, 32, (x, y) => Color.FromArgb(8 * x, 8 * y, (x * y) % 256))));
        Assert.InRange(colors.Count, 2, 5);
        // Every output colour must come from the filter's own palette.
        Assert.Subset(new HashSet<Color>(reduce.palette), colors);
    }

    [Fact]
    public void ReplaceColorChangesOnlyPixelsWithinTheTolerance()
    {
        Bitmap src = Image(3, 1, (x, y) => new[] { Color.FromArgb(200, 10, 10), Color.FromArgb(220, 0, 30), Color.FromArgb(221, 0, 30) }[x]);
        // Target (200, 10, 10) with tolerance 20. The second pixel is at most 20 off in every
        // channel and is replaced; the third is 21 off in red and keeps its colour.
        Bitmap dst = new ReplaceColor(Color.FromArgb(200, 10, 10), Color.Blue, 20, false).Apply(src);
        Assert.Equal(Color.FromArgb(0, 0, 255), dst.GetPixel(0, 0));
        Assert.Equal(Color.FromArgb(0, 0, 255), dst.GetPixel(1, 0));
        Assert.Equal(src.GetPixel(2, 0), dst.GetPixel(2, 0));
    }

    [Fact]
    public void DitheringInWhiteOnBlackKeepsBothTones()
    {
        Dithering dithering = new Dithering(EffectType.Dithering);
        dithering.info.Color1 = Color.White;
        dithering.info.Color2 = Color.Black;
        // The grey ramp runs from 0 to 248. The black end comes out white and the light end black,
        // so Color1 takes the dark tones.
        Bitmap dst = dithering.Apply(Image(32, 8, (x, y) => Color.FromArgb(8 * x, 8 * x, 8 * x)));
        Assert.Equal(Color.FromArgb(255, 255, 255), dst.GetPixel(0, 0));
        Assert.Equal(Color.FromArgb(0, 0, 0), dst.GetPixel(31, 0));
    }

    [Fact]
    public void McGradientPathGradientsStartWithTheFirstColourInTheCentre()
    {
        foreach (GradientType type in new[] { GradientType.Radial, GradientType.Square })
        {
            MCGradient gradient = (MCGradient)new FilterCollection().GetFilter(EffectType.Afterglow);
            gradient.GradientType = type;
            gradient.Count = 3;
            gradient.SetColor(0, Color.Red);
            gradient.SetColor(1, Color.Lime);
            gradient.SetColor(2, Color.Blue);
            Bitmap dst = gradient.Apply(new Bitmap(101, 101));
            // In both radial and square modes the centre of a 101×101 result, pixel (50, 50), must
            // be the first colour, pure red.
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), dst.GetPixel(50, 50));
        }
    }

    // Fills on a 24-bit picture keep the pixels outside the area and blend with the real ones (PaintBucket.cs).
    [Fact]
    public void PaintBucketOnA24BitPictureKeepsAndBlendsRealPixels()
    {
        Bitmap src = new Bitmap(40, 30, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(src)) { g.Clear(Color.Red); g.FillRectangle(Brushes.Blue, 20, 0, 20, 30); }
        PaintBucket half = new PaintBucket(new Point(5, 5), Color.Lime, FloodModeType.Global, 10, false, true);
        half.Opacity = 50;
        // Global fill from (5, 5) with tolerance 10 covers only the red half; lime at 50% over red
        // gives (127, 127, 0), and the blue half is left as it was.
        Bitmap dst = half.Apply(src);
        Assert.Equal(Color.FromArgb(127, 127, 0).ToArgb(), dst.GetPixel(5, 5).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), dst.GetPixel(30, 5).ToArgb());
        PaintBucket brushed = new PaintBucket(new Point(5, 5), Color.Lime, FloodModeType.Local, 10, false, true);
        brushed.Brush = new SolidBrush(Color.Lime);
        // With a solid lime brush the local fill replaces the red fully and still leaves the blue.
        dst = brushed.Apply(src);
        Assert.Equal(Color.Lime.ToArgb(), dst.GetPixel(5, 5).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), dst.GetPixel(30, 5).ToArgb());
    }

    // Collecting with a tolerance that covers every colour lists every pixel and leaves the source alone (PaintBucket.cs).
    [Fact]
    public void PaintBucketCollectingEveryColourLeavesTheSource()
    {
        Bitmap src = Image(12, 9, (x, y) => x < 6 ? Color.Red : Color.Blue);
        PaintBucket collect = new PaintBucket(new Point(1, 1), FloodModeType.Local, 255, false);
        // With tolerance 255 the collecting constructor returns no image, leaves the source
        // unchanged and records all 108 pixels.
        Assert.Null(collect.Apply(src));
        Assert.Equal(Color.Blue.ToArgb(), src.GetPixel(10, 4).ToArgb());
        Assert.Equal(12 * 9, collect.pixelsX.Count);
    }

    [Fact]
    public void Despeckle2GivesALonePixelItsCommonestNeighbourColourAlsoWhenBlack()
    {
        using (Bitmap src = new Bitmap(3, 3))
        {
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 3; x++) src.SetPixel(x, y, Color.Black);
            // A white centre surrounded by eight black neighbours must turn black.
            src.SetPixel(1, 1, Color.White);
            using (Bitmap dst = new Despeckle2().Apply(src))
                Assert.Equal(Color.Black.ToArgb(), dst.GetPixel(1, 1).ToArgb());
            // Five black and three blue neighbours: black is the commonest.
            src.SetPixel(1, 1, Color.Red);
            src.SetPixel(0, 0, Color.Blue); src.SetPixel(2, 0, Color.Blue); src.SetPixel(0, 2, Color.Blue);
            using (Bitmap dst = new Despeckle2().Apply(src))
                Assert.Equal(Color.Black.ToArgb(), dst.GetPixel(1, 1).ToArgb());
        }
    }
}
