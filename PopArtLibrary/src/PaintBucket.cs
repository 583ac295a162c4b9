/*
 * Selects pixels whose colour matches a start pixel within a tolerance, either as one connected
 * area grown from that pixel or across the whole image, and then either paints them or only
 * reports them. Apply reads the start colour, derives per-channel bounds and records its selection
 * in pixelsChecked, where 2 marks a selected pixel. The scanline fill LinearFloodFill4 and the
 * whole-image scan both test pixels with CheckPixel, reading through the scan0 and stride fields
 * that Apply sets while the bitmap is locked. With the first constructor Apply paints the
 * selection onto a copy via FillBitmap. With the second it leaves the image unpainted, returns
 * null, and leaves the result in pixelsChecked and the coordinate lists.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	///     <para>
	///         Fills an area similar in color as the starting point colo with a solid color opr pattern.
	///     </para>
	/// </summary>
	public class PaintBucket : Filter
	{
		#region Variables

		private Point startPoint;
		private Brush brush;
		private FloodModeType floodMode;
		private int tolerance;

		private Color startColor = Color.White;
		private Color color = Color.White;

		/// <summary>
		/// Image size, set by Apply only in Local mode; LinearFloodFill4 uses it for its right and
		/// bottom bounds.
		/// </summary>
		private Size bmpsize;
		/// <summary>
		/// Per-channel bounds around startColor, indexed 0=R, 1=G, 2=B, 3=A. They are plain ints,
		/// so they may fall below 0 or above 255: R 200 with tolerance 60 gives 140..260.
		/// </summary>
		private int[] mincolor = new int[4];
		private int[] maxcolor = new int[4];

		private bool makeTransparent = false;

		private bool fillTransparent = true;

        /// <summary>
        /// Recursion depth at which LinearFloodFill4 stops descending and queues the pixel in
        /// pointsRemaining instead.
        /// </summary>
        private int maxDepth=100; //do not increase over 400 or you will get a crash

		// Path-related variables:
		private Queue<Point> pointsRemaining = new Queue<Point>();

		/// <summary>
		/// Pixel base pointer and row stride of the locked bitmap, valid only between Apply's
		/// LockBits and UnlockBits; pixels are read as 4 bytes, B, G, R, A, at scan0 + stride*y +
		/// 4*x.
		/// </summary>
		private unsafe byte* scan0;
		private int stride;
		public byte[,] pixelsChecked;    // 0=nothing, 1=checked but not filled, 2=checked and filled

		// When not null vectorize this:
		public List<int> pixelsX;
		/// <summary>
		/// Parallel to pixelsX: index k of both lists is one selected pixel, in the order it was
		/// selected. Both are null with the painting constructor and non-null with the other.
		/// </summary>
		public List<int> pixelsY;

		#endregion

		#region Constructors

		/*
		 Default flood fill.
		*/
		public PaintBucket(Point pt, Color color, FloodModeType floodMode, int tolerance, bool makeAreaTransparent, bool fillTransparentPixels)
		{
			// Undefined makes Apply copy the image and paint the selection instead of only
			// reporting it.
			effectType = EffectType.Undefined;

			StartPoint = pt;
			PaintColor = color;
			this.floodMode = floodMode;
			this.tolerance = tolerance;
			this.makeTransparent = makeAreaTransparent;
			this.fillTransparent = fillTransparentPixels;

			pixelsX = null;
			pixelsY = null;
		}

		/*
		 Vectorize flood fill.
		*/
		public PaintBucket(Point pt, FloodModeType floodMode, int tolerance, bool vectorize)
		{
			// Either value makes Apply read the passed bitmap in place without painting and return
			// null. PaintBucketA also switches CheckPixel to exact RGB matching and skips the
			// whole-range shortcut.
			effectType = vectorize ? EffectType.PaintBucketA : EffectType.PaintBucket;

			StartPoint = pt;
			this.floodMode = floodMode;
			this.tolerance = tolerance;

			pixelsX = new List<int>();
			pixelsY = new List<int>();
		}

		#endregion

		#region Properties

		public Brush Brush
		{
			get { return brush; }
			set { brush = value; }
		}

		public Point StartPoint
		{
			get { return startPoint; }
			set { startPoint = value; }
		}

		public Color PaintColor
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// Exposes the inherited opacity field, which FillBitmap reads as a percentage where 100
		/// means replace outright.
		/// </summary>
		public int Opacity
		{
			get { return opacity; }
			set { opacity = value; }
		}

		#endregion

		public override void Init()
		{
		}

		public override IFilter Clone()
		{
				// Copies the settings and gives the clone its own empty coordinate lists if this
				// instance has them; selection results in pixelsChecked and the list contents are
				// not carried over.
				PaintBucket clone = new PaintBucket(StartPoint, PaintColor, floodMode, tolerance, makeTransparent, fillTransparent);
				clone.effectType = effectType;
				clone.brush = brush;
				clone.opacity = opacity;
				if (pixelsX != null)
				{
					clone.pixelsX = new List<int>();
					clone.pixelsY = new List<int>();
				}
				return clone;
		}

		/// <summary>
		/// Fills some part of the bitmap.
		/// </summary>
		/// <param name="srcImg">
		///     The input bitmap.
		/// </param>
		/// <returns>
		///     The filtered image.
		/// </returns>
		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			Bitmap dstImg = null;

			// The reporting modes read the caller's bitmap in place; the painting mode works on a
			// copy.
			if (effectType == EffectType.PaintBucket || effectType == EffectType.PaintBucketA)
			{
				dstImg = srcImg;
			}
			else
			{
				dstImg = (Bitmap)srcImg.Clone();
			}

			// A start point outside the image selects nothing, and the image or its copy comes
			// back as it was.
			if (startPoint.X < 0 || startPoint.X >= width || startPoint.Y < 0 || startPoint.Y >= height)
			{
				return dstImg;
			}

			startColor = dstImg.GetPixel(startPoint.X, startPoint.Y);

			// One extra column and row beyond the image; every entry starts at 0.
			pixelsChecked = new byte[width + 1, height + 1];

			if (effectType != EffectType.PaintBucketA)
			{
				mincolor[0] = startColor.R - tolerance;
				mincolor[1] = startColor.G - tolerance;
				mincolor[2] = startColor.B - tolerance;
				mincolor[3] = startColor.A - tolerance;
				maxcolor[0] = startColor.R + tolerance;
				maxcolor[1] = startColor.G + tolerance;
				maxcolor[2] = startColor.B + tolerance;
				maxcolor[3] = startColor.A + tolerance;

				// If the RGB bounds cover 0..255, every pixel passes CheckPixel's colour test, so
				// all are selected without a fill; gray 128 with tolerance 128 gives 0..256. Alpha
				// is not consulted here.
				if (mincolor[0] <= 0 && mincolor[1] <= 0 && mincolor[2] <= 0 && maxcolor[0] >= 255 && maxcolor[1] >= 255 && maxcolor[2] >= 255)
				{
					// All values within range:
					for (int j = 0; j < height; j++)
					{
						for (int i = 0; i < width; i++)
						{
							pixelsChecked[i, j] = 2;
							if (pixelsX != null)
							{
								pixelsX.Add(i);
								pixelsY.Add(j);
							}
						}
					}

					// Reporting mode: the selection is in pixelsChecked and the lists, and nothing
					// is painted.
					if (effectType == EffectType.PaintBucket)
					{
						return null;
					}

					FillBitmap(srcImg, dstImg);
					return dstImg;
				}
			}

			// The bitmap stays locked through the fill or scan because the helpers read through
			// scan0 and stride.
			BitmapData bitmapData = Utility.LockBits(dstImg, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);  // Read only

			scan0 = (byte*)bitmapData.Scan0.ToPointer();
			stride = bitmapData.Stride;

			int ix = startPoint.X;
			int iy = startPoint.Y;

			if (floodMode == FloodModeType.Local)
			{
				/*
				 Completely scanline filling for speeds.
				*/
				bmpsize = new Size(width, height);
				pointsRemaining.Clear();

				// Starts at depth 1. Pixels reached at maxDepth are queued, and each is later
				// restarted at depth 1 from this loop rather than deeper in the call chain.
				LinearFloodFill4(ix, iy, 1);

				while (pointsRemaining.Count > 0)
				{
                    Point p = pointsRemaining.Dequeue();
					LinearFloodFill4(p.X, p.Y, 1);
				}
			}
			else
			{
				// Global mode selects every pixel that passes CheckPixel, whether or not it is
				// connected to the start. nOffset skips any padding after the width*4 bytes of
				// each row.
				Utility.UnlockBits(dstImg, bitmapData);
				bitmapData = Utility.LockBits(dstImg, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				int nOffset = bitmapData.Stride - width * 4;
				byte* ptr = (byte*)bitmapData.Scan0.ToPointer();

				if (pixelsX != null)
				{
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
						{
							if (CheckPixel(ptr))
							{
								pixelsChecked[x, y] = 2;

								pixelsX.Add(x);
								pixelsY.Add(y);
							}

							ptr += 4;
						}

						ptr += nOffset;
					}
				}
				else
				{
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
						{
							if (CheckPixel(ptr))
							{
								pixelsChecked[x, y] = 2;
							}

							ptr += 4;
						}

						ptr += nOffset;
					}
				}
			}

			Utility.UnlockBits(dstImg, bitmapData);

			// Same reporting-mode exit as the whole-range shortcut.
			if (effectType == EffectType.PaintBucket || effectType == EffectType.PaintBucketA)
			{
				return null;
			}

			FillBitmap(srcImg, dstImg);

			return dstImg;
		}

		/// <summary>
		/// Paints every pixel marked 2. Without a brush, or when making transparent, it writes
		/// PaintColor straight into dstImg; otherwise it paints the brush over a whole copy of
		/// srcImg and takes the marked pixels from that copy. makeTransparent only zeroes alpha.
		/// Below 100, opacity mixes per channel as (opacity*new + (100-opacity)*old)/100: opacity
		/// 40, new 200, old 100 gives 140. fillTransparent decides whether alpha is written too.
		/// </summary>
		private unsafe void FillBitmap(Bitmap srcImg, Bitmap dstImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;

			/*
			 Fill the image.
			*/
			if (this.brush == null || makeTransparent)
			{
				BitmapData dstData = Utility.LockBits(dstImg, width, height, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

				int dstOffset = dstData.Stride - width * 4;
				IntPtr dst0 = dstData.Scan0;
				byte* dstPtr = (byte*)dst0.ToPointer();

				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						if (pixelsChecked[x, y] == 2)
						{
							if (makeTransparent)
							{
								dstPtr[3] = 0;
							}
							else
							{
								if (this.opacity == 100)
								{
									dstPtr[2] = color.R;  // R (assuming little endian (Intel))
									dstPtr[1] = color.G;  // G
									dstPtr[0] = color.B;  // B
									if (fillTransparent)
									{
										dstPtr[3] = 255;
									}
								}
								else
								{
									dstPtr[2] = (byte)((this.opacity * color.R + (100 - this.opacity) * dstPtr[2]) / 100);  // R (assuming little endian (Intel))
									dstPtr[1] = (byte)((this.opacity * color.G + (100 - this.opacity) * dstPtr[1]) / 100);  // G
									dstPtr[0] = (byte)((this.opacity * color.B + (100 - this.opacity) * dstPtr[0]) / 100);  // B
									if (fillTransparent)
									{
										dstPtr[3] = (byte)((this.opacity * 255 + (100 - this.opacity) * dstPtr[3]) / 100);
									}
								}
							}
						}

						dstPtr += 4;
					}

					dstPtr += dstOffset;
				}

				Utility.UnlockBits(dstImg, dstData);

				return;
			}

			// Colour the area with the brush.
			Bitmap tempImage = (Bitmap)srcImg.Clone();
			// The brush covers the whole image so each marked pixel can take the brush's value at
			// its own position.
			Graphics g = Graphics.FromImage(tempImage);
			g.FillRectangle(this.brush, 0, 0, width, height);
			g.Dispose();

			BitmapData dstData2 = Utility.LockBits(dstImg, width, height, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData srcData2 = Utility.LockBits(tempImage, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			int srcOffset = srcData2.Stride - width * 4;
			IntPtr src0 = srcData2.Scan0;
			byte* srcPtr = (byte*)src0.ToPointer();

			IntPtr dst02 = dstData2.Scan0;
			byte* dstPtr2 = (byte*)dst02.ToPointer();

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					if (pixelsChecked[x, y] == 2)
					{
						if (makeTransparent)
						{
							dstPtr2[3] = 0;
						}
						else
						{
							if (this.opacity == 100)
							{
								dstPtr2[2] = srcPtr[2];  // R (assuming little endian (Intel))
								dstPtr2[1] = srcPtr[1];  // G
								dstPtr2[0] = srcPtr[0];  // B
								if (fillTransparent)
								{
									dstPtr2[3] = srcPtr[3];
								}
							}
							else
							{
								dstPtr2[2] = (byte)((this.opacity * srcPtr[2] + (100 - this.opacity) * dstPtr2[2]) / 100);  // R (assuming little endian (Intel))
								dstPtr2[1] = (byte)((this.opacity * srcPtr[1] + (100 - this.opacity) * dstPtr2[1]) / 100);  // G
								dstPtr2[0] = (byte)((this.opacity * srcPtr[0] + (100 - this.opacity) * dstPtr2[0]) / 100);  // B
								if (fillTransparent)
								{
									dstPtr2[3] = (byte)((this.opacity * srcPtr[3] + (100 - this.opacity) * dstPtr2[3]) / 100);
								}
							}
						}
					}

					srcPtr += 4;
					dstPtr2 += 4;
				}

				srcPtr += srcOffset;
				dstPtr2 += srcOffset;
			}

			Utility.UnlockBits(dstImg, dstData2);
			Utility.UnlockBits(tempImage, srcData2);

			Utility.DisposeImage(ref tempImage);
		}

		/// <summary>
		/// Marks (x,y) selected, then walks straight left, right, up and down while pixels pass
		/// CheckPixel, giving a row span i..i2 and a column span i3..i4. Each walk stops at the
		/// border, at any pixel already checked, or at a failing pixel, which it marks 1 so it is
		/// not tested again. Each unchecked neighbour above and below the row span, and left and
		/// right of the column span, is then recursed into with depth+1 or marked 1.
		/// </summary>
		private unsafe void LinearFloodFill4(int x, int y, int depth)
		{
			// Already selected, for example a queued pixel that another branch reached first.
			if (pixelsChecked[x, y] == 2)
			{
				return;
			}

			// The pixel is queued unmarked, so it can be queued more than once; the check above
			// turns repeats into no-ops.
			if (depth == maxDepth)
			{
				pointsRemaining.Enqueue(new Point(x, y));
				return;
			}

			byte* p = scan0 + stride * y + 4 * x;
			pixelsChecked[x, y] = 2;

			if (pixelsX != null)
			{
				pixelsX.Add(x);
				pixelsY.Add(y);
			}

			int i = x;

			byte* p3 = p;

			while (true)
			{
				i--;
				p3 -= 4;

				if (i < 0 || pixelsChecked[i, y] > 0)
				{
					break;
				}
				if (!CheckPixel(p3))
				{
					pixelsChecked[i, y] = 1;
					break;
				}
				pixelsChecked[i, y] = 2;
				if (pixelsX != null)
				{
					pixelsX.Add(i);
					pixelsY.Add(y);
				}
			}

			// The walk ended one step past the last selected pixel, so this steps back to the
			// leftmost selected column; i2, i3 and i4 are adjusted the same way below.
			i++;

			int i2 = x;

			p3 = p;

			while (true)
			{
				i2++;
				p3 += 4;

				if (i2 >= bmpsize.Width || pixelsChecked[i2, y] > 0)
				{
					break;
				}
				if (!CheckPixel(p3))
				{
					pixelsChecked[i2, y] = 1;
					break;
				}
				pixelsChecked[i2, y] = 2;
				if (pixelsX != null)
				{
					pixelsX.Add(i2);
					pixelsY.Add(y);
				}
			}

			i2--;

			int i3 = y;

			p3 = p;

			while (true)
			{
				i3--;
				p3 = scan0 + stride * i3 + 4 * x;

				if (i3 < 0 || pixelsChecked[x, i3] > 0)
				{
					break;
				}
				if (!CheckPixel(p3))
				{
					pixelsChecked[x, i3] = 1;
					break;
				}
				pixelsChecked[x, i3] = 2;
				if (pixelsX != null)
				{
					pixelsX.Add(x);
					pixelsY.Add(i3);
				}
			}

			i3++;

			int i4 = y;

			p3 = p;
			while (true)
			{
				i4++;
				p3 = scan0 + stride * i4 + 4 * x;

				if (i4 >= bmpsize.Height || pixelsChecked[x, i4] > 0)
				{
					break;
				}
				if (!CheckPixel(p3))
				{
					pixelsChecked[x, i4] = 1;
					break;
				}
				pixelsChecked[x, i4] = 2;
				if (pixelsX != null)
				{
					pixelsX.Add(x);
					pixelsY.Add(i4);
				}
			}

			i4--;

			for (int col = i; col <= i2; col++)
			{
				if (y > 0 && pixelsChecked[col, y - 1] == 0)
				{
					if (CheckPixel(scan0 + stride * (y - 1) + 4 * col))
					{
						LinearFloodFill4(col, y - 1, depth + 1);
					}
					else
					{
						pixelsChecked[col, y - 1] = 1;
					}
				}

				if (y < bmpsize.Height - 1 && pixelsChecked[col, y + 1] == 0)
				{
					if (CheckPixel(scan0 + stride * (y + 1) + 4 * col))
					{
						LinearFloodFill4(col, y + 1, depth + 1);
					}
					else
					{
						pixelsChecked[col, y + 1] = 1;
					}
				}
			}

			for (int row = i3; row <= i4; row++)
			{
				if (x > 0 && pixelsChecked[x - 1, row] == 0)
				{
					if (CheckPixel(scan0 + stride * row + 4 * (x - 1)))
					{
						LinearFloodFill4(x - 1, row, depth + 1);
					}
					else
					{
						pixelsChecked[x - 1, row] = 1;
					}
				}

				if (x < bmpsize.Width - 1 && pixelsChecked[x + 1, row] == 0)
				{
					if (CheckPixel(scan0 + stride * row + 4 * (x + 1)))
					{
						LinearFloodFill4(x + 1, row, depth + 1);
					}
					else
					{
						pixelsChecked[x + 1, row] = 1;
					}
				}
			}
		}

		/// <summary>
		/// In PaintBucketA mode a pixel matches if it is fully transparent or its RGB equals the
		/// start colour exactly, whatever its alpha. Otherwise a non-opaque pixel matches when
		/// fillTransparent is set, and a pixel with alpha 0 or 1 matches when the lower alpha bound
		/// is at most 1. Any other pixel needs R, G and B inside mincolor..maxcolor; alpha is never
		/// range-checked.
		/// </summary>
		private unsafe bool CheckPixel(byte* ptr)
		{
			if (effectType == EffectType.PaintBucketA)
			{
				// Is transparent?
				if (ptr[3] == 0)
				{
					return true;
				}

				if (ptr[2] != startColor.R || ptr[1] != startColor.G || ptr[0] != startColor.B)
				{
					return false;
				}
			}
			else
			{
				if (fillTransparent && ptr[3] < 255)
				{
					return true;
				}

				if (ptr[3] <= 1 && mincolor[3] <= 1)
				{
					// Empty pixel
					return true;
				}

				if (ptr[2] < mincolor[0] || ptr[2] > maxcolor[0])
				{
					return false;
				}

				if (ptr[1] < mincolor[1] || ptr[1] > maxcolor[1])
				{
					return false;
				}

				if (ptr[0] < mincolor[2] || ptr[0] > maxcolor[2])
				{
					return false;
				}
			}

			return true;
		}
	}
}
