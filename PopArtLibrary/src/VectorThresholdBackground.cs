/*
 * Composes a foreground made from the threshold image over a background chosen by type: a solid
 * colour, a Shape, an MCShape or an MCGradient. The foreground can be filled with any of those
 * kinds too. The six pattern objects are paired by suffix, 1 for the foreground and 2 for the
 * background, and only the one that matches the current type is randomized or used, while SetXML
 * stores all of them. PopArtKeithHaring skips them all and lays the threshold image at 95 percent
 * opacity over a RandomImage. ApplyEffect either renders the composite or, in layer export, fills
 * layerInfo and returns null.
 */
using RenleZa;
using ColorSpace;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;

namespace PopArtLibrary
{
	public class VectorThresholdBackground : VectorThreshold
	{
		public BackgroundType foregroundType = BackgroundType.SolidColor;
		public Shape shape1;
		public MCShape mcShape1;
		public MCGradient mcGradient1;
		public BackgroundType backgroundType = BackgroundType.Shape;
		public Shape shape2;
		public MCShape mcShape2;
		public MCGradient mcGradient2;

		/// <summary>
		/// Created only for PopArtKeithHaring; it is null otherwise, which RandomColors,
		/// RandomValues and SetXML check.
		/// </summary>
		RandomImage randomImage;

		public override void RandomColors()
		{
			base.RandomColors();
			// Each pattern is re-coloured only when its slot's type selects it; the null checks
			// cover PopArtKeithHaring, for which InitParams creates none of them.
			if (foregroundType == BackgroundType.Shape && shape1 != null)
			{
				shape1.RandomColors();
			}
			if (backgroundType == BackgroundType.Shape && shape2 != null)
			{
				shape2.RandomColors();
			}
			if (foregroundType == BackgroundType.MCShape && mcShape1 != null)
			{
				mcShape1.RandomColors();
			}
			if (backgroundType == BackgroundType.MCShape && mcShape2 != null)
			{
				mcShape2.RandomColors();
			}
			if (foregroundType == BackgroundType.Gradient && mcGradient1 != null)
			{
				mcGradient1.RandomColors();
			}
			if (backgroundType == BackgroundType.Gradient && mcGradient2 != null)
			{
				mcGradient2.RandomColors();
			}
			if (randomImage != null)
			{
				randomImage.RandomColors();
			}
		}

		public override void RandomValues()
		{
			base.RandomValues();
			info.Bool3 = false;
			// Online use forces a solid foreground before the checks below, so shape1, mcShape1
			// and mcGradient1 are not randomized then.
			if (isOnline)
			{
				foregroundType = BackgroundType.SolidColor;
			}
			if (foregroundType == BackgroundType.Shape && shape1 != null)
			{
				// imageWidth is 800 until ApplyEffect stores the real source width, so randomizing
				// before the first apply passes 800.
				shape1.RandomValues(imageWidth);
			}
			if (backgroundType == BackgroundType.Shape && shape2 != null)
			{
				shape2.RandomValues(imageWidth);
			}
			if (foregroundType == BackgroundType.MCShape && mcShape1 != null)
			{
				mcShape1.RandomValues(imageWidth, false);
			}
			if (backgroundType == BackgroundType.MCShape && mcShape2 != null)
			{
				mcShape2.RandomValues(imageWidth, false);
			}
			if (foregroundType == BackgroundType.Gradient && mcGradient1 != null)
			{
				mcGradient1.RandomValues();
			}
			if (backgroundType == BackgroundType.Gradient && mcGradient2 != null)
			{
				mcGradient2.RandomValues();
			}
			if (randomImage != null)
			{
				randomImage.RandomValues();
			}
		}

		int imageWidth = 800;

		public override IFilter Clone()
		{
			return Clone(new VectorThresholdBackground(effectType));
		}

		public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
		{
			// The same calls load or store depending on save. foregroundType and backgroundType
			// pass by ref so that a load can set them. Foreground settings sit under a ForeGround
			// element and background ones under Background.
			var xmlBG = XML.GetElement(save, xmlDoc, xmlCustomData, "ForeGround");
			XML.SetEnum(save, xmlDoc, xmlBG, ref foregroundType);
			XML.SetFilter(save, xmlDoc, xmlBG, "Shape", shape1);
			XML.SetFilter(save, xmlDoc, xmlBG, "MCShape", mcShape1);
			XML.SetFilter(save, xmlDoc, xmlBG, "MCGradient", mcGradient1);

			xmlBG = XML.GetElement(save, xmlDoc, xmlCustomData, "Background");
			XML.SetEnum(save, xmlDoc, xmlBG, ref backgroundType);
			XML.SetFilter(save, xmlDoc, xmlBG, "Shape", shape2);
			XML.SetFilter(save, xmlDoc, xmlBG, "MCShape", mcShape2);
			XML.SetFilter(save, xmlDoc, xmlBG, "MCGradient", mcGradient2);

			if (randomImage != null)
			{
				XML.SetFilter(save, xmlDoc, xmlCustomData, "RandomImage", randomImage);
			}
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Indexes 0 to 19 give Int1 values 50 to 145 in steps of 5.
			info.Int1 = 50 + 5 * index;
		}

