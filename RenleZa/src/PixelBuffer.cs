using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace RenleZa
{
	/// <summary>
	/// Copies a bitmap to and from a B, G, R, A byte array (4 bytes a pixel, rows without padding),
	/// plus the neighbourhood helpers the blur effects share.
	/// </summary>
	public static class PixelBuffer
	{
		public static byte[] Read(Bitmap bm)
		{
			int w = bm.Width, h = bm.Height;
			byte[] p = new byte[w * h * 4];
			BitmapData data = bm.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
				Marshal.Copy(data.Scan0 + y * data.Stride, p, y * w * 4, w * 4);
			bm.UnlockBits(data);
			return p;
		}

		/// <summary>
		/// Returns a new 32bpp ARGB bitmap of like's size and resolution holding p.
		/// </summary>
		public static Bitmap Write(byte[] p, Bitmap like)
		{
			int w = like.Width, h = like.Height;
			Bitmap bm = new Bitmap(w, h, PixelFormat.Format32bppArgb);
			// libgdiplus may report 0 dpi, which SetResolution rejects.
			if (like.HorizontalResolution > 0 && like.VerticalResolution > 0)
				bm.SetResolution(like.HorizontalResolution, like.VerticalResolution);
			BitmapData data = bm.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
				Marshal.Copy(p, y * w * 4, data.Scan0 + y * data.Stride, w * 4);
			bm.UnlockBits(data);
			return bm;
		}

		/// <summary>
		/// Adds the bilinear sample at (x, y), clamped to the image, to acc (B, G, R, A).
		/// </summary>
		public static void AddBilinear(byte[] p, int w, int h, double x, double y, double[] acc)
		{
			x = Utility.Clamp(x, 0, w - 1);
			y = Utility.Clamp(y, 0, h - 1);
			int x0 = (int)x, y0 = (int)y;
			int x1 = Math.Min(x0 + 1, w - 1), y1 = Math.Min(y0 + 1, h - 1);
			double fx = x - x0, fy = y - y0;
			int i00 = (y0 * w + x0) * 4, i10 = (y0 * w + x1) * 4, i01 = (y1 * w + x0) * 4, i11 = (y1 * w + x1) * 4;
			for (int c = 0; c < 4; c++)
				acc[c] += (p[i00 + c] * (1 - fx) + p[i10 + c] * fx) * (1 - fy) + (p[i01 + c] * (1 - fx) + p[i11 + c] * fx) * fy;
		}

		/// <summary>
		/// Mean over the (2r+1)x(2r+1) square around each value of a w x h plane; the border is
		/// extended, so a constant plane stays constant. Cost does not depend on r.
		/// </summary>
		public static double[] BoxMean(double[] a, int w, int h, int r)
		{
			double[] t = new double[a.Length], o = new double[a.Length];
			BoxLines(a, t, w, h, w, 1, r);
			BoxLines(t, o, h, w, 1, w, r);
			return o;
		}

		// Running mean along `lines` lines of n values; line l starts at l * lineStep, values are step apart.
		private static void BoxLines(double[] s, double[] d, int n, int lines, int lineStep, int step, int r)
		{
			double norm = 1.0 / (2 * r + 1);
			for (int l = 0; l < lines; l++)
			{
				int b = l * lineStep;
				double sum = 0;
				for (int k = -r; k <= r; k++)
					sum += s[b + Utility.Clamp(k, 0, n - 1) * step];
				for (int k = 0; k < n; k++)
				{
					d[b + k * step] = sum * norm;
					sum += s[b + Math.Min(k + r + 1, n - 1) * step] - s[b + Math.Max(k - r, 0) * step];
				}
			}
		}
	}
}
