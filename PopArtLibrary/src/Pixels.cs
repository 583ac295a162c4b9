using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Pixel helpers shared by the effects of this library: 32 bpp images as ARGB int arrays, a
    /// resampling map, smooth noise and colour mixing.
    /// </summary>
    internal static class Pixels
    {
        public static int[] Read(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height;
            int[] px = new int[w * h];
            BitmapData data = Utility.LockBits(bmp, w, h, ImageLockMode.ReadOnly);
            for (int y = 0; y < h; y++) Marshal.Copy(data.Scan0 + y * data.Stride, px, y * w, w);
            Utility.UnlockBits(bmp, data);
            return px;
        }

        public static Bitmap ToBitmap(int[] px, int w, int h)
        {
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            BitmapData data = Utility.LockBits(bmp, w, h, ImageLockMode.WriteOnly);
            for (int y = 0; y < h; y++) Marshal.Copy(px, y * w, data.Scan0 + y * data.Stride, w);
            Utility.UnlockBits(bmp, data);
            return bmp;
        }

        /// <summary>
        /// A w x h image whose pixel (x, y) is src sampled bilinearly at map(x, y). Points outside
        /// src repeat its edge, or are transparent when clamp is false.
        /// </summary>
        public static unsafe Bitmap Map(Bitmap src, int w, int h, bool clamp, Func<int, int, PointF> map)
        {
            int sw = src.Width, sh = src.Height;
            Bitmap dst = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            BitmapData sd = Utility.LockBits(src, sw, sh, ImageLockMode.ReadOnly);
            BitmapData dd = Utility.LockBits(dst, w, h, ImageLockMode.WriteOnly);
            for (int y = 0; y < h; y++)
            {
                byte* d = (byte*)dd.Scan0 + y * dd.Stride;
                for (int x = 0; x < w; x++, d += 4)
                {
                    PointF p = map(x, y);
                    // Rounds values a hair off a pixel centre, so quarter turns copy pixels exactly.
                    double px = Snap(p.X), py = Snap(p.Y);
                    if (!clamp && (px < -0.5 || py < -0.5 || px > sw - 0.5 || py > sh - 0.5))
                        *(int*)d = 0;
                    else
                        Filter.ClampBilinear(sw, sh, px, py, d, (byte*)sd.Scan0, sd.Stride);
                }
            }
            Utility.UnlockBits(src, sd);
            Utility.UnlockBits(dst, dd);
            return dst;
        }

        private static double Snap(double v)
        {
            double r = Math.Round(v);
            return Math.Abs(v - r) < 1e-3 ? r : v;
        }

        /// <summary>
        /// Smooth value noise in 0..1 with features of about cell pixels: random values on a grid
        /// of that spacing, blended with a smoothstep.
        /// </summary>
        public static float[] Noise(int w, int h, double cell, Random rand)
        {
            cell = Math.Max(1, cell);
            int gw = (int)(w / cell) + 2, gh = (int)(h / cell) + 2;
            float[] grid = new float[gw * gh], n = new float[w * h];
            for (int i = 0; i < grid.Length; i++) grid[i] = (float)rand.NextDouble();
            for (int y = 0; y < h; y++)
            {
                double fy = y / cell;
                int gy = (int)fy;
                double ty = Smooth(fy - gy);
                for (int x = 0; x < w; x++)
                {
                    double fx = x / cell;
                    int gx = (int)fx, k = gy * gw + gx;
                    double tx = Smooth(fx - gx);
                    double top = grid[k] + (grid[k + 1] - grid[k]) * tx;
                    double bottom = grid[k + gw] + (grid[k + gw + 1] - grid[k + gw]) * tx;
                    n[y * w + x] = (float)(top + (bottom - top) * ty);
                }
            }
            return n;
        }

        /// <summary>
        /// Octaves of Noise from size pixels down to 2, each weighted by persistence times the last.
        /// The sum is scaled back to 0..1.
        /// </summary>
        public static float[] Fractal(int w, int h, double size, double persistence, Random rand)
        {
            float[] sum = new float[w * h];
            double weight = 1, total = 0;
            for (double cell = Math.Max(2, size); cell >= 2; cell /= 2, weight *= persistence)
            {
                float[] n = Noise(w, h, cell, rand);
                for (int i = 0; i < sum.Length; i++) sum[i] += (float)(n[i] * weight);
                total += weight;
            }
            for (int i = 0; i < sum.Length; i++) sum[i] = (float)(sum[i] / total);
            return sum;
        }

        private static double Smooth(double t)
        {
            return t * t * (3 - 2 * t);
        }

        /// <summary>
        /// c1 to c2 by t in 0..1, alpha included, as an ARGB int.
        /// </summary>
        public static int Mix(Color c1, Color c2, double t)
        {
            t = Math.Max(0, Math.Min(1, t));
            return Color.FromArgb((int)(c1.A + (c2.A - c1.A) * t + 0.5), (int)(c1.R + (c2.R - c1.R) * t + 0.5),
                (int)(c1.G + (c2.G - c1.G) * t + 0.5), (int)(c1.B + (c2.B - c1.B) * t + 0.5)).ToArgb();
        }
    }
}
