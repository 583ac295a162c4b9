using System.Drawing;
using System.Runtime;

namespace RenleZa
{
  public class Multiply : Filter
  {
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
      this.info.RandomValues(this.rand);
      this.info.Int1 = 2 + Utility.Rand(this.rand, 4);
      // 75% of the time the grid is square.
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
      int int1 = this.info.Int1;
      int int2 = this.info.Int2;
      // Spacing is a percentage of the mean side, e.g. 10% of a 400x200 image gives 30 px.
      int num1 = this.info.Int3 == 0 ? 0 : this.info.Int3 * (srcImg.Width + srcImg.Height) / 200;
      // Output size is n tiles plus n+1 gaps, since a gap also surrounds the outer edge.
      int num2 = int1 * srcImg.Width + (int1 + 1) * num1;
      int num3 = int2 * srcImg.Height + (int2 + 1) * num1;
      Bitmap bitmap;
      // Caps the output at 100 million pixels by shrinking the source by the square root of the
      // excess; long avoids int overflow.
      if ((long) num2 * (long) num3 > 100000000L)
      {
        double num4 = (double) (float) System.Math.Sqrt(1.0E+08 / ((double) num2 * (double) num3));
        bitmap = new Resize((int) (num4 * (double) srcImg.Width), (int) (num4 * (double) srcImg.Height), System.Drawing.Drawing2D.InterpolationMode.Bilinear).Apply(srcImg);
        if (num1 > 0)
        {
          // The gap is scaled by the same factor so the proportions hold.
          num1 = (int) (num4 * (double) num1);
        }
      }
      else
      {
        bitmap = (Bitmap) srcImg.Clone();
      }
      // Recomputed from the resized tile, since truncation can differ from the scaled estimate.
      int num5 = int1 * bitmap.Width + (int1 + 1) * num1;
      int num6 = int2 * bitmap.Height + (int2 + 1) * num1;
      Bitmap img = this.info.Bool1 ? MyImage.NewImage(bitmap, num5, num6) : MyImage.NewImage(bitmap, num5, num6, this.info.Color1);
      Graphics graphics = Graphics.FromImage((System.Drawing.Image) img);
      for (int index1 = 0; index1 < int1; ++index1)
      {
        for (int index2 = 0; index2 < int2; ++index2)
        {
          graphics.DrawImage((System.Drawing.Image) bitmap, index1 * bitmap.Width + (index1 + 1) * num1, index2 * bitmap.Height + (index2 + 1) * num1);
        }
      }
      graphics.Dispose();
      return img;
    }
  }
}
