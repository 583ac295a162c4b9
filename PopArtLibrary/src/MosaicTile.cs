/*
 * Holds four mean colors with defaults for bitmap (-1), stddev (2000) and opacity (50); the
 * parameterless constructor leaves the colors at the default Color value.
 */
using System.Drawing;

namespace PopArtLibrary
{
  public class MosaicTile
  {
    public MosaicTile() { }
    public MosaicTile(Color color0, Color color1, Color color2, Color color3)
    {
      mean[0] = color0;
      mean[1] = color1;
      mean[2] = color2;
      mean[3] = color3;
    }
    public Color[] mean = new Color[4];
    public int bitmap = -1;
    public double stddev = 2000;
    public double opacity = 50;
  }
}