		public override String GetParamName(int language, int index)
		{
			// Sets Int1 as a side effect before the label is built.
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public VectorThresholdBackground(EffectType effectType)
			: base(effectType)
		{
			this.effectType = effectType;
			InitParams();
		}

		public override void Init()
		{
			base.Init();
			InitParams();
		}

		void InitParams()
		{
			// PopArtKeithHaring returns early and leaves all six pattern objects null; ApplyEffect
			// reaches them only for the other types.
			if (effectType == EffectType.PopArtKeithHaring)
			{
				randomImage = new RandomImage();
				info.colorPar[1].Hide = true;
				return;
			}

			info.colorPar[0].Description = LanguageItem.ImageColor;
			info.colorPar[1].Description = LanguageItem.BackgroundColor;
			// colorPar[1] (read as Color2) is hidden for every type; this class reads it only as
			// the fill for a solid-colour background.
			info.colorPar[1].Hide = true;
			info.boolPar[2] = new BoolParameter(LanguageItem.AddFullColorGraphics, false, LanguageItem.AddFullColorGraphicsToTheImage);

			// Defaults: a solid foreground in Color1 over a star-shape background.
			foregroundType = BackgroundType.SolidColor;
			backgroundType = BackgroundType.Shape;
			info.Color1 = Color.FromArgb(32, 32, 32);
			info.Color2 = Color.FromArgb(255, 255, 255);

			shape1 = new Shape();
			shape1.shapeType = ShapeType.Hexagon1;
			shape1.Count = 15;
			shape1.Color1 = Color.FromArgb(0, 153, 217);
			shape1.Color2 = Color.FromArgb(121, 206, 242);
			shape1.Color3 = shape1.Color1;
			shape2 = new Shape();
			shape2.shapeType = ShapeType.Star1;
			shape2.Count = 8;
			shape2.Color1 = Color.FromArgb(176, 224, 230);
			shape2.Color2 = Color.FromArgb(0, 181, 155);
			shape2.Color3 = Color.FromArgb(237, 226, 17);
			shape2.Width = 90;
			shape2.Height = 90;

			mcShape1 = new MCShape();
			mcShape1.OpenCSV(1);
			mcShape2 = new MCShape();
			mcShape2.shapeType = ShapeType.Hexagon1;
			mcShape2.ColorCount = 4;
			mcShape2.TotCount = 20;
			mcShape2.SetColor(0, Color.FromArgb(230, 85, 64));
			mcShape2.SetColor(1, Color.FromArgb(248, 236, 194));
			mcShape2.SetColor(2, Color.FromArgb(101, 168, 166));
			mcShape2.SetColor(3, Color.FromArgb(121, 137, 109));

			mcGradient1 = new MCGradient();
			mcGradient1.DarkBlueGradient();
			mcGradient2 = new MCGradient();
			mcGradient2.GradientType = GradientType.Linear;
			mcGradient2.Angle = 90;
			mcGradient2.Count = 3;
			mcGradient2.SetColor(0, Color.FromArgb(255, 255, 0));
			mcGradient2.SetColor(1, Color.FromArgb(254, 50, 72));
			mcGradient2.SetColor(2, Color.FromArgb(60, 30, 142));
		}

		public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
		{
			layerInfo.Clear();

			Bitmap dstImg = null;
			var opacity = 95;
			if (effectType != EffectType.PopArtKeithHaring)
			{
				// Keeps the source width for the next RandomValues call.
				imageWidth = srcImg.Width;
				// Every pattern is forced to fill out and to draw a background, whatever was
				// loaded or set before.
				shape1.FillOut = shape2.FillOut = true;
				shape1.Background = shape2.Background = true;
				mcShape1.FillOut = mcShape2.FillOut = true;
				mcShape1.Background = mcShape2.Background = true;
			}
			// Online use always takes a solid foreground and picks the background from the effect
			// variant; the other types keep their backgroundType.
			if (isOnline)
			{
				foregroundType = BackgroundType.SolidColor;
				if (effectType == EffectType.PopArtKeithHaringGradient)
				{
					backgroundType = BackgroundType.Gradient;
				}
				else if (effectType == EffectType.PopArtKeithHaringShape)
				{
					backgroundType = BackgroundType.Shape;
				}
				else if (effectType == EffectType.PopArtKeithHaringMCShape)
				{
					backgroundType = BackgroundType.MCShape;
				}
			}
			// Working copy, so the caller's thresholdImg is never changed.
			var t1 = (Bitmap)thresholdImg.Clone();
			if (effectType != EffectType.PopArtKeithHaring)
			{
				// Types other than PopArtKeithHaring draw the foreground opaque; PopArtKeithHaring
				// keeps 95 and leaves t1 as the plain copy.
				opacity = 100;
				if (foregroundType == BackgroundType.Shape)
				{
					// The rendered pattern and t1 go to MyImage.MakeTransparent, and the pattern
					// bitmap is then disposed, so t1 is what carries on.
					using (Bitmap img = shape1.Apply(t1))
					{
						MyImage.MakeTransparent(img, t1);
					}
				}
				else if (foregroundType == BackgroundType.MCShape)
				{
					using (Bitmap img = mcShape1.Apply(t1))
					{
						MyImage.MakeTransparent(img, t1);
					}
				}
				else if (foregroundType == BackgroundType.Gradient)
				{
					using (Bitmap img = mcGradient1.Apply(t1))
					{
						MyImage.MakeTransparent(img, t1);
					}
				}
				else
				{
					// A solid foreground goes through MakeTransparent with Color1 instead of with
					// a pattern.
					MyImage.MakeTransparent(t1, info.Color1);
				}
			}

			// Export lists the background first and the foreground second, then returns null.
			// Pattern backgrounds are exported as their objects with the source bounds rather than
			// as bitmaps.
			if (exportLayers && !isPreview)
			{
				if (effectType == EffectType.PopArtKeithHaring)
				{
					layerInfo.Add(new LayerInfo(randomImage.Apply(srcImg), LP.Text(language, LanguageItem.Images), 100));
				}
				else if (backgroundType == BackgroundType.Gradient)
				{
					layerInfo.Add(new LayerInfo(null, null, null, mcGradient2, new RectangleF(0, 0, srcImg.Width, srcImg.Height), LP.Text(language, LanguageItem.Gradient)));
				}
				else if (backgroundType == BackgroundType.Shape)
				{
					layerInfo.Add(new LayerInfo(null, shape2, null, null, new RectangleF(0, 0, srcImg.Width, srcImg.Height), LP.Text(language, LanguageItem.Shape)));
				}
				else if (backgroundType == BackgroundType.MCShape)
				{
					layerInfo.Add(new LayerInfo(null, null, mcShape2, null, new RectangleF(0, 0, srcImg.Width, srcImg.Height), LP.Name(language, EffectType.MCShape)));
				}
				else
				{
					layerInfo.Add(new LayerInfo(MyImage.NewImage(srcImg, info.Color2), LP.Text(language, LanguageItem.Color), 100));
				}

				layerInfo.Add(new LayerInfo(t1, LP.Text(language, LanguageItem.Image), 0, 0, 0, opacity));
				return null;
			}

			if (effectType == EffectType.PopArtKeithHaring)
			{
				dstImg = randomImage.Apply(srcImg);
			}
			else if (backgroundType == BackgroundType.Gradient)
			{
				dstImg = mcGradient2.Apply(srcImg);
			}
			else if (backgroundType == BackgroundType.Shape)
			{
				dstImg = shape2.Apply(srcImg);
			}
			else if (backgroundType == BackgroundType.MCShape)
			{
				dstImg = mcShape2.Apply(srcImg);
			}
			else
			{
				dstImg = MyImage.NewImage(srcImg, info.Color2);
			}
			using (Graphics g = Graphics.FromImage(dstImg))
			{
				if (opacity == 100)
				{
					// t1 is stretched to the background's size; the two paths differ only in
					// whether the opacity attributes are applied.
					g.DrawImage(t1, new Rectangle(0, 0, dstImg.Width, dstImg.Height), 0, 0, t1.Width, t1.Height, GraphicsUnit.Pixel);
				}
				else
				{
					using (ImageAttributes imgA = MyGraphics.GetImageAttributes(opacity))
					{
						g.DrawImage(t1, new Rectangle(0, 0, dstImg.Width, dstImg.Height), 0, 0, t1.Width, t1.Height, GraphicsUnit.Pixel, imgA);
					}
				}
			}

			return dstImg;
		}
	}
}
