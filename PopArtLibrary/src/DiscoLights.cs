/*
 * Averages the source over a grid of square cells and can raise each average to full saturation.
 * It then draws one anti-aliased filled circle per cell in that color, on a new image filled with
 * the background color, and passes the result to ApplyBrush. SetParam and GetParamName map 40
 * preset indexes onto grid size and the saturation flag.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
    /// <summary>
    /// Kisebb négyzetekre bontja a képet, melyek átlagoló színe alapján terítetteket rajzol.
    /// </summary>
    public class DiscoLights : Filter
    {
        public override void Init()
        {
            effectType = EffectType.PA_DiscoLights;
            // Grid size defaults to 20 px within 10..100; Bool1 switches full saturation of the
            // cell colors; Color1 is the background behind the circles.
            info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.gridsize, 20, 10, 100, LanguageItem.pixelUnit, "px"),
				new BoolParameter(LanguageItem.blackOrWhite, true, LanguageItem.blackOrWhiteText),
				null,
				new ColorParameter(LanguageItem.backColor, Color.Black, LanguageItem.basecolorText),
				null);
        }

        public override void RandomValues()
        {
            info.Int1 = Utility.Rand(rand, 1, 50);
            // Picks a random grid size and a dark background from the PMS palette.
            info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
        }

        public override IFilter Clone()
        {
            return base.Clone(new DiscoLights());
        }

		public DiscoLights() { Init(); }

        public override int GetParamCount()
        {
            return 40;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            // Indexes 0-19 turn saturation on and 20-39 turn it off, each giving grid sizes 10 to
            // 29; index 25 yields grid 15 without saturation. The background always resets to
            // black.
            if (index < 20)
            {
                info.Int1 = 10 + index;
                info.Bool1 = true;
            }
            else
            {
                info.Int1 = 10 + (index - 20);
                info.Bool1 = false;
            }
            info.Color1 = Color.Black;
        }

        public override string GetParamName(int language, int index)
        {
            // Applies the preset to info before formatting its text, so the filter is left set to
            // that index.
            SetParam(index);
			return info.TextInt1Bool1(language, 1, 1);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
			int width = srcImg.Width;
			int height = srcImg.Height;

			BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);

            int gridSize = info.Int1;
			int gridAreaWidth = width / gridSize;
			int gridAreaHeight = height / gridSize;

			// Round up so partial cells at the right and bottom edges count: width 105 with grid
			// 20 gives 6 columns, the last one 5 px wide.
			if (width % gridSize > 0) gridAreaWidth += 1;
			if (height % gridSize > 0) gridAreaHeight += 1;

            byte[,,] Colors = new byte[gridAreaWidth, gridAreaHeight, 3];

			unsafe
			{
				byte* src = (byte*)srcData.Scan0.ToPointer();

				for (int i = 0; i < gridAreaWidth; i++)
				{
					for (int j = 0; j < gridAreaHeight; j++)
					{
						double r = 0;
						double gg = 0;
						double b = 0;
						int count = 0;

						for (int y = 0; y < gridSize; y++)
						{
							for (int x = 0; x < gridSize; x++)
							{
								// Skips positions past the image edge, so partial cells average
								// only real pixels.
								if (i * gridSize + x < width && j * gridSize + y < height)
								{
									byte* s = src + ((j * gridSize + y) * srcData.Stride + (i * gridSize + x) * 4);
									r += s[2];
									gg += s[1];
									b += s[0];
									count++;
								}
							}
						}
						if (count > 0)
						{
							RGB color = new RGB(Utility.Byte(r / count), Utility.Byte(gg / count), Utility.Byte(b / count));
							if (info.Bool1)
							{
								ColorSpace.HSL hsl = ColorSpace.ColorSpaceConverter.RGB2HSL(color);
								// Full saturation keeps hue and lightness but makes the average as
								// vivid as possible before converting back.
								hsl.S = 1;
								ColorSpace.ColorSpaceConverter.HSL2RGB(hsl, color);
							}

							Colors[i, j, 0] = color.Red;
							Colors[i, j, 1] = color.Green;
							Colors[i, j, 2] = color.Blue;
						}

					}
				}
			}

			Utility.UnlockBits(srcImg, srcData);
			Bitmap resultImage;

			resultImage = MyImage.NewImage(srcImg, info.Color1);

			Graphics g = Graphics.FromImage(resultImage);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			SolidBrush brush = new SolidBrush(info.Color1);
			// The inset keeps circles apart: grid 20 gives an inset of 2 and a 16 px circle, and
			// grids below 20 give an inset of 1.
			int dif = Math.Max(1, gridSize / 10);
			for (int i = 0; i < gridAreaWidth; i++)
			{
				for (int j = 0; j < gridAreaHeight; j++)
				{
					brush.Color = Color.FromArgb(Colors[i, j, 0], Colors[i, j, 1], Colors[i, j, 2]);
					// Circles in partial edge cells are drawn at full size and cut off by the
					// image border.
					g.FillEllipse(brush, i * gridSize + dif, j * gridSize + dif, gridSize - 2 * dif, gridSize - 2 * dif);
				}
			}

			g.Dispose();
			g = null;

			return ApplyBrush(srcImg, resultImage);
        }
    }
}
