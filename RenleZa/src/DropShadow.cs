/*
 * Creates a drop shadow: a copy of the image is recoloured into a flat shadow, drawn offset on a
 * canvas, Gaussian-blurred together with that canvas, and the original is then drawn sharp on top.
 * Int1 and Int2 are the offset, Int3 the blur radius handed to the shared GaussianBlur instance,
 * and Int4 the strength. Bool1 makes the background transparent, and Bool2 keeps the source size
 * instead of growing the canvas and cropping it afterwards. OrgImagePosition repeats Apply's
 * grow-and-crop arithmetic so callers can locate the original inside the result.
 */
using ColorSpace;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime;
namespace RenleZa
{
  public class DropShadow : Filter
  {
    public override void Init()
    {
      this.effectType = EffectType.DropShadow;
      this.info.Initialize(this.effectType, false, false, false, new IntParameter[4] {
        new IntParameter(LanguageItem.DESC_ShadowX, 5, -200, 200, LanguageItem.ShadowX, "px"),
        new IntParameter(LanguageItem.DESC_ShadowY, 5, -200, 200, LanguageItem.ShadowY, "px"),
        new IntParameter(LanguageItem.DESC_ShadowBlur, 60, 5, 200, LanguageItem.ShadowBlur, ""),
        new IntParameter(LanguageItem.DESC_ShadowStrength, 50, 0, 100, LanguageItem.ShadowStrength, "%")
      }, new BoolParameter[2] {
        new BoolParameter(LanguageItem.DESC_BackgroundTransparent, true, LanguageItem.ShadowTransparent),
        new BoolParameter(LanguageItem.DESC_ShadowKeepCanvasSize, false, LanguageItem.ShadowKeepCanvasSize)
      }, new ColorParameter[1] {
        new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor)
      }, (ListParameter[]) null);
    }

    public override void RandomValues()
    {
      this.info.Int1 = Utility.Rand(this.rand, -10, 21);
      this.info.Int2 = Utility.Rand(this.rand, -10, 21);
      this.info.Int3 = Utility.Rand(this.rand, 20, 161);
      this.info.Int4 = 25 + Utility.Rand(this.rand, 51);
      this.info.Bool1 = Utility.Rand(this.rand, 4) == 0;
      this.info.Color1 = Utility.Rand(this.rand, 4) != 0 ? ColorSpace.PMS.RandomColor(this.rand, false) : Color.White;
    }

    public override IFilter Clone()
    {
      return this.Clone(new DropShadow());
    }

    /// <summary>
    /// Together with SetParam this offers 20 preset steps that vary only the blur: index 0 to 19
    /// maps to Int3 = 5, 10, ... 100.
    /// </summary>
    public override int GetParamCount()
    {
      return 20;
    }

    public override void SetParam(int index)
    {
      this.info.Int3 = 5 + 5 * index;
    }

    /// <summary>
    /// SetParam runs first, so asking for a name also overwrites Int3 with that step's blur value.
    /// </summary>
    public override string GetParamName(int language, int index)
    {
      this.SetParam(index);
      return this.info.TextInt1(language, 3);
    }

    private GaussianBlur gaussianBlur = new GaussianBlur();

    public DropShadow()
    {
      this.Init();
    }

    /// <summary>
    /// Mirrors the growing branch of Apply: the source is drawn at margin minus half the offset,
    /// then 3/4 of the blur radius is cropped off. Offset 5, blur 60: extra 125, margin 62, x = 62
    /// - 2 - 45 = 15.
    /// </summary>
    public Point OrgImagePosition(Bitmap srcImg)
    {
      int shadowX = this.info.Int1;
      int shadowY = this.info.Int2;
      int blurRadius = info.Int3;
      int extraWidth = Math.Abs(shadowX) + 2 * blurRadius;
      int extraHeight = Math.Abs(shadowY) + 2 * blurRadius;
      int marginX = extraWidth / 2;
      int marginY = extraHeight / 2;
      int x = marginX - shadowX / 2 - 3 * blurRadius / 4;
      int y = marginY - shadowY / 2 - 3 * blurRadius / 4;
      return new Point(x, y);
    }

