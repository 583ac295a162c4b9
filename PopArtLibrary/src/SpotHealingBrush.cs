/*
 * Fills part of an image from the colors around it, using a mask in which a red byte of 255 marks
 * pixels to sample from. A first scan collects mask-255 pixels that touch any other pixel, and a
 * second scan recolors every non-255 pixel from a distance-weighted mix of those samples, blended
 * with its own color according to the first integer parameter. MaskImage must be set to a bitmap
 * the size of the source before Apply, or Apply returns an unchanged copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
  public class SpotHealingBrush : Filter
  {
    public override void Init()
    {
      this.effectType = EffectType.SPOTHEALINGBRUSH;
      info.Initialize(effectType, false, false, true, new IntParameter(LanguageItem.BRUSH_SIZE, 75, 0, 100));
    }
    public override IFilter Clone()
    {
      return Clone(new SpotHealingBrush());
    }
    public SpotHealingBrush()
    {
      Init();
    }

    private Bitmap mskImg;
    public Bitmap MaskImage
    {
      set
      {
        mskImg = value;
      }
    }
    unsafe public override Bitmap Apply(Bitmap srcImg)
    {
      // A missing or differently sized mask yields a plain copy; otherwise result is edited in
      // place and the mask bitmap stays locked until the end.
      if (mskImg == null || mskImg.Width != srcImg.Width || mskImg.Height != srcImg.Height)
        return (Bitmap)srcImg.Clone();
      int w = srcImg.Width;
      int h = srcImg.Height;
      Bitmap result = (Bitmap)srcImg.Clone();
      BitmapData srcData = Utility.LockBits(result, w, h);
      BitmapData mskData = mskImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
      

      int scanlineSrc = srcData.Stride - w * 4;
      byte* src = (byte*)srcData.Scan0.ToPointer(), pSrc = src;
      byte* mask = (byte*)mskData.Scan0.ToPointer(), pMask = mask;
      List<Point> pixels = new List<Point>();
      // pix marks pixels already tested as neighbours, so each boundary pixel is added once even
      // when it touches several target pixels. offY holds the column and offX the row, stored as X
      // and Y of the Point.
      bool[,] pix = new bool[w, h];

      for (int y = 0; y < h; y++)
      {
        for (int x = 0; x < w; x++)
        {

          // Only the eight neighbours of a pixel whose mask red byte is not 255 are checked; those
          // with red 255 become samples.
          if (pMask[2] != 255)
          {
            for (int i = -1; i < 2; i++)
            {
              for (int j = -1; j < 2; j++)
              {
                if (i != 0 || j != 0)
                {
                  int offY = x + i;
                  int offX = y + j;
                  if (offY >= 0 && offY < w && offX >= 0 && offX < h && pix[offY, offX] == false)
                  {
                    if ((mask + offX * mskData.Stride + offY*4)[2] == 255)
                    {
                      pixels.Add(new Point(offY, offX));
                    }
                    pix[offY, offX] = true;
                  }
                }
              }
            }
          }
          pMask += 4;
        }
        pMask += scanlineSrc;
      }
      
      int sizePix = pixels.Count;
      // With no samples there is nothing to copy from, so both bitmaps are unlocked and the copy
      // goes back unchanged.
      if (sizePix == 0)
      {
        Utility.UnlockBits(result, srcData);
        Utility.UnlockBits(mskImg, mskData);
        return result;
      }
      double[] rValues = new double[sizePix];
      double[] gValues = new double[sizePix];
      double[] bValues = new double[sizePix];
      double rMean = 0;
      double gMean = 0;
      double bMean = 0;
      double r = 0, g = 0, b = 0, dis = 0, dist = 0;
      for (int i = 0; i < sizePix; i++)
      {
        byte* p = src + pixels[i].Y * srcData.Stride + 4 * pixels[i].X;
        rValues[i] = p[2];
        gValues[i] = p[1];
        bValues[i] = p[0];
        rMean += p[2];
        gMean += p[1];
        bMean += p[0];
      }
      rMean /= sizePix;
      gMean /= sizePix;
      bMean /= sizePix;

      pSrc = src;
      pMask = mask;
      for (int y = 0; y < h; y++)
      {
        for (int x = 0; x < w; x++)
        {
          if (pMask[2] != 255)
          {
            r = g = b = dist = 0;
            double minDist = 100000;
            for (int i = 0; i < sizePix; i++)
            {
              double dx = Math.Abs(pixels[i].X - x);
              double dy = Math.Abs(pixels[i].Y - y);
              double d = dx * dx + dy * dy;
              if (d < minDist) minDist = d;
              // The weight is |dx - dy| divided by the cube of the squared distance d, so it falls
              // off steeply: dx 2, dy 0 gives 2 / 64 = 0.03125. Samples exactly diagonal from the
              // pixel weigh 0 and are skipped; d is never 0, since a sample has mask red 255 and
              // the current pixel does not.
              dis = (Math.Abs(dx - dy)) / d / d / d * 1;
              if (dis > 0)
              {
                r += rValues[i] * dis;
                g += gValues[i] * dis;
                b += bValues[i] * dis;
                dist += dis;
              }
            }
            if (dist > 0)
            {
              double rr = r / dist, gr = g / dist, br = b / dist;
              
              // At a parameter value of 100 the weighted mean replaces the pixel outright.
              if (info.Int1 == 100)
              {
                pSrc[2] = (byte)rr;
                pSrc[1] = (byte)gr;
                pSrc[0] = (byte)br;
              }
              else
              {
                double rSrc = (double)pSrc[2], gSrc = (double)pSrc[1], bSrc = (double)pSrc[0];
                // Otherwise the mean is first mixed with the pixel's own color by the nearest
                // squared distance minDist: at minDist 5 both count equally, and farther pixels
                // lean toward the mean.
                double rN = (minDist * rr + 5.0 * rSrc) / (minDist + 5.0), gN = (minDist * gr + 5.0 * gSrc) / (minDist + 5.0), bN = (minDist * br + 5.0 * bSrc) / (minDist + 5.0);
                double rd = Math.Abs(rSrc - rN), gd = Math.Abs(gSrc - gN), bd = Math.Abs(bSrc - bN);
                // The final color weighs the original by 6.93 and the mixed color by the parameter
                // times their color distance; with parameter 50 and distance 20, bc is 10 and the
                // result is (6.93 * src + 10 * mixed) / 16.93. A parameter of 0 leaves the pixel
                // unchanged.
                double rc = 6.93, bc = info.Int1 / 100.0 * Math.Sqrt(rd * rd + gd * gd + bd * bd);
                dist = rc + bc;
                pSrc[2] = (byte)((rc * rSrc + bc * rN) / dist);
                pSrc[1] = (byte)((rc * gSrc + bc * gN) / dist);
                pSrc[0] = (byte)((rc * bSrc + bc * bN) / dist);
              }
            }
          }
          pSrc += 4;
          pMask += 4;
        }
        pSrc += scanlineSrc;
        pMask += scanlineSrc;
      }

     Utility.UnlockBits(result, srcData);
      Utility.UnlockBits(mskImg, mskData);
      return result;
    }
  }

}
