/*
 * Removes specks by comparing each pixel with the eight pixels that lie Int1 pixels away. It reads
 * from the locked source and writes into a clone of it, so earlier replacements never feed later
 * comparisons. Init sets the single size parameter, and the preset methods map indexes 0–4 to
 * sizes 1–5. For each pixel, Apply tallies the neighbour colours and, unless the pixel is kept,
 * writes their most common colour.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Replaces an isolated pixel with the most common colour among its 8 neighbours Int1 pixels
	/// away, so specks up to Int1 pixels wide go; pixels that match two or more neighbours are left
	/// as they are.
	/// </summary>
	public class Despeckle2 : Filter
	{
		public override void Init()
		{
			this.effectType = EffectType.Despeckle2;
			info.Initialize(effectType, false, false, true, new IntParameter(LanguageItem.PixelWidth, 1, 1, 5, LanguageItem.Size, "px"));
		}

		public override IFilter Clone()
		{
			return Clone(new Despeckle2());
		}

		public override int GetParamCount()
		{
			return 5;
		}

		public override void SetParam(int index)
		{
			// Index 0 gives size 1 and index 4 gives size 5, one size for each of the five
			// presets.
			info.Int1 = 1 + index;
		}

		public override string GetParamName(int language, int index)
		{
			// Sets Int1 as a side effect, so TextInt1 labels the preset with its own size.
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public Despeckle2()
		{
			Init();
		}

		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			var dataImg = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
			// The clone already holds every pixel, so the loop only writes the pixels it replaces.
			var dstImg = (Bitmap)srcImg.Clone();
			var dataDst = Utility.LockBits(dstImg, width, height);

			int offset = dataImg.Stride;
			int stopOffset = offset - width * 4;

			int r, g, b, r2, g2, b2, CX, maxCount, size = info.Int1;
			int[] CXs = new int[8], counts = new int[8];
			byte* pImg = (byte*)dataImg.Scan0.ToPointer();
			byte* pDst = (byte*)dataDst.Scan0.ToPointer();
			for (int y = 0; y < height; y++)
			{
				int x = 0;
				while (x < width)
				{
					r = pImg[2];
					g = pImg[1];
					b = pImg[0];

					bool mostFrequent = true;
					int count = 0;

					for (int i = 0; i < 8; i++)
					{
						CXs[i] = 0;
						counts[i] = 0;
					}
					for (int windowX = -1; windowX <= 1; windowX++)
					{
						// Neighbours outside the image are skipped, so a corner pixel, for
						// example, has only three to compare with.
						if (x + windowX * size < 0 || x + windowX * size >= width)
						{
							continue;
						}

						for (int windowY = -1; windowY <= 1; windowY++)
						{
							if (windowX == 0 && windowY == 0)
							{
								continue;
							}

							if (y + windowY * size < 0 || y + windowY * size >= height)
							{
								continue;
							}

							// Moves size rows and size pixels from the current pixel; for example,
							// size 2 with windowX -1 and windowY 1 lands 2 rows down and 8 bytes
							// to the left.
							byte* pDelta = pImg + (windowY * offset + windowX * 4) * size;
							r2 = pDelta[2];
							g2 = pDelta[1];
							b2 = pDelta[0];

							if (r == r2 && g == g2 && b == b2)
							{
								count++;
								// The pixel is kept once a match with an edge-sharing neighbour
								// brings the count to two or more. Matches seen only on diagonals
								// never stop the search, so such a pixel still goes through the
								// replacement below.
								if (windowX == 0 || windowY == 0)
								{
									if (count >= 2)
									{
										mostFrequent = false;
										break;
									}
								}
							}

							// Packs the colour into one int, e.g. (12, 34, 56) becomes 12034056;
							// black packs to 0, so an empty slot is marked by a zero count.
							CX = r2 * 1000000 + g2 * 1000 + b2;
							for (int i = 0; i < 8; i++)
							{
								if (counts[i] == 0)
								{
									CXs[i] = CX;
									counts[i] = 1;
									break;
								}
								else
								{
									if (CXs[i] == CX)
									{
										counts[i]++;
										break;
									}
								}
							}
						}

						if (!mostFrequent)
						{
							break;
						}
					}

					if (mostFrequent)
					{
						CX = 0;
						maxCount = 0;
						for (int i = 0; i < 8; i++)
						{
							if (counts[i] == 0)
							{
								break;
							}
							// Strict greater-than keeps the earliest slot on a tie, so the colour
							// first met in visit order (left column first, top down) wins.
							if (counts[i] > maxCount)
							{
								CX = CXs[i];
								maxCount = counts[i];
							}
						}

						// maxCount stays 0 only when no neighbour was in range, for example in a
						// 1×1 image, and the copied pixel then stays.
						if (maxCount > 0)
						{
							// Unpacking reverses the packing: 255000128 gives r 255, g 0 and b
							// 128.
							r = CX / 1000000;
							g = CX / 1000 % 1000;
							b = CX % 1000;

							pDst[2] = Utility.ClampToByte(r);
							pDst[1] = Utility.ClampToByte(g);
							pDst[0] = Utility.ClampToByte(b);
						}
					}

					x++;
					pImg += 4;
					pDst += 4;
				}

				pImg += stopOffset;
				pDst += stopOffset;
			}

			Utility.UnlockBits(dstImg, dataDst);
			Utility.UnlockBits(srcImg, dataImg);

			return dstImg;
		}
	}
}
