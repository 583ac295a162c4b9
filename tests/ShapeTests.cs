using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;
using Xunit;

public class ShapeTests
{
    [Fact]
    public void ClipArtIsFittedCentredOrStretched()
    {
        using (GraphicsPath wide = new GraphicsPath())
        {
            wide.AddRectangle(new RectangleF(0, 0, 200, 100));
            RectangleF fitted = ShapeProvider.GetGraphicsPath(wide, 10, 10, 100, 100, 0).GetBounds();
            Assert.Equal(new RectangleF(10, 35, 100, 50), fitted);
            RectangleF stretched = ShapeProvider.GetGraphicsPath(wide, 10, 10, 100, 100, 0, true, false, true).GetBounds();
            Assert.Equal(new RectangleF(10, 10, 100, 100), stretched);
        }
    }

    [Fact]
    public void ShapesLieInTheirRectangleAndPatternsAreNoShapes()
    {
        RectangleF star = ShapeProvider.GetGraphicsPath(ShapeType.Star5_1, 0, 0, 100, 80, 0, false).GetBounds();
        Assert.True(star.Top >= 0 && star.Bottom <= 80 && star.Width > 90);
        Assert.False(ShapeProvider.IsShape(ShapeType.Stripes1));
        Assert.True(ShapeProvider.IsShape(ShapeType.Star5_1));
        Assert.Equal(ShapeType.Rectangle, ShapeProvider.IntToShapeType(-1));
    }
}
