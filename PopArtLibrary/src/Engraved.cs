/*
 * Turns a photo into an engraving. A line pattern chosen by effect type and hatching style is
 * rendered on a white canvas and turned into a two-colour line image by gamma, blur and threshold.
 * Source pixels darker than the Int1 threshold are then painted solid in the foreground colour,
 * and background pixels can be made transparent. A light blur finishes the result. The shared
 * gamma and blur filters are reconfigured before each use, since their settings persist between
 * calls.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
	/// <summary>
	/// Engraved
	/// </summary>
	public class Engraved: Filter
	{
		private Grayscale grayscale = new Grayscale();
		private GammaCorrection gammaCorrection = new GammaCorrection(60);
		/// <summary>
		/// Used both inside GetLineImage and for the final softening, with different Int1 values.
		/// </summary>
		private GaussianBlur gaussianBlur = new GaussianBlur();

		/// <summary>
		/// Wave length and amplitude for the waves style when the effect is not MagicEngraved.
		/// </summary>
		private const int DEF_WaveLength = 200;
		private const int DEF_Amplitude = 20;

		public override void RandomValues()
		{
			// Null checks skip parameters that Init left out for this effect type. Int3 stays a
			// multiple of Int2, and Int6 stays a tenth of Int5.
			info.Int1 = 25 + Utility.Rand(rand, 31);
			info.Int2 = Utility.Rand(rand, 2, 2);
			info.Int3 = info.Int2 * (2 + Utility.Rand(rand, 2));
			info.Int4 = Utility.Rand(rand, 181);
			if (info.intPar[4] != null)
				info.Int5 = Utility.Rand(rand, 50, 251);
			if (info.intPar[5] != null)
				info.Int6 = info.Int5 / 10;
			info.Color1 = PMS.GetDarkColor(rand);
			info.Color2 = PMS.RandomColor(rand, false);
			// When a draw out of 100 exceeds 75, the style is drawn from the whole list; otherwise
			// it comes from the narrower Utility.Rand(rand, 2).
			if (info.listPar[0] != null)
				info.List1 = Utility.Rand(rand, 100) > 75 ? Utility.Rand(rand, info.listPar[0].Maximum) : Utility.Rand(rand, 2);
		}

		public override IFilter Clone()
		{
			return Clone(new Engraved(base.effectType));
		}

		public override int GetParamCount()
		{
			if (base.effectType == EffectType.MagicEngraved)
			{
				return 10;
			}

			// Five threshold presets per hatching style, matching SetParam's index % 5 and index /
			// 5.
			return 5 * info.listPar[0].Maximum;
		}

		public override int GetParamMainIndex()
		{
			return 3;
		}

		public override void SetParam(int index)
		{
			if (base.effectType == EffectType.MagicEngraved)
			{
				info.Int1 = 40;
				info.Int2 = 1;
				info.Int3 = 4;
				info.Int4 = 30;
				// Magic presets vary only the wave length, 10 to 55, with the amplitude a fifth of
				// it; index 7 gives 45 and 9.
				info.Int5 = 10 + 5 * index;
				info.Int6 = info.Int5 / 5;
				info.Bool1 = false;
				info.Color1 = Color.FromArgb(8, 8, 8);
				info.Color2 = Color.White;
			}
			else
			{
				// Index 7 gives threshold 40 and style 1, parallel lines.
				info.Int1 = 30 + (5 * (index % 5));
				info.Int2 = 1;
				info.Int3 = 4;
				info.Int4 = 30;
				info.Bool1 = false;
				info.Color1 = Color.FromArgb(8, 8, 8);
				info.Color2 = Color.White;
				info.List1 = index / 5;
			}
		}

		public override string GetParamName(int language, int index)
		{
			// Running SetParam first makes the name describe the preset and leaves its values in
			// info.
			SetParam(index);
			if (base.effectType == EffectType.MagicEngraved)
			{
				return info.TextInt2(language, 5, 6);
			}

			return info.TextList1(language, info.List1) + ", " + info.TextInt1(language, 1);
		}

		/// <summary>
		/// Int5/Int6 (wave length, amplitude) only for MagicEngraved (DollarBill sets Int5), which has no style list.
		/// </summary>
		public override void Init()
		{
			// Unused slots are passed as null, which is why RandomValues and GetParamCount test
			// intPar and listPar. The style list runs from index 0, cross hatching, to 5, waves,
			// and Apply tests these numbers. DollarBillEngraved starts on waves.
			bool magic = base.effectType == EffectType.MagicEngraved, bill = base.effectType == EffectType.DollarBillEngraved;
			info.Initialize(base.effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Threshold, 40, 0, 255, LanguageItem.Threshold),
				new IntParameter(LanguageItem.LINE_WIDTH, 1, 1, 10, LanguageItem.LINE_WIDTH_EXP, "px"),
				new IntParameter(LanguageItem.LINE_DISTANCE, 4, 1, 100, LanguageItem.LINE_DISTANCE_EXP, "px"),
				new IntParameter(LanguageItem.ROTATION, 30, 0, 180, LanguageItem.ANGLE),
				magic || bill ? new IntParameter(LanguageItem.SHINE_DIST2, 100, 1, 1000, LanguageItem.VALUE_RANGE) : null,
				magic ? new IntParameter(LanguageItem.SHINE_DIST, 20, 1, 1000, LanguageItem.LENGTH) : null,
				new BoolParameter(LanguageItem.DESC_BackgroundTransparent, false, LanguageItem.Transparent),
				new ColorParameter(LanguageItem.DESC_ForegroundColor, Color.FromArgb(8, 8, 8), LanguageItem.ForegroundColor),
				new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
				magic ? null : new ListParameter(LanguageItem.DESC_HatchingStyle, bill ? 5 : 0, LanguageItem.Style, "", false, LanguageItem.CrossHatching,
					LanguageItem.ParallelLines, LanguageItem.Canvas, LanguageItem.Paper, LanguageItem.Marble, LanguageItem.Waves));
		}

		/// <summary>
		/// Engraved constructor
		/// </summary>
		public Engraved(EffectType effectType)
		{
			// Must precede Init, which reads the effect type to choose the parameter set.
			base.effectType = effectType;
			Init();
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			// Common
			int width = srcImg.Width;
			int height = srcImg.Height;

			// Pattern canvas that the branches below draw hatching onto from line width, distance
			// and rotation.
			Bitmap image2 = MyImage.NewImage(srcImg, Color.White);

			Bitmap image3 = null;

			// MagicEngraved and the waves style share the shine renderer; only MagicEngraved takes
			// wave length and amplitude from its own parameters.
			if (base.effectType == EffectType.MagicEngraved || info.List1 == 5)
			{
				// Create "pseudo" waves image
				RenderWaves renderWaves = new RenderWaves(EffectType.RENDER_SHINE_WAVES);
				renderWaves.info.Int1 = info.Int2;
				renderWaves.info.Int2 = info.Int3;
				renderWaves.info.Int3 = info.Int4;
				if (base.effectType == EffectType.MagicEngraved)
				{
					renderWaves.info.Int4 = info.Int5;
					renderWaves.info.Int5 = info.Int6;
				}
				else
				{
					renderWaves.info.Int4 = DEF_WaveLength;
					renderWaves.info.Int5 = DEF_Amplitude;
				}
				renderWaves.Apply(ref image2);
			}
			else if (info.List1 == 2 || info.List1 == 3)
			{
				RenderWaves renderOldPaint = new RenderWaves(EffectType.RENDER_POLY_WAVES);
				renderOldPaint.info.Int1 = info.Int2;
				renderOldPaint.info.Int2 = info.Int3;
				if (info.List1 == 3)
				{
					// Paper is the poly wave pattern with Bool2 set; canvas leaves it unset.
					renderOldPaint.info.Bool2 = true;
				}
				renderOldPaint.Apply(ref image2);
			}
			else if (info.List1 == 4)
			{
				RenderWaves renderOldPaint = new RenderWaves(EffectType.RENDER_SQUARE_WAVES);
				renderOldPaint.info.Int1 = info.Int2;
				renderOldPaint.info.Int2 = info.Int3;
				renderOldPaint.Apply(ref image2);
			}
			else if (base.effectType == EffectType.EffectEngraved && (info.List1 == 0 || info.List1 == 1))
			{
				// Plain waves apply only to EffectEngraved; other effect types on style 0 or 1
				// keep a blank white canvas.
				RenderWaves renderPaint = new RenderWaves(EffectType.RENDER_WAVES);
				renderPaint.info.Int1 = info.Int2;
				renderPaint.info.Int2 = info.Int3;
				renderPaint.info.Int3 = info.Int4;
				renderPaint.Apply(ref image2);
				if (info.List1 == 0)
				{
					// Cross hatching adds a second pattern rotated 90 degrees on its own canvas.
					image3 = MyImage.NewImage(srcImg, Color.White);
					renderPaint.info.Int3 = info.Int4 + 90;
					renderPaint.Apply(ref image3);
				}
			}

			Bitmap grayImg = grayscale.Apply(srcImg);

			// The last argument sets the base cutoff in GetLineImage; the cross lines use 160
			// instead of 180.
			Bitmap srcLines = GetLineImage(grayImg, image2, 180);
			Utility.DisposeImage(ref image2);

			if (image3 != null)
			{
				Bitmap srcLines2 = GetLineImage(grayImg, image3, 160);
				// The rotated lines pass through ReplaceColor, set up with the background colour
				// and black, before being drawn over the first line image.
				ReplaceColor replaceColor = new ReplaceColor(info.Color2, Color.Black, 0, true);
				replaceColor.Apply(ref srcLines2);
				Graphics graphics = Graphics.FromImage(srcLines);
				graphics.DrawImage(srcLines2, 0, 0);
				graphics.Dispose();
				Utility.DisposeImage(ref image3);
				Utility.DisposeImage(ref srcLines2);
			}

			// lock image 1
			Rectangle rect = new Rectangle(0, 0, width, height);
			BitmapData bmpData = grayImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			// lock image 2
			BitmapData bmpData2 = Utility.LockBits(srcLines, width, height);

			// obtain bytes offset on each scan line
			int offset = bmpData.Stride - width * 4;

			try
			{
				unsafe
				{
					// pointers on the 1st pixel
					byte* ptr1 = (byte*)bmpData.Scan0.ToPointer();
					byte* ptr2 = (byte*)bmpData2.Scan0.ToPointer();

					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
						{
							// Only the red channel of the grayscale copy is read. With threshold
							// 40, a gray level of 30 becomes solid foreground colour.
							if (ptr1[2] < info.Int1)
							{
								ptr2[2] = info.Color1.R;
								ptr2[1] = info.Color1.G;
								ptr2[0] = info.Color1.B;
							}
							else
							{
								// Only pixels exactly equal to Color2 get alpha 0, so blended edge
								// pixels keep theirs.
								if (info.Bool1)
								{
									if (ptr2[2] == Color2.R)
										if (ptr2[1] == Color2.G)
											if (ptr2[0] == Color2.B)
												ptr2[3] = 0;
								}
							}
							// advanse to the next pixel
							ptr1 += 4;
							ptr2 += 4;
						}
						ptr1 += offset;
						ptr2 += offset;
					} // end y
				} // unsafe
			}
			catch (Exception ex)
			{
				// The error is reported and the unlocks below still run.
				MyMsgBox.ErrorBoxDev(ex);
			}

			Utility.UnlockBits(grayImg, bmpData);
			Utility.UnlockBits(srcLines, bmpData2);

			// gaussian blur
			gaussianBlur.info.Int1 = 1;
			// Int1 is reset here because GetLineImage left it at twice the line width.
			gaussianBlur.Apply(ref srcLines);


			Utility.DisposeImage(ref grayImg);


			return ApplyBrush(srcImg, srcLines);
		}

		private Bitmap GetLineImage(Bitmap grayImg, Bitmap maskImg, int min)
		{
			MyImage.MakeTransparent(grayImg, maskImg);

			// Clearing to white discards the cloned pixels, so dstImg ends up as maskImg drawn on
			// white.
			Bitmap dstImg = (Bitmap)grayImg.Clone();

			Graphics g = Graphics.FromImage(dstImg);
			g.Clear(Color.White);
			g.DrawImage(maskImg, 0, 0);
			g.Dispose();

			// Gamma is 65 for cross hatching and 55 for other styles.
			gammaCorrection.info.Int1 = (info.List1 == 0) ? 65 : 55;
			gammaCorrection.Apply(ref dstImg);

			// Blur grows with line width, so a 2 px line is blurred with 4.
			gaussianBlur.info.Int1 = 2 * info.Int2;
			gaussianBlur.Apply(ref dstImg);

			// Threshold
			Threshold threshold = new Threshold(min + 25 - info.Int1 / 2, info.Color1, info.Color2, false, false);
			threshold.Apply(ref dstImg);

			return dstImg;
		}
	}
}
