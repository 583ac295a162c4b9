namespace PopArtLibrary
{
  /// <summary>
  /// One cell of a collage template at column i and row j, with the shape drawn in it.
  /// </summary>
  public class TemplateItem
  {
    public TemplateItem(int i, int j, ShapeType shapeType)
    {
      this.i = i;
      this.j = j;
      this.shapeType = shapeType;
    }
    public int i;
    public int j;
    public ShapeType shapeType = ShapeType.Image;
  }
}
