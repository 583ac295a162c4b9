/*
 * Builds a framed poster from a thresholded picture. ApplyEffect makes a canvas 20 percent larger,
 * filled with Color2, and centers the threshold image on it. It draws two shapes, loaded from CSV
 * sets 40 and 41, onto a bitmap inset by a border, keys out the second shape's color and lays that
 * bitmap over the canvas. Finally it reuses the second shape as an outline in Color5. When layers
 * are exported outside preview, each stage goes into layerInfo instead of onto the canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary {
  /// <summary>
  /// Class that implements the Coca Cola border.
  /// </summary>
  public class CocaCola2 : VectorThreshold {
    /// <summary>
    /// Create a copy of the filter
    /// </summary>
    /// <returns></returns>
    public override IFilter Clone() {
      return Clone(new CocaCola2());
    }

    /// <summary>
    /// Get the number of parameters
    /// </summary>
    /// <returns>n</returns>
    public override int GetParamCount() {
      return 20;
    }
    /// <summary>
    /// Set a parameter
    /// </summary>
    /// <param name="index"></param>
    public override void SetParam(int index) {
      // Presets step by 5, from 50 at index 0 to 145 at index 19.
      info.Int1 = 50+5 * index;
    }
    /// <summary>
    /// Get a parameter name
    /// </summary>
    /// <param name="language"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public override string GetParamName(int language, int index) {
      // Looking up a name leaves info.Int1 set to that preset.
      SetParam(index);
      return info.TextInt1(language, 1);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public CocaCola2()
      : base(EffectType.CocaCola2) {
      effectType = EffectType.CocaCola2;
      hasColorPalette = true;
      // The constructor and Init both end in InitParams, so this palette replaces whatever the
      // base class set.
      InitParams();
    }
    /// <summary>
    /// Initialize
    /// </summary>
    public override void Init() {
      base.Init();
      InitParams();
    }
    /// <summary>
    /// Initializie with default values
    /// </summary>
    private void InitParams() {
      // Slot 0 keeps its ColorParameter and only gets a new value, while slots 1 to 4 are replaced
      // outright.
      info.colorPar[0].Value = Color.Red;
      info.colorPar[1] = new ColorParameter(Color.White, LanguageItem.Color2);
      info.colorPar[2] = new ColorParameter(Color.FromArgb(14, 54, 20), LanguageItem.Color3);
      info.colorPar[3] = new ColorParameter(Color.FromArgb(90, 132, 90), LanguageItem.Color4);
      info.colorPar[4] = new ColorParameter(Color.FromArgb(255, 180, 116), LanguageItem.Color5);
    }
    /// <summary>
    /// Apply the effect on a vectorized image.
    /// </summary>
    /// <param name="srcImg">Source image.</param>
    /// <param name="thresholdImg">Thresholded image.</param>
    /// <param name="language">Current language.</param>
    /// <returns></returns>
    public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language) {
      layerInfo.Clear();
      // A 500 by 400 source gives a 600 by 480 canvas. The offset of one tenth of the source size,
      // 50 and 40, leaves equal margins on each side.
      Bitmap res = MyImage.NewImage(srcImg, (int)(srcImg.Width * 1.2), (int)(srcImg.Height * 1.2), info.Color2);
      if (exportLayers && !isPreview) {
        // A copy of the blank canvas is kept as the background layer before anything is drawn on
        // it.
        bgImg = (Bitmap) res.Clone();
      }
      using (Graphics gr = Graphics.FromImage(res)) {
        if (exportLayers && !isPreview) {
          layerInfo.Add(new LayerInfo((Bitmap)thresholdImg.Clone(), LP.Text(language, LanguageItem.Source), srcImg.Width / 10, srcImg.Height / 10, 0f, 100));
        } else {
          gr.DrawImage(thresholdImg, new Rectangle(srcImg.Width / 10, srcImg.Height / 10, srcImg.Width, srcImg.Height),
                        0, 0, srcImg.Width, srcImg.Height, GraphicsUnit.Pixel);
        }
        // The border is the larger of 2 percent of width and height. A 600 by 480 canvas gives 12,
        // so bmp is 576 by 456 and the outline width below is 7.
        int borderSize = (int)Math.Max(0.02 * res.Width, 0.02 * res.Height);
        Bitmap bmp = MyImage.NewImage(res, res.Width - 2 * borderSize, res.Height - 2 * borderSize);
        Shape shape = new Shape();
        shape.OpenCSV(40);
        shape.Color1 = info.Color3;
        shape.Color2 = info.Color4;
        shape.Color3 = info.Color4;
        shape.Apply(ref bmp);
        // Shape set 41 is filled with the canvas color, and the color key below makes exactly
        // those pixels transparent, so the canvas shows through them.
        Color externLineColor = info.Color2;
        shape.OpenCSV(41);
        shape.Border = false;
        shape.Color1 = externLineColor;
        shape.Apply(ref bmp);
        using (ImageAttributes ia = new ImageAttributes()) {
          ia.SetColorKey(externLineColor,                // lower color bound
                         externLineColor);               // upper color bound
          if (exportLayers && !isPreview) {
            Bitmap resClip = MyImage.NewImage(res);
            using (Graphics gr2 = Graphics.FromImage(resClip)) {
              gr2.DrawImage(bmp, new Rectangle(borderSize, borderSize, bmp.Width, bmp.Height),
                 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, ia);
            }
            layerInfo.Add(new LayerInfo((Bitmap)resClip.Clone(), LP.Text(language, LanguageItem.Vector)+"2", 100));
          } else {
            gr.DrawImage(bmp, new Rectangle(borderSize, borderSize, bmp.Width, bmp.Height),
              0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, ia);
          }
        }

        // The shape still holds set 41 and is now drawn as an unfilled outline. Its Width and
        // Height are scaled by the ratio of bmp to canvas, plus one, to match the inset drawing.
        shape.BorderColor = info.Color5;
        shape.Border = true;
        shape.Fill = false;
        shape.BorderWidth = 1 + borderSize / 2;
        shape.Width = shape.Width * bmp.Width / res.Width + 1;
        shape.Height = shape.Height * bmp.Height / res.Height + 1;
        Utility.DisposeImage(ref bmp);
        if (exportLayers && !isPreview) {
          Bitmap resClip = MyImage.NewImage(res);
          shape.Apply(ref resClip);
          layerInfo.Add(new LayerInfo(resClip, LP.Text(language, LanguageItem.Vector) + "3", 100));
        } else {
          shape.Apply(ref res);
        }
      }
      return res;
    }
  }
}
