/*
 * Paints a two-colour checkerboard. Draw fills any rectangle on a Graphics, and Apply runs Draw
 * over a new canvas the size of the source. Int1 is the square size in pixels, Color1 the base
 * colour, and Color2 the colour of the alternating squares.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenleZa
{
  public class LayerBackGround : Filter
  {
    public override void Init()
    {
      this.effectType = EffectType.LayerBackground;
      this.info.Initialize(this.effectType, false, false, true, new IntParameter[1] {
        new IntParameter(LanguageItem.DESC_SquareSize, 8, 1, 100, LanguageItem.Size, "px")
      }, new ColorParameter[2] {
        new ColorParameter(Color.White, LanguageItem.Color1),
        new ColorParameter(Color.FromArgb(192, 192, 192), LanguageItem.Color2)
      });
    }

    public override IFilter Clone()
    {
      return this.Clone((IFilter) new LayerBackGround());
    }

    public LayerBackGround()
    {
      this.Init();
    }

    public LayerBackGround(int size)
    {
      this.Init();
      this.info.Int1 = size;
    }

    public override void Draw(Graphics g, RectangleF clientRect, GraphicsPath layoutGraphicsPath, float rotationAngle)
    {
      try
      {
        int squareSize = this.info.Int1;
        // The caller's clip is saved and restored at the end, so painting stays inside clientRect
        // without changing later drawing.
        Region savedClip = g.Clip;
        Region region = new Region(clientRect);
        g.Clip = region;
        g.Clear(this.info.Color1);
        SolidBrush solidBrush = new SolidBrush(this.info.Color2);
        int columns = (int) ((double) clientRect.Width / (double) squareSize);
        int rows = (int) ((double) clientRect.Height / (double) squareSize);
        // One extra column and row cover the partial strip left by integer division. For example,
        // width 20 with size 8 gives 2 columns, so squares are drawn at 0, 8 and 16, and the last
        // one is clipped at 20.
        for (int column = 0; column < columns + 1; ++column)
        {
          for (int row = 0; row < rows + 1; ++row)
          {
            // Squares where column + row is even get Color2, so the top-left square is always
            // Color2.
            if ((column + row) % 2 == 0)
            {
              g.FillRectangle((Brush) solidBrush, clientRect.X + (float) (column * squareSize), clientRect.Y + (float) (row * squareSize), (float) squareSize, (float) squareSize);
            }
          }
        }
        solidBrush.Dispose();
        g.Clip = savedClip;
        region.Dispose();
      }
      catch (System.Exception ex)
      {
        MyMsgBox.ErrorBoxDev(ex);
      }
    }

    public override Bitmap Apply(Bitmap srcImg)
    {
      Bitmap img = MyImage.NewImage(srcImg, srcImg.Width, srcImg.Height);
      Graphics g = Graphics.FromImage((System.Drawing.Image) img);
      this.Draw(g, new RectangleF(0.0f, 0.0f, (float) img.Width, (float) img.Height), (GraphicsPath) null, 0.0f);
      g.Dispose();
      return img;
    }
  }
}
