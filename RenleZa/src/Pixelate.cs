/*
 * Pixelates an image. GetMap averages each squareSize×squareSize block into one RGBA cell. Apply
 * paints each cell as a solid square, or in dots mode an inset anti-aliased circle, over a Color1
 * background, with optional grid lines. Source alpha is copied back and the result goes through
 * ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace RenleZa
{
	public class Pixelate : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Pixelate;

			info.Initialize(effectType, true, false, true,
				new IntParameter(LanguageItem.DESC_SquareSize, 8, 1, 200, LanguageItem.PixelSize, "px"),
				new BoolParameter(LanguageItem.DESC_ShowGrid, false, LanguageItem.Grid),
				new BoolParameter(LanguageItem.DESC_PixelateDots, false, LanguageItem.Dots),
				new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.Black, LanguageItem.BackgroundColor),
				null
			);
		}

		public override void RandomValues()
		{
			info.RandomValues(rand);
			// Narrows the randomized pixel size to Utility.Rand(rand, 4, 97) instead of the
			// parameter's full 1 to 200.
			info.Int1 = Utility.Rand(rand, 4, 97);
		}

		public override IFilter Clone()
		{
			return base.Clone(new Pixelate());
		}

		public override int GetParamCount()
		{
			return 30;
		}

		/// <summary>
		/// Thirty presets: 0–9 plain, 10–19 grid (Bool1), 20–29 dots (Bool2), size 8 + 2k; index 13
		/// gives size 14 with grid. Other indexes change nothing.
		/// </summary>
		public override void SetParam(int index)
		{
			if (index < 10)
			{
				info.Int1 = 8 + 2 * index;
				info.Bool1 = false;
				info.Bool2 = false;
			}
			else if (index < 20)
			{
				info.Int1 = 8 + 2 * (index - 10);
				info.Bool1 = true;
				info.Bool2 = false;
			}
			else if (index < 30)
			{
				info.Int1 = 8 + 2 * (index - 20);
				info.Bool1 = false;
				info.Bool2 = true;
			}
		}

		public override string GetParamName(int language, int index)
		{
			// Naming a preset changes the filter's own settings, since it goes through SetParam.
			SetParam(index);
			return info.TextInt1Bool1(language, 1, 1);
		}

		public Pixelate()
		{
			Init();
		}

		public unsafe byte[,,] GetMap(Bitmap srcImg)
		{
			int squareSize = info.Int1;

			int width = srcImg.Width;
			int height = srcImg.Height;

			BitmapData data = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);

			int strideHelper = data.Stride - (width * 4);

			int mapWidth = width;
			int mapHeight = height;

			if (squareSize > 1)
			{
				// Rounds up so partial edge blocks get their own cell: width 100 at size 8 gives
				// 12 full blocks plus one, 13 cells.
				mapWidth = width / squareSize;
				mapHeight = height / squareSize;
				if (width % squareSize > 0) mapWidth++;
				if (height % squareSize > 0) mapHeight++;
			}

			byte[,,] map = new byte[mapWidth, mapHeight, 4];

			byte* ptr0 = (byte*)data.Scan0.ToPointer();
			byte* ptr = ptr0;

			if (squareSize == 1)
			{
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						// The map holds R, G, B, A, while bitmap memory is ordered B, G, R, A.
						map[x, y, 0] = ptr[2];
						map[x, y, 1] = ptr[1];
						map[x, y, 2] = ptr[0];
						map[x, y, 3] = ptr[3];

						ptr += 4;
					}
					ptr += strideHelper;
				}
			}
			else
			{
				for (int mapX = 0; mapX < mapWidth; mapX++)
				{
					for (int mapY = 0; mapY < mapHeight; mapY++)
					{
						double sR = 0.0;
						double sG = 0.0;
						double sB = 0.0;
						double sA = 0.0;
						int n = 0;
						for (int i = 0; i < squareSize; i++)
						{
							for (int j = 0; j < squareSize; j++)
							{
								// Edge blocks average only the pixels inside the image; n counts
								// them, so the last column of a 100px image at size 8 averages 4
								// pixel columns.
								if (mapX * squareSize + j < width && mapY * squareSize + i < height)
								{
									ptr = ptr0 + (mapY * squareSize + i) * data.Stride + (mapX * squareSize + j) * 4;
									sR += ptr[2];
									sG += ptr[1];
									sB += ptr[0];
									sA += ptr[3];
									n++;
								}
							}
						}
						if (n > 0)
						{
							map[mapX, mapY, 0] = Utility.Byte(sR / n);
							map[mapX, mapY, 1] = Utility.Byte(sG / n);
							map[mapX, mapY, 2] = Utility.Byte(sB / n);
							map[mapX, mapY, 3] = Utility.Byte(sA / n);
						}
					}
				}
			}

			Utility.UnlockBits(srcImg, data);

			return map;
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			int squareSize = info.Int1;

			// Size 1 returns a plain copy, skipping the grid, the alpha copy and ApplyBrush.
			if (squareSize == 1) return (Bitmap)srcImg.Clone();

			byte[,,] map = GetMap(srcImg);

			int mapWidth = map.GetLength(0);
			int mapHeight = map.GetLength(1);

			Bitmap dstImg = MyImage.NewImage(srcImg, info.Color1);
			Graphics g = Graphics.FromImage(dstImg);
			g.SmoothingMode = SmoothingMode.None;

			int d = 0;
			if (info.Bool2)
			{
				// Dots are inset by d on each side: size 40 gives d = 2 and a 36px circle; sizes
				// under 40 get d = 1.
				d = Math.Max(1, squareSize / 20);
				g.SmoothingMode = SmoothingMode.AntiAlias;
			}

			System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(info.Color1);
			System.Drawing.Pen pen = new System.Drawing.Pen(Color.Black);

			for (int i = 0; i < mapWidth; i++)
			{
				for (int j = 0; j < mapHeight; j++)
				{
					// The map's alpha is left out here; CopyAlpha restores alpha afterwards.
					brush.Color = Color.FromArgb((int)map[i, j, 0], (int)map[i, j, 1], (int)map[i, j, 2]);

					if (info.Bool2)
					{
						g.FillEllipse(brush, i * squareSize + d, j * squareSize + d, squareSize - 2 * d, squareSize - 2 * d);
					}
					else
					{
						g.FillRectangle(brush, i * squareSize, j * squareSize, squareSize, squareSize);
						// Grid lines are drawn on each cell's top and left edges, coloured by the
						// source pixel at the top-left of the mirrored cell (mapWidth-1-i,
						// mapHeight-1-j).
						if (info.Bool1 && (mapWidth - 1 - i >= 0) && (mapHeight - 1 - j >= 0))
						{
							pen.Color = srcImg.GetPixel((mapWidth - 1 - i) * squareSize, (mapHeight - 1 - j) * squareSize);
							g.DrawLine(pen, i * squareSize, j * squareSize, (i + 1) * squareSize, j * squareSize);
							g.DrawLine(pen, i * squareSize, j * squareSize, i * squareSize, (j + 1) * squareSize);
						}
					}
				}
			}

			g.Dispose(); g = null;

			MyImage.CopyAlpha(srcImg, dstImg);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
