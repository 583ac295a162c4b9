/*
 * Exercises MyImage, the octree quantizer and Fonts. Most tests use a 120x80 picture of a
 * gradient-filled ellipse on white. Each save format must read back at its size, and lower JPG
 * quality must give a smaller file. The quantizer must keep transparency and a bounded palette.
 * Missing resources or files must give null, and a mask must turn darkness into opacity. An
 * unknown font family must fall back to the Arial family and fit a width. Temporary files get
 * random names, so runs do not overwrite each other.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using RenleZa;
using Xunit;

public class ImageTests
{
    private static Bitmap Picture()
    {
        Bitmap bmp = MyImage.NewImage(120, 80, Color.White, 96, 96);
        // A 30-degree gradient gives many distinct colours, so quantizing has colours to reduce
        // and JPG quality changes the file size.
        using (Graphics g = Graphics.FromImage(bmp))
        using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, 120, 80), Color.Red, Color.Blue, 30f))
            g.FillEllipse(brush, 10, 10, 100, 60);
        return bmp;
    }

    private static string TempFile(string ext) { return Path.Combine(Path.GetTempPath(), "imagetest_" + Path.GetRandomFileName() + "." + ext); }

    [Theory]
    [InlineData("JPG")]
    [InlineData("PNG")]
    [InlineData("GIF")]
    [InlineData("BMP")]
    [InlineData("TIF")]
    public void SaveWritesEachFormatAndReadsBackTheSameSize(string ext)
    {
        string file = TempFile(ext.ToLower());
        using (Bitmap bmp = Picture())
            Assert.True(MyImage.Save(null, bmp, file, ext, 90, 128, 7));
        using (Bitmap back = MyImage.FromFile(file))
            Assert.Equal(new Size(120, 80), back.Size);
        File.Delete(file);
    }

    [Fact]
    public void LowerJpgQualityGivesASmallerFile()
    {
        string low = TempFile("jpg"), high = TempFile("jpg");
        using (Bitmap bmp = Picture())
        {
            MyImage.Save(null, bmp, low, "JPG", 10, 128, 7);
            MyImage.Save(null, bmp, high, "JPG", 95, 128, 7);
        }
        Assert.True(new FileInfo(low).Length < new FileInfo(high).Length);
        File.Delete(low);
        File.Delete(high);
    }

    [Fact]
    public void GifQuantizerKeepsAtMostTheAskedColoursAndATransparentEntry()
    {
        using (Bitmap bmp = Picture())
        {
            // The 20x20 corner is cleared before quantizing; pixel (0,0) must stay fully
            // transparent and (60,40), inside the ellipse, fully opaque.
            MyImage.MakeTransparent(bmp, new Rectangle(0, 0, 20, 20));
            Quantize.OctreeQuantizer quantizer = new Quantize.OctreeQuantizer(8, 8);
            quantizer.DitherLevel = 8;
            using (Bitmap reduced = quantizer.Quantize(bmp))
            {
                Color corner = reduced.GetPixel(0, 0), centre = reduced.GetPixel(60, 40);
                Assert.Equal(0, corner.A);
                Assert.Equal(255, centre.A);
                HashSet<int> used = new HashSet<int>();
                for (int y = 0; y < reduced.Height; y++)
                    for (int x = 0; x < reduced.Width; x++) used.Add(reduced.GetPixel(x, y).ToArgb());
                // The upper bound 9 is eight colours plus one transparent entry; the lower bound 4
                // shows the gradient was not flattened to one or two colours.
                Assert.InRange(used.Count, 4, 9);
            }
        }
    }

    [Fact]
    public void MissingResourceOrFileGivesNull()
    {
        Assert.Null(MyImage.FromResource(Assembly.GetExecutingAssembly(), "No.Such.Resource.png"));
        // TempFile only builds a fresh name and never creates the file, so this path does not
        // exist.
        Assert.Null(MyImage.FromFile(TempFile("png")));
    }

    [Fact]
    public void MaskTakesSourceColoursWithItsDarknessAsOpacity()
    {
        using (Bitmap src = MyImage.NewImage(4, 1, Color.Red, 96, 96))
        using (Bitmap mask = MyImage.NewImage(4, 1, Color.White, 96, 96))
        {
            mask.SetPixel(0, 0, Color.Black);
            // The result is written into the mask: the black pixel takes the source's red fully
            // opaque, and the white ones become fully transparent.
            MyImage.MakeTransparent(src, mask);
            Assert.Equal(Color.Red.ToArgb(), mask.GetPixel(0, 0).ToArgb());
            Assert.Equal(0, mask.GetPixel(1, 0).A);
        }
    }

    [Fact]
    public void UnknownFontFallsBackToTheArialFamily()
    {
        using (Font font = Fonts.GetFont("No Such Font Family", 12, FontStyle.Bold, GraphicsUnit.Pixel))
            Assert.Equal(Fonts.ArialFontFamilyName, font.FontFamily.Name);
        using (Font fitted = Fonts.GetFont("No Such Font Family", FontStyle.Regular, 100, 0, 200, "Some long caption"))
            Assert.True(Fonts.MeasureString(fitted, "Some long caption").Width <= 100);
    }
}
