/*
 * Builds a stencil-on-wall picture. A white canvas the size of the threshold image first gets a
 * wall photo, scaled to the full canvas height and centred. The threshold image is then laid over
 * it at partial opacity, either plain or textured with that same wall. Optional text follows in a
 * band a quarter of the canvas high. The wall index lives in info.List1, which SetParam writes.
 * Full-size walls are loaded from file on first use, and the per-wall textures are cached between
 * calls. When layer export is on and this is not a preview, each piece after the wall goes into
 * layerInfo instead of being drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using RenleZa;

namespace PopArtLibrary
{
	public class Banksy : VectorThreshold
	{
		/// <summary>
		/// One Texture object is reused for every call; its Image is pointed at the cached wall
		/// texture just before Apply.
		/// </summary>
		private Texture texture = new Texture();
		/// <summary>
		/// Full-size walls, loaded from file the first time ApplyEffect needs that index and kept
		/// for later calls.
		/// </summary>
		private Bitmap[] wallImg = new Bitmap[MySettings.WALL_COUNT];
		/// <summary>
		/// Small wall images, all loaded from assembly resources in the constructor.
		/// </summary>
		public Bitmap[] wallImgSmall = new Bitmap[MySettings.WALL_COUNT];
		/// <summary>
		/// There is one cached texture per wall, built at the size of the threshold image. It is
		/// rebuilt when a later call uses another size.
		/// </summary>
		private Bitmap[] textureImg = new Bitmap[MySettings.WALL_COUNT];

		public Banksy() : base(EffectType.EFFECTTYPE_BANKSY)
		{
			base.effectType = EffectType.EFFECTTYPE_BANKSY;
			InitParams();
			Assembly assembly = Assembly.GetExecutingAssembly();
			for (int i = 0; i < MySettings.WALL_COUNT; i++)
			{
				// The resource name is the small-wall path plus the wall file name with ".jpg"
				// replaced by ".png".
				wallImgSmall[i] = MyImage.FromResource(assembly, MySettings.WALL_PATH_SMALL + MySettings.WALL_FILES[i].Replace(".jpg", ".png"));
			}
		}

		public override void Init()
		{
			base.Init();
			InitParams();
		}

		public override IFilter Clone()
		{
			return base.Clone(new Banksy());
		}

		public override void RandomValues()
		{
			base.RandomValues();
			// Bool4 turns on the text overlay in ApplyEffect, so random values always include
			// text.
			info.Bool4 = true;
			RandomColors();
		}

		public override void RandomColors()
		{
			base.RandomColors();
			// Picks the text colour Color3 by range: above 75 dark grey, above 50 dark red, above
			// 25 light grey, otherwise a random grey whose three channels are equal and come from
			// rand.Next(255), that is 0 to 254.
			int num = Utility.Rand(rand, 0, 100);
			if (num > 75)
			{
				info.Color3 = Color.FromArgb(32, 32, 32);
			}
			else if (num > 50)
			{
				info.Color3 = Color.FromArgb(160, 0, 0);
			}
			else if (num > 25)
			{
				info.Color3 = Color.FromArgb(224, 224, 224);
			}
			else
			{
				num = rand.Next(255);
				info.Color3 = Color.FromArgb(num, num, num);
			}
		}

		public override int GetParamCount()
		{
			// Each wall is one selectable parameter, so the parameter count equals the wall count.
			return MySettings.WALL_COUNT;
		}

		public override void SetParam(int index)
		{
			info.List1 = index;
		}

		public override string GetParamName(int language, int index)
		{
			// Setting List1 here is a side effect: asking for a name also selects that wall.
			SetParam(index);
			return info.listPar[0].Text(language, index);
		}

		private void InitParams()
		{
			// Runs from the constructor and from Init, so Init restores these defaults after
			// base.Init. The list parameter limits the wall index to 0 through WALL_COUNT - 1.
			info.boolPar[2] = new BoolParameter((LanguageItem)846, true, (LanguageItem)1734);
			info.boolPar[3] = new BoolParameter((LanguageItem)1737, true, (LanguageItem)602);
			info.boolPar[4] = new BoolParameter((LanguageItem)1738, true, (LanguageItem)162);
			info.InitializeString(new StringParameter((LanguageItem)430, "Your Text", (LanguageItem)602), "Stencil", 10f, FontStyle.Regular);
			info.Color1 = Color.FromArgb(18, 18, 18);
			info.colorPar[1].Hide = true;
			info.colorPar[2] = new ColorParameter(Color.FromArgb(160, 0, 0), (LanguageItem)610, false);
			info.listPar[0] = new ListParameter((LanguageItem)1736, 0, 0, MySettings.WALL_COUNT - 1, (LanguageItem)1735, "");
		}

		public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
		{
			// Cleared first so layers from an earlier call don't pile up.
			layerInfo.Clear();
			Bitmap bitmap = MyImage.NewImage(thresholdImg, Color.White);
			// Clamped so an out-of-range List1 still picks a valid wall.
			int wallIndex = Utility.Clamp(info.List1, 0, MySettings.WALL_COUNT - 1);
			if (wallImg[wallIndex] == null)
			{
				wallImg[wallIndex] = MyImage.FromFile(FullPath(MySettings.WALL_PATH + MySettings.WALL_FILES[wallIndex]));
			}
			Bitmap wall = wallImg[wallIndex];
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.InterpolationMode = InterpolationMode.Bicubic;
				// Scales the wall to the canvas height, keeping its aspect. For a 2000x1000 wall
				// on an 800x600 canvas, wallWidth = 2000*600/1000 = 1200 and x = (800-1200)/2 =
				// -200, so 200 px are cut off each side. A wall that ends up narrower than the
				// canvas is stretched to the canvas width instead.
				int wallWidth = wall.Width * bitmap.Height / wall.Height;
				if (wallWidth < bitmap.Width)
				{
					wallWidth = bitmap.Width;
				}
				int x = (bitmap.Width - wallWidth) / 2;
				graphics.DrawImage(wall, new Rectangle(x, 0, wallWidth, bitmap.Height), 0, 0, wall.Width, wall.Height, GraphicsUnit.Pixel);
				if (exportLayers && !isPreview)
				{
					// The wall layer is a copy of the canvas as it stands now, holding only the
					// white fill and the wall.
					layerInfo.Add(new LayerInfo((Bitmap)bitmap.Clone(), LP.Text(language, (LanguageItem)1735), 100));
				}
				// Bool3 off draws the threshold image plain at opacity 90; on, it is textured with
				// the wall and drawn at 95.
				if (!info.Bool3)
				{
					int opacity = 90;
					if (exportLayers && !isPreview)
					{
						layerInfo.Add(new LayerInfo((Bitmap)thresholdImg.Clone(), LP.Text(language, (LanguageItem)352), 0, 0, 0f, opacity));
					}
					else
					{
						using (ImageAttributes imageAttributes = MyGraphics.GetImageAttributes(opacity))
						{
							graphics.DrawImage(thresholdImg, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, thresholdImg.Width, thresholdImg.Height, GraphicsUnit.Pixel, imageAttributes);
						}
					}
				}
				else
				{
					int opacity = 95;
					// The texture source is the wall laid out with the same placement (x, wallWidth) as
					// the visible wall. It is rebuilt when the image size changes, so the stencil
					// texture matches the background.
					if (textureImg[wallIndex] == null || textureImg[wallIndex].Size != thresholdImg.Size)
					{
						if (textureImg[wallIndex] != null)
						{
							textureImg[wallIndex].Dispose();
						}
						textureImg[wallIndex] = MyImage.NewImage(thresholdImg, Color.White);
						using (Graphics textureGraphics = Graphics.FromImage(textureImg[wallIndex]))
						{
							textureGraphics.InterpolationMode = InterpolationMode.Bicubic;
							textureGraphics.DrawImage(wall, new Rectangle(x, 0, wallWidth, bitmap.Height), 0, 0, wall.Width, wall.Height, GraphicsUnit.Pixel);
						}
					}
					texture.Image = textureImg[wallIndex];
					// The textured result is disposed when this block ends; a null result leaves
					// the stencil out.
					using (Bitmap texturedImg = texture.Apply(thresholdImg))
					{
						if (texturedImg != null)
						{
							if (exportLayers && !isPreview)
							{
								layerInfo.Add(new LayerInfo((Bitmap)texturedImg.Clone(), LP.Text(language, (LanguageItem)352), 0, 0, 0f, opacity));
							}
							else
							{
								using (ImageAttributes imageAttributes = MyGraphics.GetImageAttributes(opacity))
								{
									graphics.DrawImage(texturedImg, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, texturedImg.Width, texturedImg.Height, GraphicsUnit.Pixel, imageAttributes);
								}
							}
						}
					}
				}
				if (info.Bool4)
				{
					// The font is fitted to the full width and a quarter of the height. For an
					// 800-wide image the size hint is 800/7 = 114, since the division is done in
					// integers.
					Font font = Fonts.GetFont(info.FamilyName, info.fontStyle, bitmap.Width, bitmap.Height / 4, (float)(bitmap.Width / 7), info.String1);
					TextTool textTool = new TextTool();
					textTool.ForeColor = info.Color3;
					textTool.GlowEffect = true;
					textTool.GlowColor = textTool.ForeColor;
					// The glow grows with image size: 800x600 gives 2 + 1400/800 = 3.
					textTool.GlowSize = 2 + (bitmap.Width + bitmap.Height) / 800;
					textTool.Text = info.String1;
					textTool.TextSize = ((font != null) ? ((int)font.Size) : (bitmap.Width / 8));
					textTool.FamilyName = font.FontFamily.Name;
					textTool.Bold = font.Bold;
					textTool.Italic = font.Italic;
					textTool.Strikeout = font.Strikeout;
					textTool.Underline = font.Underline;
					textTool.Opacity = 90;
					// Bool5 places the text band in the bottom quarter, otherwise the top quarter.
					// For height 600 that band starts at y = 450 and is 150 high.
					RectangleF dstRect = new RectangleF(0f, (float)(info.Bool5 ? (bitmap.Height * 3 / 4) : 0), (float)bitmap.Width, (float)(bitmap.Height / 4));
					if (exportLayers && !isPreview)
					{
						// In export the text becomes its own text layer, built from the TextTool,
						// rather than being drawn into the canvas.
						layerInfo.Add(new LayerInfo(textTool, (Shape)null, (MCShape)null, (MCGradient)null, dstRect, LP.Text(language, (LanguageItem)602)));
					}
					else
					{
						textTool.Draw(graphics, dstRect, null, 0f);
					}
				}
			}
			return bitmap;
		}
	}
}
