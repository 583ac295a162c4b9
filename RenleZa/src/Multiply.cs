/*
 * Tiles the source image in a grid of Int1 columns by Int2 rows, with a gap of Int3 percent
 * between and around the tiles, on a transparent or Color1 background. When the finished grid
 * would exceed 100 million pixels, the source is first shrunk with Resize so the output stays near
 * that limit.
 */
using System.Drawing;
using System.Runtime;

namespace RenleZa
{
  public class Multiply : Filter
  {
    /// <summary>
    /// Upper bound for both grid counts, read when Init builds the parameter ranges.
    /// </summary>
    public static int MAX = 20;

    public override void Init()
    {
      this.effectType = EffectType.Multiply;
      this.info.Initialize(this.effectType, false, false, true, new IntParameter[3] {
        new IntParameter(LanguageItem.DESC_MultiplyWidth, 2, 1, Multiply.MAX, LanguageItem.Width, ""),
        new IntParameter(LanguageItem.DESC_MultiplyHeight, 2, 1, Multiply.MAX, LanguageItem.Height, ""),
        new IntParameter(LanguageItem.DESC_MultiplySpacing, 0, 0, 25, LanguageItem.Spacing, "%")
      }, new BoolParameter[1] {
        new BoolParameter(LanguageItem.DESC_BackgroundTransparent, false, LanguageItem.Transparent)
      }, new ColorParameter[1] {
        new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor)
      }, (ListParameter[]) null);
    }

    public override void RandomValues()
    {
      // Base randomization runs first, then grid size, spacing and transparency are overridden.
      // Int2 either copies Int1 for a square grid or is drawn separately.
      this.info.RandomValues(this.rand);
      this.info.Int1 = 2 + Utility.Rand(this.rand, 4);
      this.info.Int2 = Utility.Rand(this.rand, 100) < 75 ? this.info.Int1 : 2 + Utility.Rand(this.rand, 4);
      this.info.Int3 = Utility.Rand(this.rand, 100) >= 50 ? 2 + Utility.Rand(this.rand, 9) : 0;
      this.info.Bool1 = Utility.Rand(this.rand, 100) < 25;
    }

    public override IFilter Clone()
    {
      return this.Clone((IFilter) new Multiply());
    }

    public Multiply()
    {
      this.Init();
    }

    public override Bitmap Apply(Bitmap srcImg)
    {
      int columns = this.info.Int1;
      int rows = this.info.Int2;
      // Spacing is Int3 percent of the mean of width and height: 10 % of a 400x300 image gives 10
      // * 700 / 200 = 35 px.
      int spacing = this.info.Int3 == 0 ? 0 : this.info.Int3 * (srcImg.Width + srcImg.Height) / 200;
      int fullWidth = columns * srcImg.Width + (columns + 1) * spacing;
      int fullHeight = rows * srcImg.Height + (rows + 1) * spacing;
      Bitmap bitmap;
      if ((long) fullWidth * (long) fullHeight > 100000000L)
      {
        // Multiplying both sides by sqrt(1e8 / area) multiplies the area by 1e8 / area, which
        // brings it down to about the limit; spacing is scaled by the same factor.
        double scale = (double) (float) System.Math.Sqrt(1.0E+08 / ((double) fullWidth * (double) fullHeight));
        bitmap = new Resize((int) (scale * (double) srcImg.Width), (int) (scale * (double) srcImg.Height), System.Drawing.Drawing2D.InterpolationMode.Bilinear).Apply(srcImg);
        if (spacing > 0)
        {
          spacing = (int) (scale * (double) spacing);
        }
      }
      else
      {
        bitmap = (Bitmap) srcImg.Clone();
      }
      // Recomputed from the possibly shrunk tile. A 2x2 grid of 400x300 tiles with 35 px spacing
      // is 2 * 400 + 3 * 35 = 905 wide.
      int outWidth = columns * bitmap.Width + (columns + 1) * spacing;
      int outHeight = rows * bitmap.Height + (rows + 1) * spacing;
      Bitmap img = this.info.Bool1 ? MyImage.NewImage(bitmap, outWidth, outHeight) : MyImage.NewImage(bitmap, outWidth, outHeight, this.info.Color1);
      Graphics graphics = Graphics.FromImage((System.Drawing.Image) img);
      for (int column = 0; column < columns; ++column)
      {
        for (int row = 0; row < rows; ++row)
        {
          graphics.DrawImage((System.Drawing.Image) bitmap, column * bitmap.Width + (column + 1) * spacing, row * bitmap.Height + (row + 1) * spacing);
        }
      }
      graphics.Dispose();
      return img;
    }
  }
}
