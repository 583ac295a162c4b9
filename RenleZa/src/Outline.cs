using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace RenleZa
{
    /// <summary>
    /// Outline: per channel, the spread of the values in a square of the given thickness round each
    /// pixel, measured between two percentiles set by the intensity, and inverted. Flat areas turn
    /// white and edges dark.
    /// </summary>
    public class Outline : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Outline;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_Thickness, 3, 1, 200, LanguageItem.Thickness, "px"),
                new IntParameter(LanguageItem.DESC_StrengthFilter, 50, 0, 100, LanguageItem.Intensity));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Outline());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Thickness 1..10, each with intensity 30 and then 60.
            info.Int1 = 1 + index / 2;
            info.Int2 = index % 2 == 0 ? 30 : 60;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        public Outline()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, r = info.Int1;
            int spread = Math.Max(0, Math.Min(100, info.Int2));
            int[] px = new int[w * h], dst = new int[w * h];
            BitmapData data = Utility.LockBits(srcImg, w, h, ImageLockMode.ReadOnly);
            for (int y = 0; y < h; y++) Marshal.Copy(data.Scan0 + y * data.Stride, px, y * w, w);
            Utility.UnlockBits(srcImg, data);

            // One histogram per channel over the window, slid along each row.
            int[][] hist = { new int[256], new int[256], new int[256] };
            for (int y = 0; y < h; y++)
            {
                foreach (int[] hc in hist) Array.Clear(hc, 0, 256);
                int y0 = Math.Max(0, y - r), y1 = Math.Min(h - 1, y + r), area = 0;
                for (int x = -r; x < w; x++)
                {
                    // The column entering on the right and the one leaving on the left.
                    area += Column(px, w, x + r, y0, y1, hist, 1) - Column(px, w, x - r - 1, y0, y1, hist, -1);
                    if (x < 0) continue;
                    int lo = area * (100 - spread) / 200, hi = area * (100 + spread) / 200, argb = px[y * w + x] & unchecked((int)0xFF000000);
                    for (int c = 0; c < 3; c++)
                    {
                        int[] hc = hist[c];
                        int v = 0, count = hc[0];
                        while (v < 255 && count <= lo) count += hc[++v];
                        int v1 = v;
                        while (v < 255 && count < hi) count += hc[++v];
                        argb |= (255 - (v - v1)) << (8 * c);
                    }
                    dst[y * w + x] = argb;
                }
            }

            Bitmap result = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            data = Utility.LockBits(result, w, h, ImageLockMode.WriteOnly);
            for (int y = 0; y < h; y++) Marshal.Copy(dst, y * w, data.Scan0 + y * data.Stride, w);
            Utility.UnlockBits(result, data);
            return ApplyBrush(srcImg, result);
        }

        /// <summary>
        /// Adds (sign 1) or removes (-1) column x of rows y0..y1 to the channel histograms; returns
        /// the number of pixels, 0 when x is outside the image.
        /// </summary>
        private static int Column(int[] px, int w, int x, int y0, int y1, int[][] hist, int sign)
        {
            if (x < 0 || x >= w) return 0;
            for (int y = y0; y <= y1; y++)
            {
                int c = px[y * w + x];
                hist[0][c & 255] += sign;
                hist[1][(c >> 8) & 255] += sign;
                hist[2][(c >> 16) & 255] += sign;
            }
            return y1 - y0 + 1;
        }
    }
}
