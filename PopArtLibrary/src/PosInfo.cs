/*
 * Holds an integer X and Y position with a float angle, all set by the constructor.
 */
namespace PopArtLibrary
{
  public class PosInfo
  {
    public int X;
    public int Y;
    public float angle;

    public PosInfo(int X, int Y, float angle)
    {
      this.X = X;
      this.Y = Y;
      this.angle = angle;
    }
  }
}
