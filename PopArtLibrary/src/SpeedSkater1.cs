/*
 * Builds a poster-style effect around a thresholded photo. ApplyEffect paints coloured
 * quadrilaterals and a tilted band onto an enlarged white canvas and draws the thresholded image
 * onto a second canvas at the same offset. It then recolours the first canvas pixel by pixel,
 * comparing the second canvas's green channel with the threshold info.Int1. The twenty parameter
 * steps only set that threshold, and InitParams runs again after base.Init so a reset restores the
 * effect's own colours.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	public class SpeedSkater1 : VectorThreshold
	{
		#region Constructor & clone

		public override IFilter Clone()
		{
			return Clone((IFilter)new SpeedSkater1());
		}

		public override int GetParamCount()
		{
			return 20;
		}
		/// <summary>
		/// Maps parameter index 0..19 to threshold 50..145 in steps of 5, e.g. index 3 gives 50 +
		/// 15 = 65.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 50 + index * 5;
		}
		/// <summary>
		/// Naming a parameter goes through SetParam, so it also overwrites info.Int1 with that
		/// step's threshold.
		/// </summary>
		public override String GetParamName(int language, int index)
		{
			SetParam(index);

			return info.TextInt1(language, 1);
		}

		public SpeedSkater1() : base(EffectType.SpeedSkater1)
		{
			base.effectType = EffectType.SpeedSkater1;
			this.hasColorPalette = true;

			InitParams();
		}

		/// <summary>
		/// InitParams runs after base.Init so these effect defaults are applied after whatever the
		/// base resets.
		/// </summary>
		public override void Init()
		{
			base.Init();

			InitParams();
		}
		private void InitParams()
		{
			info.Color1 = Color.Black;
			vectorize.TransparentBackground = false;
			info.boolPar[2] = new BoolParameter(LanguageItem.PopBackground, false, LanguageItem.ToggleThreshForeground);
			info.colorPar[1] = new ColorParameter(Color.FromArgb(24, 14, 40), LanguageItem.STOutline);
			info.colorPar[2] = new ColorParameter(Color.FromArgb(240, 90, 66), LanguageItem.SkaterShirt);
			info.colorPar[3] = new ColorParameter(Color.FromArgb(0, 40, 160), LanguageItem.SkaterPants);
			info.colorPar[4] = new ColorParameter(Color.FromArgb(255, 228, 64), LanguageItem.SkaterSkin);
		}

		#endregion

		public override unsafe Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
		{
			layerInfo.Clear();

			int width = srcImg.Width;
			int height = srcImg.Height;

			// Margins scale with the source width only: a 430-pixel-wide image gives w = 4300/215
			// = 20 and h = 12900/255 = 50; the canvas gains 2w columns and 2*(h/2) rows, so an odd
			// h adds one row less.
			int w = (int)((width * 10) / 215F);
			int h = (int)((width * 30) / 255F);

			Bitmap dstImg = MyImage.NewImage(srcImg, width + w + w, height + h / 2 + h / 2, Color.White);

			Bitmap background;

			// calculate image including outlines
			using (Graphics g = Graphics.FromImage(dstImg))
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

				Point[] points = new Point[4];
				points[0] = new Point(h, h / 2);
				points[1] = new Point(dstImg.Width - w, h);
				points[2] = new Point(dstImg.Width - w, dstImg.Height - h / 2 - w);
				points[3] = new Point(2 * w, dstImg.Height - h + w);

				using (SolidBrush brush = new SolidBrush(Color.White))
				{
					brush.Color = info.Color5;
					g.FillPolygon(brush, points);

					points[0] = new Point(w, h);
					points[1] = new Point(dstImg.Width - w, h / 2);
					points[2] = new Point(dstImg.Width - w, dstImg.Height - h - h / 2);
					points[3] = new Point(w, dstImg.Height - h);

					// The second quadrilateral is drawn over the first at alpha 200, so the
					// info.Color5 shape still shows through and around it.
					brush.Color = Color.FromArgb(200, info.Color4.R, info.Color4.G, info.Color4.B);
					g.FillPolygon(brush, points);

					// Anchor two fifths of the way along the first quadrilateral's lower edge,
					// from (2w, H-h+w) towards (W-w, H-h/2-w).
					points[3] = new Point(2 * w + (dstImg.Width - w - 2 * w) * 2 / 5, dstImg.Height - h + w + (dstImg.Height - h / 2 - w - (dstImg.Height - h + w)) * 2 / 5);

					// space and polavisktur
					g.TranslateTransform(points[3].X, points[3].Y);

					g.RotateTransform(-12F);

					brush.Color = info.Color2;
					// After the -12 degree rotation this rectangle extends upward from the anchor,
					// so the info.Color2 band lies above a tilted line through it.
					g.FillRectangle(brush, 0, -dstImg.Height * 2 / 3, dstImg.Width, dstImg.Height * 2 / 3);
				}

				// krita outlines space

				g.ResetTransform();
				// The transform is reset and antialiasing switched off so the side strips are
				// painted in plain canvas pixels with hard edges, whitening anything drawn into
				// the w-wide margins.
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

				g.FillRectangle(Brushes.White, 0, 0, w + 1, dstImg.Height);
				g.FillRectangle(Brushes.White, dstImg.Width - w, 0, w + 1, dstImg.Height);

			}

			background = MyImage.NewImage(dstImg, Color.White);

			// add image
			using (Graphics g = Graphics.FromImage(background))
			{
				g.DrawImage(thresholdImg, new Rectangle(w, h / 2, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
			}

			// The layer background is copied before the pixel loop, so it holds the shapes without
			// the recolouring.
			if (exportLayers && !isPreview)
				bgImg = (Bitmap)dstImg.Clone();

			System.Drawing.Imaging.BitmapData dstData = Utility.LockBits(dstImg, dstImg.Width, dstImg.Height);
			System.Drawing.Imaging.BitmapData bgData = Utility.LockBits(background, background.Width, background.Height, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			// Bytes to skip after a row of width pixels to reach column w of the next row; the
			// same value advances dstPtr, so both locked images need equal strides.
			int offset = bgData.Stride - (width * 4);

			// The thresholded photo lies at (w, h / 2), so both pointers start there.
			byte *bgPtr = (byte *) bgData.Scan0.ToPointer() + (h / 2) * bgData.Stride + w * 4;
			byte *dstPtr = (byte *) dstData.Scan0.ToPointer() + (h / 2) * dstData.Stride + w * 4;

			for (int i = 0; i < height; i ++)
			{
				for (int j = 0; j < width; j ++)
				{
					// The green byte of the thresholded photo is the blend weight; 32-bit GDI+
					// pixel bytes run B, G, R, A.
					int alpha = bgPtr[1];
					int invAlpha = 255 - alpha;

					// A pixel is processed when the weight is at or above info.Int1 with
					// info.Bool3 false, or at or below it with info.Bool3 true; all others keep
					// their canvas colour.
					if (!(info.Bool3 == false && alpha < info.Int1 || info.Bool3 == true && alpha > info.Int1))
					{
						bool hitColor = false;

						// Dark pixels (R, G <= 128, B <= 138) outside the colour test R>=55,
						// G>=80, B<=139 are blended toward info.Color3; e.g. Bool3 false, weight
						// 200, R 40, Color3.R 240 gives (55*40 + 200*240)/255 = 196.
						if (!(dstPtr[2] >= 55 && dstPtr[1] >= 80 && dstPtr[0] <= 139))
						{
							if (dstPtr[2] <= 128 && dstPtr[1] <= 128 && dstPtr[0] <= (138))
							{
								if (info.Bool3)
								{
									dstPtr[2] = (byte)((alpha * dstPtr[2] + invAlpha * info.Color3.R) / 255);
									dstPtr[1] = (byte)((alpha * dstPtr[1] + invAlpha * info.Color3.G) / 255);
									dstPtr[0] = (byte)((alpha * dstPtr[0] + invAlpha * info.Color3.B) / 255);
								}
								else
								{
									dstPtr[2] = (byte)((invAlpha * dstPtr[2] + alpha * info.Color3.R) / 255);
									dstPtr[1] = (byte)((invAlpha * dstPtr[1] + alpha * info.Color3.G) / 255);
									dstPtr[0] = (byte)((invAlpha * dstPtr[0] + alpha * info.Color3.B) / 255);
								}
								hitColor = true;
							}
						}

						if (!hitColor)
						{
							if (info.Bool3 == true && alpha <= info.Int1 || info.Bool3 == false && alpha >= info.Int1)
							{
								// Pixels that pass the colour test are blended toward info.Color5
								// with the weights swapped relative to the Color3 case; pixels in
								// neither range stay unchanged.
								if (dstPtr[2] >= 55 && dstPtr[1] >= 80 && dstPtr[0] <= 139)
								{
									if (info.Bool3)
									{
										dstPtr[2] = (byte)((invAlpha * dstPtr[2] + alpha * info.Color5.R) / 255);
										dstPtr[1] = (byte)((invAlpha * dstPtr[1] + alpha * info.Color5.G) / 255);
										dstPtr[0] = (byte)((invAlpha * dstPtr[0] + alpha * info.Color5.B) / 255);
									}
									else
									{
										dstPtr[2] = (byte)((alpha* dstPtr[2] + invAlpha * info.Color5.R) / 255);
										dstPtr[1] = (byte)((alpha * dstPtr[1] + invAlpha * info.Color5.G) / 255);
										dstPtr[0] = (byte)((alpha * dstPtr[0] + invAlpha * info.Color5.B) / 255);
									}
								}
							}
						}
					}

					dstPtr += 4;
					bgPtr += 4;
				}
				dstPtr += offset;
				bgPtr += offset;
			}

			Utility.UnlockBits(dstImg, dstData);
			Utility.UnlockBits(background, bgData);
			Utility.DisposeImage(ref background);

			if (exportLayers && !isPreview)
			{
				// In layer mode the recoloured canvas is returned through layerInfo, which was
				// cleared at the start of the call, and the caller receives null.
				layerInfo.Add(new LayerInfo(dstImg, LP.Text(language, LanguageItem.POorigLayer), 100));

				return null;
			}
			else
				return dstImg;
		}
	}
}
