/*
 * Finds red-eye areas and recolours them. Apply marks candidate red pixels, and Analyze starts
 * IsCirkel at each red pixel not yet covered. IsCirkel flood-fills that red region with
 * LinearFloodFill4 and tests whether its outline is close to a circle; if so, it marks the region
 * and a disc around its centre in eyePixels. Apply then replaces each eye pixel with values
 * derived from its luminance and the Strength and eye colour parameters, half-blends outline
 * pixels back toward the original, and passes the result to ApplyBrush. The arrays are shared
 * fields sized by Apply, so the other methods work only after Apply has allocated them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	///     <para>
	///         Removes red eyes.
	///     </para>
	/// </summary>
	public class RedEyeRemoval : Filter
	{
		/// <summary>
		/// redPixels are candidates and eyePixels get recoloured. checkedPixels were in a region
		/// already tested, and visitedPixels are the red pixels of the region being filled.
		/// inCircle holds every pixel that fill has touched, including the non-red ones at its
		/// border.
		/// </summary>
		private bool[,] redPixels, eyePixels, checkedPixels, visitedPixels, inCircle;
		private int width, height;
		/// <summary>
		/// Outline points gathered from every region that passes the size check in IsCirkel; Apply
		/// blends these toward the original.
		/// </summary>
		private List<Point> edgePixels = new List<Point>();

		public override IFilter Clone()
		{
			return base.Clone(new RedEyeRemoval());
		}

		#region Constructors

		public override void Init()
		{
			effectType = EffectType.RedEyeRemoval;
			// List1: 0 much contrast, 1 medium, 2 natural (dark red), 3 pure colours. Bool1 shows the red areas (preview only).
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_RERThreshold, 50, 0, 100, LanguageItem.Threshold),
				new IntParameter(LanguageItem.DESC_RERBlack, 50, 0, 100, LanguageItem.Strength, "%"),
				new BoolParameter(LanguageItem.DESC_RERRedAreas, false, LanguageItem.RedAreas),
				new ListParameter(LanguageItem.DESC_RERColor, 1, 0, 3, LanguageItem.EyeColor));
		}

		public RedEyeRemoval()
		{
			this.Init();
		}

		#endregion

		/// <summary>
		/// Scanline flood fill.
		/// </summary>
		private void LinearFloodFill4(int x, int y)
		{
			// Grows the current region in visitedPixels from (x,y) over 4-connected red pixels.
			// Straight walks mark pixels inCircle and stop after the first non-red one. Each
			// untouched neighbour of the row and column spans is then recursed into when red, or
			// only marked inCircle, so no pixel is examined twice per fill.
			visitedPixels[x, y] = redPixels[x, y];  // This value was initialized to false in the parent function.
			inCircle[x, y] = true;  // We know that this input pixel is in the circle.

			// Fill with scanlines:
			int westerly = x;

			while (true)
			{
				westerly--;

				if (westerly < 0 || inCircle[westerly, y])
				{
					break;
				}

				visitedPixels[westerly, y] = redPixels[westerly, y];
				inCircle[westerly, y] = true;

				if (!visitedPixels[westerly, y])
				{
					break;
				}
			}

			// Steps back past the stopping pixel so the span holds only the red pixels just
			// walked; the other three spans are adjusted the same way.
			westerly++;

			int easterly = x;

			while (true)
			{
				easterly++;

				if (easterly >= width || inCircle[easterly, y])
				{
					break;
				}

				visitedPixels[easterly, y] = redPixels[easterly, y];
				inCircle[easterly, y] = true;

				if (!visitedPixels[easterly, y])
				{
					break;
				}
			}

			easterly--;

			int northerly = y;

			while (true)
			{
				northerly--;

				if (northerly < 0 || inCircle[x, northerly])
				{
					break;
				}

				visitedPixels[x, northerly] = redPixels[x, northerly];
				inCircle[x, northerly] = true;

				if (!visitedPixels[x, northerly])
				{
					break;
				}
			}

			northerly++;

			int southerly = y;

			while (true)
			{
				southerly++;

				if (southerly >= height || inCircle[x, southerly])
				{
					break;
				}

				visitedPixels[x, southerly] = redPixels[x, southerly];
				inCircle[x, southerly] = true;

				if (!visitedPixels[x, southerly])
				{
					break;
				}
			}

			southerly--;

			for (int i = westerly; i <= easterly; i++)
			{
				if (y > 0 && !inCircle[i, y - 1])
				{
					if (redPixels[i, y - 1])
					{
						LinearFloodFill4(i, y - 1);
					}
					else
					{
						inCircle[i, y - 1] = true;
					}
				}

				if (y < (height - 1) && !inCircle[i, y + 1])
				{
					if (redPixels[i, y + 1])
					{
						LinearFloodFill4(i, y + 1);
					}
					else
					{
						inCircle[i, y + 1] = true;
					}
				}
			}

			for (int i = northerly; i <= southerly; i++)
			{
				if (x > 0 && !inCircle[x - 1, i])
				{
					if (redPixels[x - 1, i])
					{
						LinearFloodFill4(x - 1, i);
					}
					else
					{
						inCircle[x - 1, i] = true;
					}
				}

				if (x < (width - 1) && !inCircle[x + 1, i])
				{
					if (redPixels[x + 1, i])
					{
						LinearFloodFill4(x + 1, i);
					}
					else
					{
						inCircle[x + 1, i] = true;
					}
				}
			}
		}

		/// <summary>
		/// Returns a median coordinate of the current region, not a mean. It scans columns (isX) or
		/// rows in order, counting region pixels, and returns the column or row where the count
		/// first exceeds tot. With 20 region pixels and tot 10, that is where the 11th pixel lies;
		/// if the count never exceeds tot it returns 0.
		/// </summary>
		private int CenterOfMass(bool isX, int tot)
		{
			int counter = 0;

			if (isX)
			{
				for (int i = 0; i < width; i++)
				{
					for (int j = 0; j < height; j++)
					{
						if (visitedPixels[i, j])
						{
							counter++;
						}

						if (counter > tot)
						{
							return i;
						}
					}
				}
			}
			else
			{
				for (int j = 0; j < height; j++)
				{
					for (int i = 0; i < width; i++)
					{
						if (visitedPixels[i, j])
						{
							counter++;
						}

						if (counter > tot)
						{
							return j;
						}
					}
				}
			}

			return 0;
		}

		private void IsCirkel(int i, int j)
		{
			// Tests the red region containing (i,j) for roundness. Both per-region arrays are
			// cleared over the whole image first, since the fill only sets the pixels it reaches.
			int detectionLevel = info.Int1;

			try
			{
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						// Clear the image:
						inCircle[x, y] = false;
						visitedPixels[x, y] = false;
					}
				}

				// Go flooding:
				LinearFloodFill4(i, j);

				// Count flared area and check if it is circular:

				int tot = 0;

				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						if (visitedPixels[x, y])
						{
							tot++;
						}
					}
				}

				// Small areas are not red eyes, so go on searching:
				if (tot >= 16)
				{
					// The region's centre, as the median column and median row.
					int b2 = CenterOfMass(true, tot / 2);
					int b3 = CenterOfMass(false, tot / 2);

					List<double> holder = new List<double>();
					List<Point> points = new List<Point>();

					for (int x = 0; x < width; x++)
					{
						for (int y = 0; y < height; y++)
						{
							if (visitedPixels[x, y])
							{
								// An outline pixel lies on the image border or has a 4-neighbour
								// outside the region. Its distance to the centre goes into holder
								// and its position into points, at the same index.
								if (
									 x == 0 || (x > 0 && !visitedPixels[x - 1, y]) ||
									 x == (width - 1) || (x < (width - 1) && !visitedPixels[x + 1, y]) ||
									 y == 0 || (y > 0 && !visitedPixels[x, y - 1]) ||
									 y == (height - 1) || (y < (height - 1) && !visitedPixels[x, y + 1])
									 )
								{
									holder.Add(Math.Sqrt((x - b2) * (x - b2) + (y - b3) * (y - b3)));
									points.Add(new Point(x, y));
								}
							}
						}
					}

					double meannorm = 0;

					for (int x = 0; x < holder.Count; x++)
					{
						meannorm += holder[x];
					}

					double mean = meannorm / holder.Count;

					// Outline pixels closer than two thirds of the mean distance are left out as
					// inward dents, but only until more than tot/9 of them have been seen; after
					// that every remaining pixel counts as edge.
					double holder2 = 2 * mean / 3;

					meannorm = 0;

					int counter = 0;

					int counter2 = 0;

					for (int x = 0; x < holder.Count; x++)
					{
						if (holder[x] > holder2 || counter2 > tot / 9)
						{
							edgePixels.Add(points[x]);
							meannorm += holder[x];
							counter++;
						}
						else
						{
							counter2++;
						}
					}

					mean = meannorm / counter;

					meannorm = 0;

					counter = 0;

					for (int x = 0; x < holder.Count; x++)
					{
						if (holder[x] > holder2)
						{
							double temp = holder[x] - mean;
							meannorm += temp * temp;
							counter++;
						}
					}

					// The region counts as round when the spread of the far outline distances is
					// below mean/5 times sqrt(1 + (50 - level)^2 / 100), with integer division
					// inside. Level 50 gives factor 1; level 30 gives 400/100 = 4 and factor sqrt
					// 5, about 2.24, a looser test.
					if (Math.Sqrt(meannorm / counter) < mean / 5 * Math.Sqrt(1 + (50 - detectionLevel) * (50 - detectionLevel) / 100))
					{
						for (int x = 0; x < width; x++)
						{
							for (int y = 0; y < height; y++)
							{
								if (visitedPixels[x, y])
								{
									eyePixels[x, y] = true;
								}
								else
								{
									// Non-region pixels within three quarters of the mean radius
									// of the centre are added, so non-red pixels inside the disc
									// are recoloured too.
									if (MyMath.Pythagoras(x - b2, y - b3) <= 3 * mean / 4)
									{
										eyePixels[x, y] = true;
									}
								}
							}
						}
					}
				}

				// Marks only the region's red pixels, so Analyze starts no new test from any of
				// them.
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						if (visitedPixels[x, y])
						{
							checkedPixels[x, y] = true;
						}
					}
				}
			}
			catch (Exception exception)
			{
				MyMsgBox.ErrorBoxDev(exception);
			}
		}

		private void Analyze()
		{
			try
			{
				for (int i = 0; i < width; i++)
				{
					for (int j = 0; j < height; j++)
					{
						// The first unchecked red pixel of a region starts its test, and the test
						// then marks the whole region, so each region is tested once.
						if (redPixels[i, j] && !checkedPixels[i, j])
						{
							IsCirkel(i, j);
						}
					}
				}
			}
			catch (Exception exception)
			{
				MyMsgBox.ErrorBoxDev(exception);
			}
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			if (!this.isPreview)
			{
				// The red-area overlay is kept only for previews; a final render never shows it.
				info.Bool1 = false;
			}

			width = srcImg.Width;
			height = srcImg.Height;
			redPixels = new bool[width, height];
			eyePixels = new bool[width, height];
			checkedPixels = new bool[width, height];
			visitedPixels = new bool[width, height];
			inCircle = new bool[width, height];
			edgePixels.Clear();

			// Do processing.
			BitmapData bitmapData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);  // Read only

			int bitmapDataOffset = bitmapData.Stride - width * 4;

			IntPtr src0 = bitmapData.Scan0;
			byte* src = (byte*)src0.ToPointer();

			// Get data for flood fill:
			for (int j = 0; j < height; j++)
			{
				for (int i = 0; i < width; i++)
				{
					// Initialize:
					redPixels[i, j] = false;
					eyePixels[i, j] = false;
					checkedPixels[i, j] = false;

					if (src[2] > 32)
					{
						// A pixel is red when R is over 32 and at least a threshold-dependent
						// multiple of both G and B, in integer math. Threshold 50 gives R >= 1.5G
						// and R >= 1.4B, so R 120, G 70, B 60 is red, since it needs 105 and 84. A
						// higher threshold lowers the multiples and admits more pixels.
						if (src[2] >= 150 * (100 - info.Int1) * src[1] / 5000 && src[2] >= 140 * (100 - info.Int1) * src[0] / 5000)
						{
							redPixels[i, j] = true;

						}
					}

					src += 4;
				}

				src += bitmapDataOffset;
			}

			// Eye regions must be known before any pixel is recoloured.
			Analyze();

			// Now we know what the red eye is:

			Bitmap dstImg = (Bitmap)srcImg.Clone();
			BitmapData dstData = Utility.LockBits(dstImg, width, height);

			src0 = bitmapData.Scan0;
			byte* src2 = (byte*)src0.ToPointer();

			src0 = dstData.Scan0;
			byte* dstPtr = (byte*)src0.ToPointer();

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// Adjust color:
					if (eyePixels[x, y])
					{
						float y2 = 0.2125f * src2[2] + 0.7154f * src2[1] + 0.0721f * src2[0];

						// Target level: Strength 50 gives 0.8 of the luminance, 0 gives 1.6 and
						// 100 gives 0; List1 then scales it per channel.
						float med = 0.8f * (100 - info.Int2) / 50 * y2;

						// Very bright pixels become plain gray; darker ones take more of the
						// target level as they get darker. With luminance 100, Strength 50 and
						// List1 1, med is 80 and the channels are 80, 60 and 53.3. Below 160 these
						// are used directly, giving R 80, G 60, B 53.
						if (y2 > 220)
						{
							dstPtr[2] = dstPtr[1] = dstPtr[0] = (byte)y2;
						}
						else
						{
							// Medium parameter:
							float med1, med2, med3;

							if (info.List1 == 0) // Lot of contrast.
							{
								med1 = 5f * med / 6;
								med2 = 5f * med / 6;
								med3 = med;
							}
							else if (info.List1 == 1) // Medium.
							{
								med1 = med;
								med2 = 3f * med / 4;
								med3 = 2f * med / 3;
							}
							else if (info.List1 == 2) // Very natural (dark red which is red).
							{
								med1 = med;
								med2 = med;
								med3 = 5f * med / 6;
							}
							else // Pure colors.
							{
								med1 = med;
								med2 = med;
								med3 = med;
							}

							if (y2 > 200)
							{
								dstPtr[2] = (byte)((2 * y2 + med1) / 3);
								dstPtr[1] = (byte)((2 * y2 + med2) / 3);
								dstPtr[0] = (byte)((2 * y2 + med3) / 3);
							}
							else if (y2 > 180)
							{
								dstPtr[2] = (byte)((y2 + med1) / 2);
								dstPtr[1] = (byte)((y2 + med2) / 2);
								dstPtr[0] = (byte)((y2 + med3) / 2);
							}
							else if (y2 > 160)
							{
								dstPtr[2] = (byte)((y2 + 2 * med1) / 3);
								dstPtr[1] = (byte)((y2 + 2 * med2) / 3);
								dstPtr[0] = (byte)((y2 + 2 * med3) / 3);
							}
							else
							{
								dstPtr[2] = (byte)(med1);
								dstPtr[1] = (byte)(med2);
								dstPtr[0] = (byte)(med3);
							}
						}

						// Check for edges:
						if (edgePixels.Contains(new Point(x, y)))
						{
							// Outline pixels end halfway between the new colour and the original,
							// softening the border; Contains searches the list item by item.
							dstPtr[2] = (byte)((dstPtr[2] + src2[2]) / 2);
							dstPtr[1] = (byte)((dstPtr[1] + src2[1]) / 2);
							dstPtr[0] = (byte)((dstPtr[0] + src2[0]) / 2);
						   }
					}
					else if (redPixels[x, y] && info.Bool1)  // Testing procedure, so flooding algorithm can be experimented with.
					{
						// Preview overlay: red candidates that were not recoloured show as solid
						// red.
						dstPtr[2] = 192;
						dstPtr[1] = 0;
						dstPtr[0] = 0;
					}

					src2 += 4;
					dstPtr += 4;
				}

				src2 += bitmapDataOffset;
				dstPtr += bitmapDataOffset;
			}

			Utility.UnlockBits(dstImg, dstData);
			Utility.UnlockBits(srcImg, bitmapData);

			// Both locks are released before ApplyBrush receives the original and the recoloured
			// copy.
			return this.ApplyBrush(srcImg, dstImg); 
		}
	}
}
