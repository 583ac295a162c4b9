/*
 * Turns a picture into a five-tone posterized image. Apply first gamma corrects the source. When
 * the boolean option is set, an edge preserving blur runs before the correction. Apply then sorts
 * each corrected pixel into one of five brightness bands and writes that band's palette color into
 * a copy of the source. The copy is redrawn from a one-column narrower source rectangle, and
 * ApplyBrush receives it together with the source. Init fills info, which Apply and the preset
 * methods read and write.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RenleZa;

namespace PopArtLibrary {
  /// <summary>
  /// Buddha 1
  /// </summary>
  public class Buddha1 : Filter {
    /// <summary>
    /// Initialize
    /// </summary>
    public override void Init() {
      effectType = EffectType.GautamaBuddha1;
      // Only the first integer slot, the first boolean slot and the five color slots are filled.
      // Apply passes info.Int1 on to the gamma correction, and info.Bool1 decides whether the blur
      // runs.
      info.Initialize(effectType, false, false, true,
        // Ctrl	
        new IntParameter(LanguageItem.BlurSize, 80, 10, 500, LanguageItem.unit_De, ""),
        null, null, null,
        new BoolParameter(LanguageItem.FastMode, false, LanguageItem.faster),
        null, null, null,
        // Colors
        new ColorParameter(Color.FromArgb(98, 74, 30), LanguageItem.Color1),
        new ColorParameter(Color.FromArgb(210, 178, 98), LanguageItem.Color2),
        new ColorParameter(Color.FromArgb(238, 226, 116), LanguageItem.Color3),
        new ColorParameter(Color.FromArgb(242, 234, 150), LanguageItem.Color4),
        new ColorParameter(Color.FromArgb(255, 248, 224), LanguageItem.Color5));
    }
    /// <summary>
    /// Create a copy of the filter
    /// </summary>
    /// <returns></returns>
    public override IFilter Clone() {
      return Clone(new Buddha1());
    }
    /// <summary>
    /// Edge preserving blur
    /// </summary>
    EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();
    /// <summary>
    /// Contrast before buddhah
    /// </summary>
    GammaCorrection gammaCorrection = new GammaCorrection();
    /// <summary>
    /// Constructor
    /// </summary>
    public Buddha1() {
      // Init runs here, so every new instance, including the one Clone hands to the base helper,
      // starts from the default parameters.
      Init();
    }
 /// <summary>
    /// Get number of parameters
    /// </summary>
    /// <returns></returns>
    public override int GetParamCount() {
      return 20;
    }
    /// <summary>
    /// Set param
    /// </summary>
    /// <param name="index">Parameter index</param>
    public override void SetParam(int index) {
      // Index 0 gives 50 and index 19, the last of the 20 presets, gives 240.
      info.Int1 = 50 + 10 * index;
    }
    /// <summary>
    /// Get param name
    /// </summary>
    /// <param name="language">Language</param>
    /// <param name="index">Index</param>
    /// <returns>Name</returns>
    public override string GetParamName(int language, int index) {
      // The preset is written into info.Int1 before its text is read, so asking for a name also
      // changes the filter's current setting.
      SetParam(index);
      return info.TextInt1(language, 1);
    }
    /// <summary>
    /// Apply filter
    /// </summary>
    /// <param name="srcImg"></param>
    /// <returns></returns>
    public override unsafe Bitmap Apply(Bitmap srcImg) {
      int width = srcImg.Width;
      int height = srcImg.Height;     
      // The gamma filter takes this filter's first integer as its own, so one slider drives both.
      gammaCorrection.info.Int1 = info.Int1;
      Bitmap oldJacket = null;
      // With Bool1 set, the blurred bitmap is gamma corrected in place; otherwise the gamma filter
      // builds a new bitmap straight from the source. Either way oldJacket is a new bitmap, and it
      // is disposed after the loop.
      if (info.Bool1) {
        oldJacket = edgePreservingBlur.Apply(srcImg);
        gammaCorrection.Apply(ref oldJacket); 
      } else {
        oldJacket = gammaCorrection.Apply(srcImg);
      }
      Bitmap res = (Bitmap)srcImg.Clone();
      BitmapData bitmap2Data = Utility.LockBits(res, width, height);
      BitmapData bitmap1Data = Utility.LockBits(oldJacket, width, height,
        ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
      // Row padding is taken from the read-only lock and added to both pointers, so both locked
      // bitmaps must share one stride.
      int tmp2 = bitmap1Data.Stride - width * 4;
      byte* bp1;
      byte* bp2;
      bp1 = (byte*)bitmap1Data.Scan0.ToPointer();
      bp2 = (byte*)bitmap2Data.Scan0.ToPointer();
      for (int y = 0; y < height; y++) {
        for (int x = 0; x < width; x++) {
          // A band is picked only when all three channels are under its limit. Bytes run B, G, R,
          // and the alpha byte of res keeps its cloned value. For example, a pixel with R 50, G
          // 100, B 30 misses the first band because of G. It lands in Color2 because every channel
          // is under 128.
          if (bp1[2] < 64 && bp1[1] < 64 && bp1[0] < 64) { //  98, 74, 30
            bp2[2] = info.Color1.R;
            bp2[1] = info.Color1.G;
            bp2[0] = info.Color1.B;
          } else if (bp1[2] < 128 && bp1[1] < 128 && bp1[0] < 128) { // 210, 178, 98
            bp2[2] = info.Color2.R;
            bp2[1] = info.Color2.G;
            bp2[0] = info.Color2.B;
          } else if (bp1[2] < 164 && bp1[1] < 164 && bp1[0] < 164) { // 238, 226, 116
            bp2[2] = info.Color3.R;
            bp2[1] = info.Color3.G;
            bp2[0] = info.Color3.B;
          } else if (bp1[2] < 192 && bp1[1] < 192 && bp1[0] < 192) {  // 242, 234, 150
            bp2[2] = info.Color4.R;
            bp2[1] = info.Color4.G;
            bp2[0] = info.Color4.B;
          } else {  // 255, 248, 224
            bp2[2] = info.Color5.R;
            bp2[1] = info.Color5.G;
            bp2[0] = info.Color5.B;
          }
          bp1 += 4;
          bp2 += 4;
        }
        bp1 += tmp2;
        bp2 += tmp2;
      }
      Utility.UnlockBits(res, bitmap2Data);
      Utility.UnlockBits(oldJacket, bitmap1Data);
      Utility.DisposeImage(ref oldJacket);

      // Columns 0 to width minus 2 of res are stretched over the full width, so a 100 pixel wide
      // image spreads 99 source columns over 100.
      Bitmap round = (Bitmap)res.Clone();
      Graphics gr = Graphics.FromImage(round);
      gr.DrawImage(res, new Rectangle(0, 0, res.Width, res.Height),
        0, 0, res.Width - 1, res.Height, GraphicsUnit.Pixel);
			gr.Dispose();
      Utility.DisposeImage(ref res);
      return ApplyBrush(srcImg, round);
    }
  }
}
