/*
 * Maps a picture onto six flat tones. Apply gamma corrects the source, after an edge preserving
 * blur when the boolean option is on. It then tests each corrected pixel against five ascending
 * limits and writes the matching palette color, or the fixed sixth color, into a copy of the
 * source. The copy is redrawn from a one-column narrower source rectangle and handed, with the
 * source, to ApplyBrush. Init sets the parameters that Apply and the preset methods use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RenleZa;

namespace PopArtLibrary {
  /// <summary>
  /// Buddha 2
  /// </summary>
  public class Buddha2 : Filter {
    /// <summary>
    /// Initialize
    /// </summary>
    public override void Init() {
      effectType = EffectType.GautamaBuddha2;
      // Apply reads only the first integer, the first boolean and the five colors set here. Int1
      // goes to the gamma filter, and Bool1 switches the blur on.
      info.Initialize(effectType, false, false, true,
        // Ctrl	
        new IntParameter(LanguageItem.BlurSize, 80, 10, 500, LanguageItem.unit_De, ""),
        null, null, null,
        new BoolParameter(LanguageItem.FastMode, false, LanguageItem.faster),
        null, null, null,
        // Colors
        new ColorParameter(Color.FromArgb(0, 0, 0), LanguageItem.Color1),
        new ColorParameter(Color.FromArgb(98, 24, 25), LanguageItem.Color2),
        new ColorParameter(Color.FromArgb(216, 111, 56), LanguageItem.Color3),
        new ColorParameter(Color.FromArgb(218, 125, 68), LanguageItem.Color4),
        new ColorParameter(Color.FromArgb(232, 174, 124), LanguageItem.Color5));
    }
    /// <summary>
    /// Create a copy of the filter
    /// </summary>
    /// <returns></returns>
    public override IFilter Clone() {
      return Clone(new Buddha2());
    }
    /// <summary>
    /// This is the tone for pixels at or past every limit. It is not a color parameter in info, so
    /// only this initializer sets it.
    /// </summary>
    Color color6 = Color.FromArgb(251, 235, 209);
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
    public Buddha2() {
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
      // Presets run from 50 at index 0 to 240 at index 19, in steps of 10.
      info.Int1 = 50 + 10 * index;
    }
    /// <summary>
    /// Get param name
    /// </summary>
    /// <param name="language">Language</param>
    /// <param name="index">Index</param>
    /// <returns>Name</returns>
    public override string GetParamName(int language, int index) {
      // Reading a preset's name leaves info.Int1 set to that preset.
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
      // The gamma filter reuses this filter's first integer, so one slider drives both.
      gammaCorrection.info.Int1 = info.Int1;
      Bitmap oldJacket = null;
      // oldJacket always ends up as a new bitmap owned by this method: the blurred image corrected
      // in place, or a corrected copy of the source.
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
      // The padding comes from the read-only lock but advances both pointers, so both bitmaps must
      // have the same stride.
      int tmp2 = bitmap1Data.Stride - width * 4;
      byte* bp1;
      byte* bp2;
      bp1 = (byte*)bitmap1Data.Scan0.ToPointer();
      bp2 = (byte*)bitmap2Data.Scan0.ToPointer();
      for (int y = 0; y < height; y++) {
        for (int x = 0; x < width; x++) {
          // The limits are 50, 100, 114, 128 and 160, and a pixel takes a band only when all three
          // channels are under its limit. R 120, G 110, B 105 fails 114 because of R, passes 128,
          // and gets Color4. Any channel at 160 or above sends the pixel to color6.
          if (bp1[2] < 50 && bp1[1] < 50 && bp1[0] < 50) { // 0, 0, 0
            bp2[2] = info.Color1.R;
            bp2[1] = info.Color1.G;
            bp2[0] = info.Color1.B;
          } else if (bp1[2] < 100 && bp1[1] < 100 && bp1[0] < 100) { // 98, 24, 25
            bp2[2] = info.Color2.R;
            bp2[1] = info.Color2.G;
            bp2[0] = info.Color2.B;
          } else if (bp1[2] < 114 && bp1[1] < 114 && bp1[0] < 114) { // 216, 111, 56
            bp2[2] = info.Color3.R;
            bp2[1] = info.Color3.G;
            bp2[0] = info.Color3.B;
          } else if (bp1[2] < 128 && bp1[1] < 128 && bp1[0] < 128) {  // 218, 125, 68
            bp2[2] = info.Color4.R;
            bp2[1] = info.Color4.G;
            bp2[0] = info.Color4.B;
          } else if (bp1[2] < 160 && bp1[1] < 160 && bp1[0] < 160) {  // 232, 174, 124
            bp2[2] = info.Color5.R;
            bp2[1] = info.Color5.G;
            bp2[0] = info.Color5.B;
          } else {  // 251, 235, 209
            bp2[2] = color6.R;
            bp2[1] = color6.G;
            bp2[0] = color6.B;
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

      // Columns 0 to width minus 2 of res are stretched across the full width of the clone, for
      // example 99 columns over 100.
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