    public unsafe override Bitmap Apply(Bitmap srcImg)
    {
      int width = srcImg.Width;
      int height = srcImg.Height;
      Bitmap shadow = (Bitmap) srcImg.Clone();
      BitmapData bitmapdata = shadow.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
      // Stride can exceed width * 4, so the pointer skips these row-end bytes after each inner
      // loop.
      int padding = bitmapdata.Stride - width * 4;
      // In transparent mode alpha is scaled by (Int4 + 50) / 100, so strength 0, 50 and 100 give
      // 0.5, 1.0 and 1.5. Otherwise Color1 is darkened: strength 50 gives 64 / 255 (about 0.25),
      // strength 0 gives about 0.5, and strength 100 gives 0, which is black.
      float factor = info.Bool1 ? (float) (this.info.Int4 + 50) / 100f : 64f * ((float) (100 - this.info.Int4) / 50f) / byte.MaxValue;
      byte* scan0 = (byte*) bitmapdata.Scan0.ToPointer();
      for (int y = 0; y < height; ++y)
      {
        for (int x = 0; x < width; ++x)
        {
          if (this.info.Bool1)
          {
            // Bytes are in B, G, R, A order; the shadow keeps the source's shape through its
            // alpha, capped at 255, while its colour becomes pure black.
            scan0[3] = (byte) Math.Min((float) scan0[3] * factor, (float) byte.MaxValue);
            scan0[2] = (byte) 0;
            scan0[1] = (byte) 0;
            *scan0 = (byte) 0;
          }
          else
          {
            scan0[2] = (byte) ((double) this.info.Color1.R * (double) factor);
            scan0[1] = (byte) ((double) this.info.Color1.G * (double) factor);
            *scan0 = (byte) ((double) this.info.Color1.B * (double) factor);
          }
          scan0 += 4;
        }
        scan0 += padding;
      }
      Utility.UnlockBits(shadow, bitmapdata);
      Bitmap result = null;
      int blurRadius = info.Int3;
      this.gaussianBlur.info.Int1 = blurRadius;
      if (this.info.Bool2)
      {
        result = this.info.Bool1 ? MyImage.NewImage(srcImg) : MyImage.NewImage(srcImg, this.info.Color1);
        Graphics graphics = Graphics.FromImage(result);
        graphics.DrawImage(shadow, info.Int1, info.Int2);
        graphics.Dispose();
        this.gaussianBlur.Apply(ref result);
        Graphics g = Graphics.FromImage(result);
        g.DrawImage(srcImg, 0, 0);
        g.Dispose();
      }
      else
      {
        int shadowX = info.Int1;
        int shadowY = info.Int2;
        // The canvas grows by the offset plus two blur radii so the blurred edge has room. Shadow
        // and source are then pushed half the offset apart in opposite directions; with integer
        // halving, an odd offset of 5 leaves them 4 px apart.
        int extraWidth = Math.Abs(shadowX) + 2 * blurRadius;
        int extraHeight = Math.Abs(shadowY) + 2 * blurRadius;
        int marginX = extraWidth / 2;
        int marginY = extraHeight / 2;
        result = this.info.Bool1 ? MyImage.NewImage(srcImg, width + extraWidth, height + extraHeight) : MyImage.NewImage(srcImg, width + extraWidth, height + extraHeight, this.info.Color1);
        Graphics graphics = Graphics.FromImage(result);
        graphics.DrawImage(shadow, marginX + shadowX / 2, marginY + shadowY / 2, width, height);
        graphics.Dispose();
        this.gaussianBlur.Apply(ref result);
        Graphics g = Graphics.FromImage(result);
        g.DrawImage(srcImg, marginX - shadowX / 2, marginY - shadowY / 2);
        g.Dispose();
        try
        {
          // Trims 3/4 of the blur radius from every side. A 200 px wide image with offset 5 and
          // blur 60 gets a 325 px canvas, cropped from x = 45 to a width of 235. If cropping
          // throws, the error is shown and the uncropped canvas is returned.
          Bitmap image = MyImage.Clone(result, new Rectangle(3 * blurRadius / 4, 3 * blurRadius / 4, result.Width - 3 * blurRadius / 2, result.Height - 3 * blurRadius / 2));
          Utility.DisposeImage(ref result);
          result = image;
        }
        catch (Exception ex)
        {
          MyMsgBox.ErrorBoxDev(ex);
        }
      }
      Utility.DisposeImage(ref shadow);
      return result;
    }
  }
}
