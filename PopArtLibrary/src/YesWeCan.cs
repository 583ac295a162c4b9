/*
 * Posterizes the source into four chosen colours by darkness, with horizontal stripes in the
 * mid-light band. It can add a text caption under the picture and a frame around everything, then
 * passes the result to ApplyBrush. The optional edge-preserving blur and gamma correction only
 * shape a mask used to pick colours, which are then written into a copy of the source. Bool1,
 * Bool2 and Bool3 switch the frame, blur and caption, and Int1 drives gamma. Color1 to Color4 run
 * from darkest to lightest tone; Color1 also fills the caption band, Color3 colours the caption
 * text and Color4 the frame.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// YesWeCan Filter
    /// </summary>
	public unsafe class YesWeCan : Filter
	{
		#region Variables
		/// <summary>
        /// Edge Preserving Blur Filter
        /// </summary>
		EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();

		/// <summary>
        /// Gamma Correction Filter
        /// </summary>
		GammaCorrection gammaCorrection = new GammaCorrection(100);
		#endregion

		/// <summary>
		/// YesWeCan constructor
		/// </summary>
		public YesWeCan()
		{
			Init();
		}

        /// <summary>
        /// Filter Initialisation
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.YESWECAN;
            // Gamma defaults to 100 within 10 to 500, and the border, smoothing and caption
            // switches all start on.
            info.Initialize(effectType, false, false, true,
                new IntParameter[] {
                new IntParameter(LanguageItem.INPUT_GAMMA, 100, 10, 500, LanguageItem.INPUT_GAMMA_DESCRIPTION, ""),
                IntParameter.Dummy(),
                },
                new BoolParameter[] {
                new BoolParameter(LanguageItem.PAR_BORDER, true, LanguageItem.PAR_BORDER_DESCRIPTION),
                new BoolParameter(LanguageItem.PARA_SMOOTH, true, LanguageItem.PARA_SMOOTH_DESCRIPTION),
				new BoolParameter(LanguageItem.BLOCK_TEXT_FRAME, true,LanguageItem.BLOCK_TEXT_FRAME_DESCRIPTION),
				},
                new ColorParameter[] {
                new ColorParameter(LanguageItem.COLOR_BORDER, Color.FromArgb(0, 50, 77), LanguageItem.COLOR_BORDER_DESCRIPTION),
                new ColorParameter(LanguageItem.COLOR_BACKGROUND, Color.FromArgb(215, 26, 33), LanguageItem.COLOR_BACKGROUND_DESCRIPTION),
                new ColorParameter(LanguageItem.COLOR_SHADOW_1, Color.FromArgb(124, 164, 174), LanguageItem.COLOR_SHADOW_1_DESCRIPTION),
                new ColorParameter(LanguageItem.COLOR_SHADOW_2, Color.FromArgb(252, 228, 168), LanguageItem.COLOR_SHADOW_2_DESCRIPTION),
				},
                null);

            // Gradient and strings
            info.intPar[0].SetGradient(Color.Black, Color.White);
            // The caption defaults to the shown text in bold Arial Black at size 10.
            info.InitializeString(new StringParameter(LanguageItem.INPUT_SIGN, "Your Text", LanguageItem.BLOCK_TEXT_FRAME_DESCRIPTION), "Arial Black", 10.0f, FontStyle.Bold);
        }

        /// <summary>
        /// Initializes filter parameters with random values
        /// </summary>
        public override void RandomValues()
        {
            // Afterwards Int1 and the colours are overridden: Color1, used for the darkest pixels,
            // comes from GetDarkColor, and Color4, used for the lightest, from GetLightColor,
            // which keeps the tone ramp ordered.
            info.RandomValues(rand);

            // Integer
            info.Int1 = 80 + Utility.Rand(rand, 41);

            // Colors
            info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
            info.Color2 = ColorSpace.PMS.RandomColor(rand, false);
            info.Color3 = ColorSpace.PMS.RandomColor(rand, false);
            info.Color4 = ColorSpace.PMS.GetLightColor(rand);
        }
		#region ApplyFilter
		/// <summary>
		/// Clone Filter
		/// </summary>
		/// <returns>Clone instance</returns>
		public override IFilter Clone()
		{
			return base.Clone(new YesWeCan());
		}

		/// <summary>
		/// Get the number of transitions in the film
		/// </summary>
		/// <returns>Number of transitions</returns>
		public override int GetParamCount()
		{
			// Twenty steps, combined with SetParam's Int1 = 50 + 10 * index, cover gamma values
			// from 50 to 240.
			return 20;
		}

		/// <summary>
		/// Setup the parameters to create a film transition
		/// </summary>
		/// <param name="index">Film transition number</param>
		public override void SetParam(int index)
		{
			// Integer
			info.Int1 = 50 + 10 * index;
		}

		/// <summary>
		/// Get the description of the film transition
		/// </summary>
		/// <param name="language">Language</param>
		/// <param name="index">Film transition number</param>
		/// <returns>Film transition description</returns>
		public override string GetParamName(int language, int index)
		{
			// Calling SetParam here means that asking for a name also leaves Int1 at that step's
			// value, e.g. index 5 leaves 100.
			SetParam(index);
			return info.TextInt1(language, 1);
		}


		/// <summary>
		/// Apply the color to the pixel
		/// </summary>
		/// <param name="val">Selection border</param>
		/// <param name="r">Red</param>
		/// <param name="g">Green</param>
		/// <param name="b">Blue</param>
		/// <returns>True if the pixel is selected</returns>
		bool Darker(int val, int r, int g, int b)
		{
			// True when at least two of the three channels are below val. With val 80, (70, 90,
			// 60) passes on red and blue, while (70, 90, 90) fails.
			if ((r < val && g < val) || (r < val && b < val) || (g < val && b < val))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Applies a filter
		/// </summary>
		/// <param name="srcImg">source image</param>
		/// <returns>destiny image</returns>
		public override Bitmap Apply(Bitmap srcImg)
		{
			// Sizes
			int width = srcImg.Width;
			int height = srcImg.Height;

			Bitmap tmpImg = null;
			// Bool2 chooses between a blurred mask and a plain copy; either way tmpImg is only
			// read for thresholds and is disposed after the loop.
			if (info.Bool2)
			{
				// Edge preserving blur filter
				tmpImg = edgePreservingBlur.Apply(srcImg);
			}
			else
			{
				// Mask
				tmpImg = (Bitmap)srcImg.Clone();
			}
			// Gamma is applied to the mask in place and skipped when Int1 is at its default of
			// 100.
			if (info.Int1 != 100)
			{
				// Gamma Correction Filter
				gammaCorrection.info.Int1 = info.Int1;
				gammaCorrection.Apply(ref tmpImg);
			}

			// Selection image
			Bitmap imgSel = (Bitmap)srcImg.Clone();

			BitmapData srcData = Utility.LockBits(imgSel, width, height);
			// The mask is locked read-only as 32-bit ARGB, and the selection copy is locked
			// through Utility.LockBits at the same size.
			BitmapData maskData = Utility.LockBits(tmpImg, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			// srcOffset is the mask's row padding and is added to both pointers, so the walk
			// relies on both locks sharing the 4-bytes-per-pixel layout and stride.
			int srcOffset = maskData.Stride - width * 4;

			// This sets the stripe height in rows: 1 below 500 rows, 3 for 1200 rows.
			int line = 1 + height / 500;

			byte* mask = (byte*)maskData.Scan0.ToPointer();
			byte* sel = (byte*)srcData.Scan0.ToPointer();
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// Bytes come in blue, green, red order, so mask[2] is red. Tests run from the
					// darkest threshold up and the first match wins: below 80 gives Color1, below
					// 120 Color2, below 160 Color3, below 200 stripes, otherwise Color4. Alpha is
					// left as in the copy.
					if (Darker(80, mask[2], mask[1], mask[0]))
					{
						sel[2] = info.Color1.R; sel[1] = info.Color1.G; sel[0] = info.Color1.B;
					}
					else if (Darker(120, mask[2], mask[1], mask[0]))
					{
						sel[2] = info.Color2.R; sel[1] = info.Color2.G; sel[0] = info.Color2.B;
					}
					else if (Darker(160, mask[2], mask[1], mask[0]))
					{
						sel[2] = info.Color3.R; sel[1] = info.Color3.G; sel[0] = info.Color3.B;
					}
					else if (Darker(200, mask[2], mask[1], mask[0]))
					{
						// Lines
						if ((y / line) % 2 == 0)
						{
							sel[2] = info.Color3.R; sel[1] = info.Color3.G; sel[0] = info.Color3.B;
						}
						else
						{
							sel[2] = info.Color4.R; sel[1] = info.Color4.G; sel[0] = info.Color4.B;
						}
					}
					else
					{
						sel[2] = info.Color4.R; sel[1] = info.Color4.G; sel[0] = info.Color4.B;
					}


					// Both pointers move one 4-byte pixel.
					mask += 4; sel += 4;
				}
				mask += srcOffset; sel += srcOffset;
			}
			Utility.UnlockBits(imgSel, srcData);
			Utility.UnlockBits(tmpImg, maskData);
			// The mask is no longer needed once imgSel holds the colours.
			Utility.DisposeImage(ref tmpImg);
			Bitmap popArtImg = null;

			// The caption needs both the switch and a non-empty String1; otherwise the else branch
			// copies imgSel without a text band.
			if (info.Bool3 && info.String1.Length > 0)
			{
				try
				{
					// Draw text and border
					float textHeight = imgSel.Height * 228.0f / 1000.0f;

					// The planned band height is 22.8% of the picture height, e.g. 228 pixels for
					// 1000 rows.
					Font font = Fonts.GetFont(info.FamilyName, info.fontStyle, imgSel.Width, 0, textHeight, info.String1);
					if (font != null)
					{
						Size textSize = Fonts.MeasureString(font, info.String1);
						float cHeight = textSize.Height * 20.0f / 19.0f;
						// The measured height is padded by 20/19. If that is at most half the
						// planned band, the font is rebuilt at a third of the band height in
						// pixels and the band keeps its size; otherwise the band takes the padded
						// measured height.
						if (cHeight <= textHeight / 2)
						{

							font = Fonts.GetFont(info.FamilyName, textHeight / 3, info.fontStyle, GraphicsUnit.Pixel, null);
						}
						else
						{
							textHeight = cHeight;
						}

					}

					// Create new image
					popArtImg = MyImage.NewImage(srcImg, imgSel.Width, imgSel.Height + (int)textHeight);

					Graphics graph = Graphics.FromImage(popArtImg);
					// The text area is the full-width strip directly below the picture, textHeight
					// tall.
					RectangleF textRect = new RectangleF(0, imgSel.Height, imgSel.Width, textHeight);

					SolidBrush brush = new SolidBrush(info.Color1);

					// Draw background
					graph.SmoothingMode = SmoothingMode.None;
					// The band is filled with Color1 without smoothing, for hard edges.
					graph.FillRectangle(brush, textRect);

					graph.SmoothingMode = SmoothingMode.AntiAlias;

					//Draw image
					graph.DrawImage(imgSel, new Rectangle(0, 0, imgSel.Width, imgSel.Height), 0, 0, imgSel.Width - 1, imgSel.Height, GraphicsUnit.Pixel);

					// Without a font the band is still drawn but stays empty.
					if (font != null)
					{
						// Draw text
						brush.Color = info.Color3;
						graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

						StringFormat format = Fonts.GetStringFormat(StringAlignment.Center, StringAlignment.Center);
						graph.DrawString(info.String1, font, brush, textRect, format);
						brush.Dispose(); brush = null;
						format.Dispose(); format = null;
						font.Dispose(); font = null;
					}

					graph.Dispose(); graph = null;
				}
				catch (Exception ex)
				{
					// Errors while building the caption are reported through MyMsgBox.ErrorBoxDev
					// instead of propagating.
					MyMsgBox.ErrorBoxDev(ex);
				}
			}
			else
			{
				// Join the images
				popArtImg = (Bitmap)imgSel.Clone();
				Graphics graph = Graphics.FromImage(popArtImg);
				graph.DrawImage(imgSel, new Rectangle(0, 0, imgSel.Width, imgSel.Height), 0, 0, imgSel.Width - 1, imgSel.Height, GraphicsUnit.Pixel);
				graph.Dispose();
			}
			Utility.DisposeImage(ref imgSel);

			// Frame
			if (info.Bool1)
			{
				// The frame width is the composed image's shorter side times 46/1348, measured
				// after any caption band is added, e.g. 23 for a 674-pixel side.
				int block = Math.Min(popArtImg.Width, popArtImg.Height) * 46 / 1348;
				// The frame uses Color4, the lightest tone.
				OutsideFrame of = new OutsideFrame(block, block, info.Color4);
				imgSel = of.Apply(popArtImg);
				of.Dispose();
				Utility.DisposeImage(ref popArtImg);

				// Color Aplication
				return ApplyBrush(srcImg, imgSel);
			}

			// Color Aplication
			return ApplyBrush(srcImg, popArtImg);
		}
		#endregion
	}
}
