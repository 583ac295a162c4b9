/*
 * Marks a picture with either text or a picture pattern. In text mode, Apply draws textTool's text
 * at one of nine anchor positions and then embosses it into the pixels, paints it solid, or alpha
 * blends it, depending on relief and amount. In picture mode, the Image setter stores a copy and
 * embosses it. UpdateTexture caches either the embossed or the plain copy as a color array, which
 * Apply adds to the source pixels, tiled or placed at the anchor. The Angle, Relief and Image
 * setters keep the cached bitmaps and texture in step, so changes should go through them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary {
  /// <summary>
  /// Add a Watermark image
  /// </summary>
  public class Watermark : Filter {
    /// <summary>
    /// Color amount: 0=no effect, 255=very intense
    /// </summary>
    private int amount;
    /// <summary>
    /// Relief effect on or off
    /// </summary>
    public bool relief;
    /// <summary>
    /// tile or not
    /// </summary>
    private bool tile;
    /// <summary>
    /// anchor position: 0-8, 4 is center;
    /// </summary>
    private int anchor;
    /// <summary>
    /// Use an Image as source for the watermark
    /// </summary>
    private bool useImage;
    /// <summary>
    /// Original image from which to create a filtered image.
    /// </summary>
    private Bitmap orgImage = null;
    /// <summary>
    /// Embossed source image.
    /// </summary>
    private Bitmap image = null;
    /// <summary>
    /// Color texture array
    /// </summary>
    private Color[,] texture;
    /// <summary>
    /// Emboss filter object.
    /// </summary>
    private Emboss emboss;
    /// <summary>
    /// Text tool object.
    /// </summary>
    public TextTool textTool = null;
    /// <summary>
    /// Initialize
    /// </summary>
    public override void Init() {
      effectType = EffectType.Watermark;
      emboss = new Emboss(0);
      textTool = new TextTool(Color.Black, Color.White, 0f, null);
      textTool.FamilyName = Fonts.ArialFontFamilyName;
      textTool.TextSize = 48;
      textTool.Bold = true;
      textTool.Text = "Watermark";
      // Both values go straight into the fields, skipping the Amount range check and the Relief
      // texture refresh.
      amount = 30; relief = true;
      // Angle is set after emboss exists because its setter writes into emboss. With no picture
      // stored yet, the setter only records the angle.
      Angle = 45;
      Tile = false;
      Anchor = 4;
      UseImage = false;
    }
    /// <summary>
    /// Create a copy of the filter
    /// </summary>
    /// <returns></returns>
    public override IFilter Clone() {
      // The copy constructor makes new bitmaps with Clone and new Emboss and TextTool objects from
      // this instance's ones.
      return new Watermark(this);
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public Watermark() {
      Init();
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public Watermark(Watermark watermark) {
      effectType = EffectType.Watermark;
      if (watermark.orgImage != null) {
        orgImage = (Bitmap)watermark.orgImage.Clone();
      }
      if (watermark.image != null) {
        image = (Bitmap)watermark.image.Clone();
      }
      if (watermark.emboss != null) {
        emboss = new Emboss(watermark.emboss);
      }
      if (watermark.textTool != null) {
        textTool = new TextTool(watermark.textTool);
      }
      // The angle travels inside the copied emboss filter, so it is not set again. UpdateTexture
      // at the end rebuilds the color array from the copied bitmaps.
      amount = watermark. Amount;
      relief = watermark.Relief;
      Tile = watermark.Tile;
      Anchor = watermark.Anchor;
      UseImage = watermark.UseImage;
      UpdateTexture();
    }
    /// <summary>
    /// Dispose the filter 
    /// </summary>
    public override void Dispose() {
      // Releases the stored picture copy and its embossed version.
      Utility.DisposeImage(ref orgImage);
      Utility.DisposeImage(ref image);
     }
    /// <summary>
    /// Amount / Intensity
    /// </summary>
    public int Amount {
      get { return amount; }
      set {
        // Out-of-range values are ignored rather than clamped, so setting 300 leaves the old
        // amount.
        if (amount != value && value >= 0 && value <= 255) {
          amount = value;
        }
      }
    }
    /// <summary>
    /// Angle
    /// </summary>
    public int Angle {
      get {
        return emboss.info.Int1;
      }
      set {
        // The embossed image is always dropped. When a picture is stored, it is rebuilt at the new
        // angle with a fresh texture; otherwise only the angle changes.
        emboss.info.Int1 = value;
        Utility.DisposeImage(ref image);
        if (orgImage!=null) {
          image = emboss.Apply(orgImage);
          UpdateTexture();
        }
      }
    }
    /// <summary>
    /// Relief effect
    /// </summary>
    public bool Relief {
      get {
        return relief;
      }
      set {
        // Switching relief swaps the texture source between the embossed picture and the plain
        // one.
        if (relief != value) {
          relief = value;
          UpdateTexture();
        }
      }
    }
    /// <summary>
    /// Titling or not
    /// </summary>
    public bool Tile {
      get {
        return tile;
      }
      set {
        tile = value;
      }
    }
    /// <summary>
    /// Anchor
    /// </summary>
    public int Anchor {
      get {
        return anchor;
      }
      set {
        anchor = value;
      }
    }
    /// <summary>
    /// Use Image
    /// </summary>
    public bool UseImage {
      get {
        return useImage;
      }
      set {
        useImage = value;
      }
    }
    /// <summary>
    /// Watermark mask Image
    /// </summary>
    public Bitmap Image {
      get {
        // Returns the stored copy itself, not a new one.
        return orgImage;
      }
      set {
        try {
          // dispose
          Utility.DisposeImage(ref orgImage);
          Utility.DisposeImage(ref image);
          // copy new image
          orgImage = MyImage.Clone(value);
          image = emboss.Apply(orgImage);
          UpdateTexture();
        } catch (Exception ex) {
          MyMsgBox.ErrorBoxDev(ex);
        }
      }
    }
    /// <summary>
    /// Get the color texture
    /// </summary>
    private void UpdateTexture() {
      // Every pixel of the chosen bitmap is copied into a Color array for Apply to read. If that
      // bitmap is null, the method returns and any earlier texture stays in place.
      if (relief) {
        if (image == null) {
          return;
        }
        texture = null;
        texture = new Color[image.Width, image.Height];
        for (int y = 0; y < image.Height; y++) {
          for (int x = 0; x < image.Width; x++) {
            texture[x, y] = Utility.GetPixel(image, x, y);
          }
        }
      } else {
        if (orgImage == null) {
          return;
        }
        texture = null;
        texture = new Color[orgImage.Width, orgImage.Height];
        for (int y = 0; y < orgImage.Height; y++) {
          for (int x = 0; x < orgImage.Width; x++) {
            texture[x, y] = Utility.GetPixel(orgImage, x, y);
          }
        }
      }
    }
    /// <summary>
    /// Apply the filter.
    /// </summary>
    /// <param name="srcImg">Image to filter.</param>
    /// <returns>Destination image.</returns>
    public override unsafe Bitmap Apply(Bitmap srcImg) {
      Bitmap res = (Bitmap)srcImg.Clone();
      int width = srcImg.Width;
      int height = srcImg.Height;
      try {
        // Text
        if (!useImage && textTool!=null) {
          // Horizontal
          if (anchor == 0 || anchor == 3 || anchor == 6) {
            // Anchors form a 3 by 3 grid read row by row. The column (0, 3, 6 left; 1, 4, 7
            // center; 2, 5, 8 right) sets Alignment, and the row sets LineAlignment below. A value
            // outside 0 to 8 leaves the previous alignments.
            textTool.Alignment = StringAlignment.Near;
          } else if (anchor == 1 || anchor == 4 || anchor == 7) {
            textTool.Alignment = StringAlignment.Center;
          } else if (anchor == 2 || anchor == 5 || anchor == 8) {
            textTool.Alignment = StringAlignment.Far;
          }
          // Vertical
          if (anchor == 0 || anchor == 1 || anchor == 2) {
            textTool.LineAlignment = StringAlignment.Near;
          } else if (anchor == 3 || anchor == 4 || anchor == 5) {
            textTool.LineAlignment = StringAlignment.Center;
          } else if (anchor == 6 || anchor == 7 || anchor == 8) {
            textTool.LineAlignment = StringAlignment.Far;
          }
          if (relief) {
            // Textmask
            textTool.DropShadow = textTool.Background = false;
            Bitmap srcMask = MyImage.NewImage(srcImg, Color.White);
            Graphics g = Graphics.FromImage(srcMask);
            textTool.Draw(g, new RectangleF(0, 0, srcMask.Width, srcMask.Height), null);
            g.Dispose();
            g = null;
            Bitmap tmp = srcMask;
            // The embossed result replaces the mask, and the plain mask is disposed.
            srcMask = emboss.Apply(tmp);
            Utility.DisposeImage(ref tmp);
            // Apply embossed color texture
            BitmapData resData = Utility.LockBits(res, width, height, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // This padding comes from the result lock but advances both pointers, so both bitmaps
            // must share one stride.
            int misComputationReso = resData.Stride - width * 4;
            byte* sp = (byte*)srcData.Scan0.ToPointer();
            byte* rp = (byte*)resData.Scan0.ToPointer();
            for (int y = 0; y < height; y++) {
              for (int x = 0; x < width; x++) {
                Color mask = Utility.GetPixel(srcMask, x % srcMask.Width, y % srcMask.Height);
                // Each channel moves by (mask minus 128) times amount over 100, so mid-gray leaves
                // the pixel unchanged. With amount 30, a mask value of 200 adds 21, turning 100
                // into 121. A mask value of 60 subtracts 20.
                rp[2] = Utility.Byte(((mask.R - 128) * amount / 100 + sp[2]));
                rp[1] = Utility.Byte(((mask.G - 128) * amount / 100 + sp[1]));
                rp[0] = Utility.Byte(((mask.B - 128) * amount / 100 + sp[0]));
                sp += 4;
                rp += 4;
              }
              sp += misComputationReso;
              rp += misComputationReso;
            }
            Utility.UnlockBits(res, resData);
            Utility.UnlockBits(srcImg, srcData);
            Utility.DisposeImage(ref srcMask);
          
          } else if (amount == 255) {  // draw text without alpha blend
            // At amount 255 the text is painted straight onto the result with no blending.
            Graphics g = Graphics.FromImage(res);
            textTool.Draw(g, new RectangleF(0, 0, res.Width, res.Height), null);
            g.Dispose();
            g = null;
          } else {  // text with alpha blend
            Bitmap b = MyImage.NewImage(srcImg);         // Black text image
            Graphics g = Graphics.FromImage(b);
            textTool.Draw(g, new RectangleF(0, 0, b.Width, b.Height), null);
            g.Dispose();
            g = null;
            // Amount is rescaled from 0 to 255 onto 0 to 100 for the blend: 30 gives 11 after
            // truncation, and 128 gives 50.
            ImageAttributes ia = MyGraphics.GetImageAttributes((int)(amount/2.55f));   // Alpha blend
            g = Graphics.FromImage(res);
            g.DrawImage(b, new Rectangle(0, 0, res.Width, res.Height), 0, 0, b.Width, b.Height, GraphicsUnit.Pixel, ia);
            g.Dispose();
            g = null;
            Utility.DisposeImage(ref b);
            ia.Dispose();
            ia = null;
          }
          // Text mode always ends here. The picture texture below is used only when UseImage is
          // set or there is no text tool.
          return res;

        } else if (amount == 0 || image == null || texture == null) {
          // With a zero amount, no embossed picture or no texture, the unchanged copy is returned.
          return res;
        }
        // Apply color texture
        BitmapData bitmap2Data = Utility.LockBits(res, width, height, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        BitmapData bitmap1Data = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        int tmp1 = bitmap1Data.Stride - width * 4;
        byte* bp1 = (byte*)(void*)bitmap1Data.Scan0;
        byte* bp2 = (byte*)(void*)bitmap2Data.Scan0;
        // Tiling
        if (tile) {
          for (int y = 0; y < height; y++) {
            for (int x = 0; x < width; x++) {
              // Tiling repeats the texture from the top-left corner by wrapping coordinates with
              // the embossed image's size, using the same channel shift as the text relief.
              Color color2 = texture[x % image.Width, y % image.Height];
              bp2[2] = Utility.Byte(((color2.R - 128) * amount / 100 + bp1[2]));
              bp2[1] = Utility.Byte(((color2.G - 128) * amount / 100 + bp1[1]));
              bp2[0] = Utility.Byte(((color2.B - 128) * amount / 100 + bp1[0]));
              bp1 += 4;
              bp2 += 4;
            }
            bp1 += tmp1;
            bp2 += tmp1;
          }
          // No Tiling
        } else {
          int offsetx = 0;
          int offsety = 0;
          int displayedWidth = width;
          int displayedHeight = height;
          // Offset image with no tile
          if (width > texture.GetLength(0)) {
            // When the image is wider than the texture, the texture sits in a window whose left
            // edge follows the anchor column. For width 800 and texture width 300, the leftover is
            // 500, so left anchors give 0, center ones 250 and right ones 500. Unknown anchors are
            // centered.
            displayedWidth = texture.GetLength(0);
            int outsideSize = (width - displayedWidth) / 2;
            int outsideSize2 = width - displayedWidth;
            if (anchor == 0) {
              offsetx = 0;
            } else if (anchor == 1) {
              offsetx = outsideSize;
            } else if (anchor == 2) {
              offsetx = outsideSize2;
            } else if (anchor == 3) {
              offsetx = 0;
            } else if (anchor == 4) {
              offsetx = outsideSize;
            } else if (anchor == 5) {
              offsetx = outsideSize2;
            } else if (anchor == 6) {
              offsetx = 0;
            } else if (anchor == 7) {
              offsetx = outsideSize;
            } else if (anchor == 8) {
              offsetx = outsideSize2;
            } else {
              offsetx = outsideSize;
            }
          }
          if (height > texture.GetLength(1)) {
            // Vertical placement follows the anchor row the same way: 0 to 2 top, 3 to 5 middle, 6
            // to 8 bottom, and anything else middle.
            displayedHeight = texture.GetLength(1);
            int outsideSizeV = (height - displayedHeight) / 2;
            int outsideSize2V = height - displayedHeight;
            if (anchor == 0) {
              offsety = 0;
            } else if (anchor == 1) {
              offsety = 0;
            } else if (anchor == 2) {
              offsety = 0;
            } else if (anchor == 3) {
              offsety = outsideSizeV;
            } else if (anchor == 4) {
              offsety = outsideSizeV;
            } else if (anchor == 5) {
              offsety = outsideSizeV;
            } else if (anchor == 6) {
              offsety = outsideSize2V;
            } else if (anchor == 7) {
              offsety = outsideSize2V;
            } else if (anchor == 8) {
              offsety = outsideSize2V;
            } else {
              offsety = outsideSizeV;
            }
          }
          // xt and yt count only pixels inside the window, so the texture starts at its own origin
          // at the window's corner. Pixels outside the window keep their cloned source values.
          // When the image is no larger than the texture, the window covers the whole image.
          int yt = 0;
          for (int y = 0; y < height; y++) {
            bool isInY = (y >= offsety && y < offsety + displayedHeight);
            int xt = 0;
            for (int x = 0; x < width; x++, bp1 += 4, bp2 += 4) {
              if ((x >= offsetx && x < offsetx + displayedWidth) && isInY) {
                Color color3 = texture[xt % image.Width, yt % image.Height];
                bp2[2] = Utility.Byte(((color3.R - 128) * amount / 100 + bp1[2]));
                bp2[1] = Utility.Byte(((color3.G - 128) * amount / 100 + bp1[1]));
                bp2[0] = Utility.Byte(((color3.B - 128) * amount / 100 + bp1[0]));
                xt++;
              }
            }
            if (isInY) {
              yt++;
            }
            bp1 += tmp1;
            bp2 += tmp1;
          }
        }
        Utility.UnlockBits(res, bitmap2Data);
        Utility.UnlockBits(srcImg, bitmap1Data);
      } catch (Exception ex) {
        // Errors are reported and swallowed, and the result is returned in whatever state it
        // reached.
        MyMsgBox.ErrorBoxDev(ex);
      }
      return res;
    }
  }
}
