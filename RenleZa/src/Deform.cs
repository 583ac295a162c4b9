using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace RenleZa {
	/// <summary>
	/// Displacement filters: each destination pixel (x, y) is read from a source position given by
	/// a map of the destination's size, and the Liquify deformation map they share.
	/// </summary>
	public static class Deform {
		/// <summary>
		/// Whole-pixel offsets: dst(x, y) = src(x + map[x, y].X, y + map[x, y].Y).
		/// </summary>
		public static Bitmap OffsetFilter(Bitmap src, Point[,] map) {
			return Remap(src, map, true);
		}

		/// <summary>
		/// Whole-pixel positions: dst(x, y) = src(pos[x, y]).
		/// </summary>
		public static Bitmap OffsetFilterAbs(Bitmap src, Point[,] pos) {
			return Remap(src, pos, false);
		}

		public static Bitmap OffsetFilterAntiAlias(Bitmap src, double[,,] pos, bool transparent) {
			return OffsetFilterAntiAlias(src, pos, InterpolationMode.Bilinear, transparent);
		}

		/// <summary>
		/// Fractional positions pos[x, y, 0..1], sampled bilinear or (for the bicubic modes)
		/// bicubic. With transparent, positions outside the source give transparent pixels;
		/// otherwise they are clamped to its edge.
		/// </summary>
		public static unsafe Bitmap OffsetFilterAntiAlias(Bitmap src, double[,,] pos, InterpolationMode mode, bool transparent) {
			int w = pos.GetLength(0), h = pos.GetLength(1);
			int sw = src.Width, sh = src.Height;
			bool bicubic = mode == InterpolationMode.Bicubic || mode == InterpolationMode.HighQualityBicubic;
			Bitmap dst = NewBitmap(src, w, h);
			BitmapData srcData = src.LockBits(new Rectangle(0, 0, sw, sh), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dst.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			byte* s = (byte*)srcData.Scan0;
			int st = srcData.Stride;
			for (int y = 0; y < h; y++) {
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, d += 4) {
					double fx = pos[x, y, 0], fy = pos[x, y, 1];
					if (transparent && (fx < 0 || fy < 0 || fx > sw - 1 || fy > sh - 1)) {
						*(int*)d = 0;
						continue;
					}
					fx = Math.Max(0, Math.Min(sw - 1, fx));
					fy = Math.Max(0, Math.Min(sh - 1, fy));
					int x0 = (int)fx, y0 = (int)fy;
					double tx = fx - x0, ty = fy - y0;
					byte* p00 = Pixel(s, st, sw, sh, x0, y0), p10 = Pixel(s, st, sw, sh, x0 + 1, y0);
					byte* p01 = Pixel(s, st, sw, sh, x0, y0 + 1), p11 = Pixel(s, st, sw, sh, x0 + 1, y0 + 1);
					for (int c = 0; c < 4; c++) {
						double v = 0;
						if (bicubic) {
							for (int j = -1; j <= 2; j++)
								for (int i = -1; i <= 2; i++)
									v += CatmullRom(i - tx) * CatmullRom(j - ty) * Pixel(s, st, sw, sh, x0 + i, y0 + j)[c];
						} else {
							v = (1 - ty) * ((1 - tx) * p00[c] + tx * p10[c]) + ty * ((1 - tx) * p01[c] + tx * p11[c]);
						}
						d[c] = (byte)Math.Max(0, Math.Min(255, Math.Round(v)));
					}
				}
			}
			src.UnlockBits(srcData);
			dst.UnlockBits(dstData);
			return dst;
		}

		/// <summary>
		/// The map's position at (x, y), interpolated between its four nearest entries; x and y are
		/// clamped into the map first.
		/// </summary>
		public static double[] ClampBilinear(double x, double y, double[,,] map, int width, int height) {
			x = Math.Max(0, Math.Min(width - 1, x));
			y = Math.Max(0, Math.Min(height - 1, y));
			int x0 = (int)x, y0 = (int)y;
			int x1 = Math.Min(x0 + 1, width - 1), y1 = Math.Min(y0 + 1, height - 1);
			double tx = x - x0, ty = y - y0;
			double[] result = new double[2];
			for (int c = 0; c < 2; c++)
				result[c] = (1 - ty) * ((1 - tx) * map[x0, y0, c] + tx * map[x1, y0, c]) + ty * ((1 - tx) * map[x0, y1, c] + tx * map[x1, y1, c]);
			return result;
		}

		/// <summary>
		/// Stores the brush area's new positions (map, of src's size) into the whole image's
		/// deformation map at (X, Y), and returns the area redrawn from the undeformed original.
		/// </summary>
		public static Bitmap UpdateMapAndDeform(Bitmap src, Bitmap org, double[,,] defmap, int X, int Y, double[,,] map) {
			int w = map.GetLength(0), h = map.GetLength(1);
			for (int x = 0; x < w && X + x < defmap.GetLength(0); x++)
				for (int y = 0; y < h && Y + y < defmap.GetLength(1); y++) {
					defmap[X + x, Y + y, 0] = map[x, y, 0];
					defmap[X + x, Y + y, 1] = map[x, y, 1];
				}
			return OffsetFilterAntiAlias(org, map, false);
		}

		private static unsafe Bitmap Remap(Bitmap src, Point[,] map, bool relative) {
			int w = map.GetLength(0), h = map.GetLength(1);
			Bitmap dst = NewBitmap(src, w, h);
			BitmapData srcData = src.LockBits(new Rectangle(0, 0, src.Width, src.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dst.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++) {
				int* d = (int*)((byte*)dstData.Scan0 + y * dstData.Stride);
				for (int x = 0; x < w; x++) {
					Point p = map[x, y];
					if (relative) p.Offset(x, y);
					d[x] = *(int*)Pixel((byte*)srcData.Scan0, srcData.Stride, src.Width, src.Height, p.X, p.Y);
				}
			}
			src.UnlockBits(srcData);
			dst.UnlockBits(dstData);
			return dst;
		}

		// The pixel at (x, y), clamped to the image.
		private static unsafe byte* Pixel(byte* scan0, int stride, int w, int h, int x, int y) {
			return scan0 + Math.Max(0, Math.Min(h - 1, y)) * stride + 4 * Math.Max(0, Math.Min(w - 1, x));
		}

		private static double CatmullRom(double t) {
			t = Math.Abs(t);
			if (t < 1) return 1.5 * t * t * t - 2.5 * t * t + 1;
			if (t < 2) return -0.5 * t * t * t + 2.5 * t * t - 4 * t + 2;
			return 0;
		}

		private static Bitmap NewBitmap(Bitmap src, int w, int h) {
			Bitmap dst = new Bitmap(w, h, PixelFormat.Format32bppArgb);
			// A new Mono bitmap has resolution 0, which SetResolution refuses.
			if (src.HorizontalResolution > 0 && src.VerticalResolution > 0) dst.SetResolution(src.HorizontalResolution, src.VerticalResolution);
			return dst;
		}
	}
}
