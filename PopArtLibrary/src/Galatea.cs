/*
 * Renders a background and paints a grid of kaleidoscope (Cubes) or mandala tiles over it at
 * twelve shrinking sizes. The background is either a fixed blue gradient with a colour-adjusted
 * copy of the source drawn over it, or one built by Utility.GetBackGroundImage from Background,
 * Color2, the gradient in info.filter1 and the texture brush. In Dali style every tile is cropped
 * from the source at its own position and mapped separately. Otherwise one centred square crop is
 * mapped once and scaled into each tile. With layer export on, tiles become layers in layerInfo
 * and the background is kept in bgImg.
 */
using ColorSpace;
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace PopArtLibrary
{
	public partial class Galatea : Filter
	{
		/// <summary>
		/// Owned by this filter: the setter disposes the previous brush before storing a new one.
		/// Apply passes it to Utility.GetBackGroundImage for every background except Blue.
		/// </summary>
		private TextureBrush textureBrush;
		/// <summary>
		/// Holds the background of the last layered export. Apply disposes the previous bitmap here
		/// and stores the same bitmap it returns, so the caller and this field share one image.
		/// </summary>
		public Bitmap bgImg;
		/// <summary>
		/// Stored as the integer info.List1, so any value written to List1, including by OpenCSV or
		/// the presets, reads back through this cast.
		/// </summary>
		public RenleZa.BackgroundType Background
		{
			get
			{
				return (RenleZa.BackgroundType)this.info.List1;
			}
			set
			{
				this.info.List1 = (int)value;
			}
		}
		/// <summary>
		/// Backed by info.filter1 through a cast, so filter1 must hold an MCGradient, as Init sets
		/// it.
		/// </summary>
		public MCGradient MCGradient
		{
			get
			{
				return (MCGradient)this.info.filter1;
			}
			set
			{
				this.info.filter1 = value;
			}
		}
		public TextureBrush TextureBrush
		{
			get
			{
				return this.textureBrush;
			}
			set
			{
				if (this.textureBrush != null)
				{
					this.textureBrush.Dispose();
					this.textureBrush = null;
				}
				this.textureBrush = value;
			}
		}
		public bool DaliStyle
		{
			get
			{
				return this.info.Bool1;
			}
			set
			{
				this.info.Bool1 = value;
			}
		}
		public bool Cubes
		{
			get
			{
				return this.info.Bool2;
			}
			set
			{
				this.info.Bool2 = value;
			}
		}
		public override IFilter Clone()
		{
			return base.Clone(new Galatea());
		}
		/// <summary>
		/// Reads six split fields in a fixed order: background, Dali style, cubes, the two colours,
		/// then the gradient's own CSV. A parse or index error is reported through
		/// MyMsgBox.ErrorBoxDev, and fields assigned before the failure keep their new values.
		/// </summary>
		public override void OpenCSV(string file)
		{
			try
			{
				if (Utility.ValidString(file))
				{
					string[] values = this.filterIO.Split(file);
					int index = 0;
					this.Background = (RenleZa.BackgroundType)int.Parse(values[index++]);
					this.DaliStyle = bool.Parse(values[index++]);
					this.Cubes = bool.Parse(values[index++]);
					this.Color1 = (FilterIO.StringToColor(values[index++]));
					this.Color2 = (FilterIO.StringToColor(values[index++]));
					this.info.filter1.OpenCSV(values[index++]);
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
		public override void RandomColors()
		{
			this.Color1 = PMS.RandomColor(this.rand, false);
			// The background colour is white when the roll exceeds 75 and a light colour
			// otherwise. The gradient's colours are randomised as well.
			this.Color2 = ((Utility.Rand(this.rand, 100) > 75) ? Color.White : PMS.GetLightColor(this.rand));
			this.info.filter1.RandomColors();
		}
		public override void RandomValues()
		{
			base.RandomValues();
			this.info.Bool1 = (Utility.Rand(this.rand, 100) > 50);
			this.info.Bool2 = (Utility.Rand(this.rand, 100) > 66);
			int roll = Utility.Rand(this.rand, 100);
			// Rolls above 80, 60, 40 and 20 pick Color, TwoColor, Gradient and Blue. A roll of 20
			// or less keeps whatever base.RandomValues left.
			if (roll > 80)
			{
				this.Background = RenleZa.BackgroundType.Color;
			}
			else
			{
			if (roll > 60)
			{
				this.Background = RenleZa.BackgroundType.TwoColor;
			}
			else
			{
			if (roll > 40)
			{
				this.Background = RenleZa.BackgroundType.Gradient;
			}
			else
			{
			if (roll > 20)
			{
				this.Background = RenleZa.BackgroundType.Blue;
			}}}}
			this.RandomColors();
		}
		public override int GetParamCount()
		{
			return 16;
		}
		/// <summary>
		/// Sixteen presets: indices 0–7 use Dali style and 8–15 do not, odd indices use cubes, and
		/// within each half the pairs map to Blue, Color, TwoColor and Gradient. For example, index
		/// 11 gives cubes and no Dali style, and 11 − 8 = 3 gives Color. Both colours are
		/// re-randomised on every call.
		/// </summary>
		public override void SetParam(int index)
		{
			this.Color1 = PMS.RandomColor(this.rand, false);
			this.Color2 = PMS.RandomColor(this.rand, false);
			this.Cubes = (index % 2 == 1);
			if (index < 8)
			{
				this.DaliStyle = true;
			}
			else
			{
				this.DaliStyle = false;
			}
			if (index >= 8)
			{
				index -= 8;
			}
			if (index < 2)
			{
					this.Background = RenleZa.BackgroundType.Blue;
				return;
			}
			if (index < 4)
			{
					this.Background = RenleZa.BackgroundType.Color;
				return;
			}
			if (index < 6)
			{
					this.Background = RenleZa.BackgroundType.TwoColor;
				return;
			}
				this.Background = RenleZa.BackgroundType.Gradient;
		}
		/// <summary>
		/// Applies the preset as a side effect, so naming a preset changes the filter's current
		/// settings.
		/// </summary>
		public override string GetParamName(int language, int index)
		{
			this.SetParam(index);
			return (this.DaliStyle ? (LP.Text((int)language, LanguageItem.Colorful) + ", ") : "") + (this.Cubes ? LP.Text((int)language, LanguageItem.Cubes) : LP.Text((int)language, LanguageItem.Stars));
		}
		public override void Init()
		{
			this.effectType = EffectType.Galatea;
			// List1 is a BackgroundType (presets use Color, Gradient, TwoColor and Blue); filter1 is its gradient.
			this.info.Initialize(this.effectType, false, false, true,
				new BoolParameter(LanguageItem.DESC_SalvadorDaliStyle, false, LanguageItem.SalvadorDaliStyle),
				new BoolParameter(LanguageItem.DESC_Cubes, false, LanguageItem.Cubes),
				new ColorParameter(LanguageItem.DESC_Color, Color.Orange, LanguageItem.Color),
				new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
				new ListParameter(LanguageItem.DESC_PCBackground, (int)RenleZa.BackgroundType.Blue, 0, (int)RenleZa.BackgroundType.Blue, LanguageItem.Background));
			this.info.filter1 = new MCGradient();
			this.info.ExportAsLayers = true;
		}
		public Galatea()
		{
			this.Init();
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			return this.Apply(srcImg, LanguageType.English);
		}
		public override Bitmap Apply(Bitmap srcImg, LanguageType language)
		{
			// Cleared first so that layers from a previous run are not carried into this one.
			this.layerInfo.Clear();
			int width = srcImg.Width;
			int height = srcImg.Height;
			Bitmap dstImg;
			if (this.Background == RenleZa.BackgroundType.Blue)
			{
				// A temporary three-stop gradient at 90 degrees, disposed once rendered. The
				// source, adjusted by RedGreenBlue, is then drawn over it with the attributes from
				// MyGraphics.GetImageAttributes(40).
				MCGradient mCGradient = new MCGradient();
				mCGradient.Count = 3;
				mCGradient.Angle = 90;
				mCGradient.SetColor(0, Color.SteelBlue);
				mCGradient.SetColor(1, Color.FromArgb(99, 184, 255));// SkyBlue1
				mCGradient.SetColor(2, Color.White);
				dstImg = mCGradient.Apply(srcImg);
				mCGradient.Dispose();
				Graphics graphics = Graphics.FromImage(dstImg);
				Bitmap image = new RedGreenBlue(-25, 0, 25, 0).Apply(srcImg);
				ImageAttributes imageAttr = MyGraphics.GetImageAttributes(40);
				graphics.DrawImage(image, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imageAttr);
				Utility.DisposeImage(ref image);
				imageAttr.Dispose();
				imageAttr = null;
				graphics.Dispose();
				graphics = null;
			}
			else
			{
				dstImg = Utility.GetBackGroundImage(srcImg, srcImg.Width, srcImg.Height, this.Background, this.info.Color2, this.MCGradient, this.textureBrush);
			}
			// A null background from either branch falls back to a plain white image the size of
			// the source.
			if (dstImg == null)
			{
				dstImg = MyImage.NewImage(srcImg, Color.White);
			}
			Graphics dstGraphics = Graphics.FromImage(dstImg);
			dstGraphics.SmoothingMode = SmoothingMode.AntiAlias;
			dstGraphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
			dstGraphics.PixelOffsetMode = PixelOffsetMode.Half;
			// One mapper serves both tile modes: Cubes selects the Kaleidoscope mapping and
			// otherwise Mandala is used.
			MapImage mapImage = new MapImage(this.Cubes ? EffectType.Kaleidoscope : EffectType.Mandala);
			int columns = 5;
			int baseSize;
			// Wide images get more columns, capped at 8. For 1200×800, 1200 exceeds 5·800/6 = 666,
			// so columns = min(8, 1200·6/800 = 9) = 8, while narrower images keep 5. baseSize
			// there is 800/5 = 160.
			if (width > 5 * height / 6)
			{
				columns = Math.Min(8, width * 6 / height);
			}
			baseSize = Math.Min(width, height) / 5;
			Bitmap img = null;
			// Without Dali style the mapped image is computed once from a centred square crop and
			// reused for every tile, then disposed after the loop.
			if (!this.DaliStyle)
			{
				int cropSize = Math.Min(width, height);
				Bitmap squareImg = MyImage.Clone(srcImg, new Rectangle((width - cropSize) / 2, (height - cropSize) / 2, cropSize, cropSize));
				img = mapImage.Apply(squareImg);
				Utility.DisposeImage(ref squareImg);
			}
			// Tiles are drawn from the smallest (i = 12) to the largest (i = 1), so larger tiles
			// end up on top. The first three rows are skipped while i > 8, and rows stop once
			// k*baseSize passes the height.
			int i = 12;
			while (i >= 1)
			{
				int j = 0;
				while (j < columns)
				{
					int k = 0;
					// The cap of 100 only bounds the row count. Rows end at the height check,
					// which uses baseSize rather than tileSize, so small tiles stop at the same
					// row count as large ones.
					while (k < 100)
					{
						if (k >= 3 || i <= 8)
						{	
							if (k * baseSize > height)
							{
								break;
							}
							// The tile size shrinks as i grows, e.g. baseSize = 100 gives 100 at i = 1
							// and 15 at i = 12. Rows from k >= 3 onward are shifted left by
							// baseSize/3.
							int tileSize = baseSize * 2 / (i + 1);
							// The margin centres the columns horizontally and is also used as the
							// top offset. With width 1200, 8 columns and tileSize 160 it is max(0,
							// −40) = 0, and at i = 12 (tileSize 24) it is 504.
							int margin = Math.Max(0, (width - columns * tileSize) / 2);
							int tileX = margin + j * tileSize;
							int tileY = margin + k * tileSize;
							if (this.DaliStyle)
							{
								// The crop is clamped so it stays inside the source, but it only
								// works when tileSize is no larger than the width and height.
								Bitmap bitmap = MyImage.Clone(srcImg, new Rectangle(Math.Min(width - tileSize, tileX), Math.Min(height - tileSize, tileY), tileSize, tileSize));
								mapImage.Apply(ref bitmap);
								// The mapped bitmap is centred in its cell by the difference
								// between tileSize and its actual size.
								int x = tileX - ((k >= 3) ? (baseSize / 3) : 0) + (tileSize - bitmap.Width) / 2;
								int y = tileY + (tileSize - bitmap.Height) / 2;
								// Layers are collected only for a full export and never in
								// preview. On this path the bitmap is passed to LayerInfo and is
								// not disposed here.
								if (this.info.ExportAsLayers && this.exportLayers && !this.isPreview)
								{
									this.layerInfo.Add(new LayerInfo(bitmap, (LP.Text((int)language, this.Cubes ? LanguageItem.Cube : LanguageItem.Star) + (layerInfo.Count + 1).ToString()), x, y, 0f, 100));
								}
								else
								{
									dstGraphics.DrawImage(bitmap, x, y);
									Utility.DisposeImage(ref bitmap);
								}
							}
							else
							{
								int scaledSize = tileSize;
								// Tiles are drawn at 63.7% of the cell. For example, tileSize 160
								// gives 101 and an inset of (160 − 101)/2 = 29 on each side.
								scaledSize = (scaledSize * 637) / 1000;
								int x2 = tileX - ((k >= 3) ? (baseSize / 3) : 0) + (tileSize - scaledSize) / 2;
								int y2 = tileY + (tileSize - scaledSize) / 2;
								if (this.info.ExportAsLayers && this.exportLayers && !this.isPreview)
								{
									// Each layer gets its own resized copy of the shared mapped
									// image, because img is disposed after the loop.
									Bitmap tileImage = new Resize(scaledSize, scaledSize, InterpolationMode.Bicubic).Apply(img);
									this.layerInfo.Add(new LayerInfo(tileImage, LP.Text((int)language, this.Cubes ? LanguageItem.Cube : LanguageItem.Star) + (layerInfo.Count + 1).ToString(), x2, y2, 0f, 100));
								}
								else
								{
									dstGraphics.DrawImage(img, new Rectangle(x2, y2, scaledSize, scaledSize), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
								}
							}
						}
				k++;
					}
				j++;
				}
			i--;
			}
			dstGraphics.Dispose();
			dstGraphics = null;
			Utility.DisposeImage(ref img);
			// Same three-part condition as inside the loop.
			if (this.info.ExportAsLayers && this.exportLayers && !this.isPreview)
			{
				Utility.DisposeImage(ref this.bgImg);
				this.bgImg = dstImg;
			}
			return dstImg;
		}
	}
}
