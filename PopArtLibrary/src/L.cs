/*
 * Stores two points, p1 and p2, built either from four coordinates or from two given points.
 */
using System.Drawing;

namespace PopArtLibrary
{
  public class L
  {
    public Point p1;
    public Point p2;
    public L(int x1, int y1, int x2, int y2)
    {
      p1 = new Point(x1, y1);
      p2 = new Point(x2, y2);
    }
    public L(Point point1, Point point2)
    {
      p1 = point1;
      p2 = point2;
    }
  }
}
