using System.Drawing;
using RenleZa;
using Xunit;

public class DeformTests
{
    [Fact]
    public void LiquifyStoresTheBrushMapAndRedrawsFromTheOriginal()
    {
        using (Bitmap org = new Bitmap(4, 2))
        {
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 2; y++) org.SetPixel(x, y, Color.FromArgb(255, x * 60, 0, 0));
            double[,,] defmap = new double[4, 2, 2];
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 2; y++) { defmap[x, y, 0] = x; defmap[x, y, 1] = y; }

            // A 2 x 2 brush at (2, 0) that reads half a pixel to the left.
            double[,,] map = new double[2, 2, 2];
            for (int x = 0; x < 2; x++)
                for (int y = 0; y < 2; y++)
                {
                    double[] xy = Deform.ClampBilinear(2 + x - 0.5, y, defmap, 4, 2);
                    map[x, y, 0] = xy[0];
                    map[x, y, 1] = xy[1];
                }
            Bitmap part = Deform.UpdateMapAndDeform(new Bitmap(2, 2), org, defmap, 2, 0, map);

            Assert.Equal(1.5, defmap[2, 0, 0]);
            Assert.Equal(90, part.GetPixel(0, 0).R);
            Assert.Equal(0, Deform.OffsetFilterAntiAlias(org, new double[,,] { { { -1, 0 } } }, true).GetPixel(0, 0).A);
        }
    }
}
