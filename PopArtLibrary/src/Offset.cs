using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary {
  /// <summary>
  /// Filter Offset
  /// </summary>
  public class Offset : Filter {
    /// <summary>
    /// Initialize
    /// </summary>
    public override void Init() {
      effectType = EffectType.Offset;
      info.Initialize(effectType, false, false, true,
        new IntParameter(LanguageItem.Shift_, 0, 0, 100, LanguageItem.Horizontal, "%"),
        new IntParameter(LanguageItem.VerticalOffset, 0, 0, 100, LanguageItem.Vertical, "%"));
    }
    /// <summary>
    /// Create a copy of the filter
    /// </summary>
    /// <returns></returns>
    public override IFilter Clone() {
      return Clone(new Offset());
    }
 /// <summary>
    /// Get the number of parameters
    /// </summary>
    /// <returns>n</returns>
    public override int GetParamCount() {
      return 18;
    }
    /// <summary>
    /// Set a parameter
    /// </summary>
    /// <param name="index"></param>
    public override void SetParam(int index) {
      // Presets 0-8 shift both axes by the same 10..90 percent; presets 9-17 pair a rising
      // horizontal with a falling vertical shift, e.g. index 12 gives 40 and 60.
      if (index < 9) {
        info.Int1 = info.Int2 = 10 + 10 * index;
      } else {
        info.Int1 = 10 + 10 * (index - 9);
        info.Int2 = 90 - 10 * (index - 9);
      }
    }
    /// <summary>
    /// Get a parameter name
    /// </summary>
    /// <param name="language"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public override string GetParamName(int language, int index) {
      // Overwrites the current Int1 and Int2 with the preset values, so asking for a name also
      // changes the active settings.
      SetParam(index);
      return info.TextInt12(language);
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public Offset() {
      Init();
    }
    /// <summary>
    /// Apply the filter
    /// </summary>
    /// <param name="srcImg">Image to filter</param>
    /// <returns>Destination image</returns>
    public override Bitmap Apply(Bitmap srcImg) {
      int percWide = info.Int1;
      int percHeight = info.Int2;
      // A shift of 0 or 100 percent on both axes returns the image unchanged, so a plain copy is
      // returned.
      if ((percWide == 0 || percWide == 100) &&
          (percHeight == 0 || percHeight == 100)) {   // no shift
        return (Bitmap) srcImg.Clone();
      }
      int width = srcImg.Width;
      int height = srcImg.Height;
      // Each entry holds a relative source offset for that pixel, not an absolute position.
      Point[,] map = new Point[width, height];
      // add map points
      int xOffset, yOffset;
      // Integer percentage of the size, e.g. 30 percent of 200 pixels gives a shift of 60 pixels.
      int displacementx = percWide * width / 100;
      int displacementy = percHeight * height / 100;
      for (int x = 0; x < width; x++) {
        for (int y = 0; y < height; y++) {
          if (percWide == 0 || percWide == 100) {
            xOffset = 0;
          } else {
            xOffset = -displacementx;
          }
          // Offsets that would read left of the image wrap to the far side, e.g. x=10 with offset
          // -60 on width 200 becomes +140.
          if (x + xOffset < 0) {
            xOffset = width + xOffset;
          }
          if (percHeight == 0 || percHeight == 100) {
            yOffset = 0;
          } else {
            yOffset = -displacementy;
          }
          if (y + yOffset < 0) {
            yOffset = height + yOffset;
          }
          map[x, y].X = xOffset;
          map[x, y].Y = yOffset;
        }
      }
      return ApplyBrush(srcImg, Deform.OffsetFilter(srcImg, map));
    }
  }
}
