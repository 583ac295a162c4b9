/*
 * Produces a night-vision look. Brightness and noise are added, each pixel's luminance is mapped
 * onto one tint color, and the result is blurred. An optional vignette and a caption along the
 * bottom are then applied. The helper filters are fields reused on every call, so Apply sets their
 * parameters before each use.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
	public class NightVision : Filter
	{
		public override void Init() 
		{
			effectType = EffectType.PopNightVision;
			info.Initialize(effectType, false, false, true,
				new IntParameter[]{
					new IntParameter(LanguageItem.Brightness, 30, 0, 100, LanguageItem.Fixed, ""),
					new IntParameter(LanguageItem.Noise, 40, 0, 200, LanguageItem.ExceptGray, "")},
				new BoolParameter[]{
					new BoolParameter(LanguageItem.Vignetted, true, LanguageItem.Use),
					null,
					new BoolParameter(LanguageItem.ShowAdvertisement, true, LanguageItem.Advertisement)},
				new ColorParameter[]{
					new ColorParameter(LanguageItem.BrightnessColor, Color.FromArgb(255, 4, 32, 4), LanguageItem.FixedColor), 
					new ColorParameter(LanguageItem.NoiseColor, Color.FromArgb(255, 114, 230, 100), LanguageItem.ExceptGrayColor),
					new ColorParameter(LanguageItem.AdvertisementText, Color.FromArgb(255, 224, 224, 96), LanguageItem.ColorOrImage)},
				null);
			info.InitializeString(
				new StringParameter(LanguageItem.NightVision, ">>> 2010 WWW.PRIBERO.NL NIGHT VISION", LanguageItem.Advertisement), 
				"Tahoma", 10, FontStyle.Bold);
		}
		public override void RandomValues()
		{
			info.Int1 = 25 + Utility.Rand(rand, 51);
			info.Int2 = Utility.Rand(rand, 20, 61);
			info.Color1 = Color.FromArgb(255, 4, 32, 4);
			info.Color2 = Color.FromArgb(255, 114, 230, 100);
			info.Color3 = Color.FromArgb(255, 224, 224, 96);
		}
		public override IFilter Clone() 
		{
			return base.Clone(new NightVision());
		}

		private BrightnessContrast brightnessContrast = new BrightnessContrast();
		private AddNoise addNoise = new AddNoise();
		private GaussianBlur gaussianBlur = new GaussianBlur(7);

		public NightVision() 
		{
			Init();
		}
		public override int GetParamCount()
		{
			return 20;
		}
		public override int GetParamMainIndex()
		{
			return 4;
		}
		/// <summary>
		/// Presets 0-9 set brightness from 25 to 70 with vignetting. Presets 10-19 repeat the same
		/// brightness without it, so index 13 gives 40 and no vignette.
		/// </summary>
		public override void SetParam(int index)
		{
			if (index < 10)
			{
				info.Int1 = 25 + index*5;
				info.Bool1 = true;
			}
			else
			{
				info.Int1 = 25 + (index - 10)*5;
				info.Bool1 = false;
			}
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1Bool1(language, 1, 1);
		}
		public override Bitmap Apply(Bitmap srcImg) 
		{
			int width = srcImg.Width;
			int height = srcImg.Height;

			brightnessContrast.info.Int1 = info.Int1;
			brightnessContrast.info.Int2 = 110;
			Bitmap bmp = brightnessContrast.Apply(srcImg);

			addNoise.info.Int1 = info.Int2;
			addNoise.Apply(ref bmp); 

			BitmapData bmData = Utility.LockBits(bmp, width, height);
			int stride = bmData.Stride;
			// Padding bytes at the end of each row; the loop assumes 4 bytes per pixel in blue,
			// green, red, alpha order.
			int offset = stride - width * 4;
			unsafe
			{
				byte* pointer = (byte*)bmData.Scan0.ToPointer();
				for (int j = 0; j < height; ++j)
				{
					for (int i = 0; i < width; ++i)
					{
						// Luminance uses the Rec. 709 weights and then scales the tint color,
						// leaving alpha untouched. With value 200 and tint (114, 230, 100), the
						// pixel becomes (89, 180, 78).
						byte value = (byte)(0.2125f * pointer[2] + 0.7154f * pointer[1] + 0.0721f * pointer[0]);
						pointer[2] = (byte)(info.Color2.R * value / 255);
						pointer[1] = (byte)(info.Color2.G * value / 255);
						pointer[0] = (byte)(info.Color2.B * value / 255);
					    pointer += 4;
					}
					pointer += offset;
				}
			}
			Utility.UnlockBits(bmp, bmData);

			gaussianBlur.Apply(ref bmp);

			if (info.Bool1)
			{
				Bitmap bmpVignetting = MyImage.NewImage(srcImg, info.Color1);
				// brushIndex and brushInvert are shared state read by ApplyBrush. They are
				// switched to an inverted brush 1 for the vignette and restored afterwards, so a
				// later blend uses the user's choice.
				int oldBrushIndex = brushIndex;
				bool oldBrushInvert = brushInvert;
				brushIndex = 1;
				brushInvert = true;
				bmp = ApplyBrush(bmpVignetting, bmp);
				Utility.DisposeImage(ref bmpVignetting);
				brushIndex = oldBrushIndex;
				brushInvert = oldBrushInvert;
			}
			
			// The caption is drawn only when enabled and non-empty. Any exception is passed to
			// ErrorBoxDev, and Apply carries on without the caption.
			if (info.Bool3 && info.String1.Length > 0)
			{
				try
				{
					float fontsize = Math.Max(15, bmp.Height/40);
					string s = "X" + info.String1 + "X";
					Font f = Fonts.GetFont(info.FamilyName, info.fontStyle, bmp.Width, 0, fontsize, s);
					if (f != null)
					{
						Size sz = Fonts.MeasureString(f, s);
						// The target height is a 40th of the image height, at least 15 (a 1200 px
						// tall image gives 30). If the fitted font measures at most half that, a
						// font a third of the target is used instead; otherwise the target becomes
						// the measured height.
						float fontsize2 = sz.Height*20f/19f;
						if (fontsize2 <= fontsize/2)
						{
							f = Fonts.GetFont(info.FamilyName, fontsize/3, info.fontStyle, GraphicsUnit.Pixel);
						}
						else 
						{
							fontsize = fontsize2;
						}
					}
					if (f != null)
					{
						Graphics gr = Graphics.FromImage(bmp);

						RectangleF rf = new RectangleF(
							fontsize/4,
							Math.Max(1, bmp.Height - fontsize - fontsize/4),
							Math.Max(1, bmp.Width - fontsize/4),
							fontsize);
					
						SolidBrush brush = new SolidBrush(info.Color3);
					
						gr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        StringFormat strFormat = Fonts.GetStringFormat(StringAlignment.Near, StringAlignment.Center);
						gr.DrawString(info.String1, f, brush, rf, strFormat);
						brush.Dispose();
						brush = null;
						f.Dispose();
						f = null;
						gr.Dispose();
					}
				}
				catch (Exception ex)
				{
                    MyMsgBox.ErrorBoxDev(ex);
				}
			}

			// With vignetting the result has already been blended, so it is returned as is;
			// otherwise it is blended with the source once.
			if (info.Bool1)
				return bmp;
			else
				return ApplyBrush(srcImg, bmp);
		}
	}
}
