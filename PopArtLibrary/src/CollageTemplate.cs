/*
 * Holds a w by h collage grid, a border flag and a list of cell entries that AddTemplateItem fills
 * and Count reports.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PopArtLibrary
{
  public class CollageTemplate
  {
    public CollageTemplate(int w, int h, bool border)
    {
      this.w = w;
      this.h = h;
      this.border = border;
    }
    public int w = 1;
    public int h = 1;
    public bool border = false;
    public Bitmap bm = null;
    public List<TemplateItem> templateItems = new List<TemplateItem>();
    
    public void AddTemplateItem(int i, int j)
    {
      AddTemplateItem(i, j, ShapeType.Image);
    }
    public void AddTemplateItem(int i, int j, ShapeType shapeType)
    {
      // Entries outside the grid, or beyond w * h of them, are dropped silently; a repeated cell
      // is accepted and still uses up capacity.
      if (i >= w || j >= h || templateItems.Count >= w * h) return;
      templateItems.Add(new TemplateItem(i, j, shapeType));
    }
    public int Count
    {
      get 
      {
        return templateItems.Count;
      }
    }
  }
}
