/*
 * Scales an image to a fixed size with GDI+. The NewWidth and NewHeight properties clamp to
 * 1..10000; every constructor resets through Init and then sets values through those properties,
 * and Clone builds a new instance from the four fields. Apply narrows the chosen interpolation to
 * high-quality bilinear, high-quality bicubic or nearest neighbour. For the high-quality modes it
 * also draws a second plain bilinear pass and passes it to MyImage.CopyAlpha.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime;

namespace RenleZa
{
  public class Resize : Filter
  {
    private int newWidth = 800;
    private int newHeight = 600;
    private bool resizeVectorLayers = true;
    private InterpolationMode interpolationMode = InterpolationMode.HighQualityBilinear;

    public override void Init()
    {
      this.effectType = EffectType.Resize;
      this.NewWidth = 800;
      this.NewHeight = 600;
      this.resizeVectorLayers = true;
      this.interpolationMode = InterpolationMode.HighQualityBilinear;
    }

    public override IFilter Clone()
    {
      return (IFilter) new Resize(this.newWidth, this.newHeight, this.resizeVectorLayers, this.interpolationMode);
    }

    public int NewWidth
    {
      get
      {
        return this.newWidth;
      }
      set
      {
        // Values outside 1..10000 are clamped; for example, 0 becomes 1 and 20000 becomes 10000.
        this.newWidth = System.Math.Max(1, System.Math.Min(10000, value));
      }
    }

    public int NewHeight
    {
      get
      {
        return this.newHeight;
      }
      set
      {
        this.newHeight = System.Math.Max(1, System.Math.Min(10000, value));
      }
    }

    public bool ResizeVectorLayers
    {
      get
      {
        return this.resizeVectorLayers;
      }
      set
      {
        this.resizeVectorLayers = value;
      }
    }

    public InterpolationMode InterpolationMode
    {
      get
      {
        return this.interpolationMode;
      }
      set
      {
        this.interpolationMode = value;
      }
    }

    public Resize()
    {
      this.Init();
    }

    public Resize(int newWidth, int newHeight)
      : this(newWidth, newHeight, true, InterpolationMode.HighQualityBilinear)
    {
    }

    public Resize(System.Drawing.Size newSize, InterpolationMode interpolationMode)
      : this(newSize.Width, newSize.Height, true, interpolationMode)
    {
    }

    public Resize(int newWidth, int newHeight, InterpolationMode interpolationMode)
      : this(newWidth, newHeight, true, interpolationMode)
    {
    }

    public Resize(int newWidth, int newHeight, bool resizeLayers, InterpolationMode interpolationMode)
    {
      this.Init();
      this.NewWidth = newWidth;
      this.NewHeight = newHeight;
      this.ResizeVectorLayers = resizeLayers;
      this.InterpolationMode = interpolationMode;
    }

    public override Bitmap Apply(Bitmap srcImg)
    {
      int width1 = srcImg.Width;
      int height1 = srcImg.Height;
      int newWidth = this.newWidth;
      int newHeight = this.newHeight;
      // For an unchanged size, a copy is returned rather than srcImg itself, so the caller always
      // receives a separate bitmap.
      if (newWidth == width1 && newHeight == height1)
        return MyImage.Clone(srcImg);
      Bitmap img = MyImage.NewImage(srcImg, newWidth, newHeight);
      InterpolationMode interpolationMode = InterpolationMode.NearestNeighbor;
      // Bilinear and Bicubic are promoted to their high-quality variants. Any other mode, such as
      // Low or Default, falls back to NearestNeighbor.
      if (this.interpolationMode == InterpolationMode.Bilinear || this.InterpolationMode == InterpolationMode.HighQualityBilinear)
        interpolationMode = InterpolationMode.HighQualityBilinear;
      else if (this.interpolationMode == InterpolationMode.Bicubic || this.InterpolationMode == InterpolationMode.HighQualityBicubic)
        interpolationMode = InterpolationMode.HighQualityBicubic;
      Graphics graphics = Graphics.FromImage((System.Drawing.Image) img);
      graphics.InterpolationMode = interpolationMode;
      // With HighQuality pixel offset, sampling happens at pixel centres, which avoids the
      // half-pixel shift GDI+ otherwise applies when scaling.
      graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
      graphics.SmoothingMode = SmoothingMode.None;
      graphics.DrawImage((System.Drawing.Image) srcImg, new Rectangle(0, 0, newWidth, newHeight), 0, 0, width1, height1, GraphicsUnit.Pixel);
      graphics.Dispose();
      // A second render with plain Bilinear is made at the same size. It is passed as the first
      // argument of MyImage.CopyAlpha, with the high-quality result as the second, and the helper
      // bitmap is then disposed.
      if (interpolationMode == InterpolationMode.HighQualityBilinear || interpolationMode == InterpolationMode.HighQualityBicubic)
      {
        Bitmap image = MyImage.NewImage(srcImg, newWidth, newHeight);
        Graphics g = Graphics.FromImage((System.Drawing.Image) image);
        g.InterpolationMode = InterpolationMode.Bilinear;
        g.PixelOffsetMode = PixelOffsetMode.HighQuality;
        g.SmoothingMode = SmoothingMode.None;
        g.DrawImage((System.Drawing.Image) srcImg, new Rectangle(0, 0, newWidth, newHeight), 0, 0, width1, height1, GraphicsUnit.Pixel);
        g.Dispose();
        MyImage.CopyAlpha(image, img);
        Utility.DisposeImage(ref image);
      }
      return img;
    }
  }
}
