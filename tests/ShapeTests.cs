/*
 * Tests that shapes from a preset or a CSV string draw the right colour in the right places,
 * survive Save and Open, and that text stays inside its rectangle.
 */
using System.Drawing;
using RenleZa;
using Xunit;

public class ShapeTests
{
    /// <summary>
    /// Gives a plain white canvas, so any non-white pixel must have been drawn by the code under
    /// test.
    /// </summary>
    private static Bitmap White(int w, int h)
    {
        Bitmap bm = new Bitmap(w, h);
        using (Graphics g = Graphics.FromImage(bm)) g.Clear(Color.White);
        return bm;
    }

    [Fact]
    public void PresetDrawsItsShapeInItsColourInItsPlace()
    {
        Shape shape = new Shape();
        shape.OpenCSV(33); // one red circle filling the picture, no background
        Bitmap bm = shape.Apply(White(100, 100));
        Assert.Equal(Color.Red.ToArgb(), bm.GetPixel(50, 50).ToArgb());
        // A pixel near the corner stays white, showing the circle leaves the background there
        // untouched.
        Assert.Equal(Color.White.ToArgb(), bm.GetPixel(3, 3).ToArgb());
    }

    [Fact]
    public void StripesWithoutAlternatingLeaveEveryOtherBandToTheBackground()
    {
        Shape shape = new Shape();
        // 13 horizontal stripes in red, colour 2 purple unused, white background (Flags' US flag).
        shape.OpenCSV("15#13#100#100#0#0#0#100#False#False#True#178,34,52#96,84,219#255,255,255");
        // The 130-pixel canvas gives 13 stripes 10 pixels tall: y=5 falls in the first stripe,
        // y=15 in the second and y=125 in the last.
        Bitmap bm = shape.Apply(new Bitmap(130, 130));
        Assert.Equal(Color.FromArgb(178, 34, 52).ToArgb(), bm.GetPixel(65, 5).ToArgb());
        // The canvas starts transparent, so white here can only come from the shape's background
        // colour.
        Assert.Equal(Color.White.ToArgb(), bm.GetPixel(65, 15).ToArgb());
        Assert.Equal(Color.FromArgb(178, 34, 52).ToArgb(), bm.GetPixel(65, 125).ToArgb());
    }

    [Fact]
    public void SavedShapeOpensTheSame()
    {
        Shape shape = new Shape(EffectType.Shape1);
        shape.OpenCSV(42);
        Shape copy = new Shape(EffectType.Shape1);
        // Opening the saved form into a fresh shape checks that type, colour and border
        // round-trip.
        copy.Open(shape.Save());
        Assert.Equal(ShapeType.Star5_1, copy.Type);
        Assert.Equal(Color.FromArgb(255, 215, 0).ToArgb(), copy.Color1.ToArgb());
        Assert.True(copy.Border);
        Assert.Equal(2f, copy.BorderWidth);
    }

    [Fact]
    public void TextIsDrawnInsideItsRectangle()
    {
        TextTool text = new TextTool(Color.Black, Color.White, 0f, null) { Text = "HH", TextSize = 30 };
        Bitmap bm = White(200, 100);
        Rectangle r = new Rectangle(60, 30, 80, 40);
        using (Graphics g = Graphics.FromImage(bm)) text.Draw(g, r, null);
        int inside = 0, outside = 0;
        for (int y = 0; y < bm.Height; y++)
            for (int x = 0; x < bm.Width; x++)
                if (bm.GetPixel(x, y).R < 128)
                {
                    if (r.Contains(x, y)) inside++;
                    else outside++;
                }
        // More than 50 inside shows text was drawn; none outside shows it stayed within the
        // rectangle.
        Assert.True(inside > 50);
        Assert.Equal(0, outside);
    }
}
