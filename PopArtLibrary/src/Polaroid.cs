/*
 * Renders a picture as instant-photo prints: each print is a white card with a gradient caption
 * strip, and it can have a blurred drop shadow, a rotation, a bend, a corner-pin distortion and a
 * text caption, all drawn over a generated background. Apply first empties the layer list, then
 * chooses a layout from effectType. The layouts are a fan or single print (PolaroidEffect), nested
 * prints (the PolaroidStackP loop), prints scattered over the same photo
 * (SinglePhotoPolaroidCollage), a grid of prints cut from one picture (BigPicture), and prints
 * hung on a line with pins or pegs (HangingPolaroids, optionally fed from a folder). Every layout
 * builds a card with CreatePolaroidImg or by hand, then calls CreateBlurImg to prepare the shared
 * blurImg shadow, then calls DrawPolaroidImg to draw each card and record it in layerInfo.
 * Settings live in info (Int1 count, Bool1–Bool5, Color1 text, Color2 background, List1 pin style)
 * and in private fields, which OpenCSV and SetXML load and save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using RenleZa;


namespace PopArtLibrary
{
    public class Polaroid : Filter
    {
        /// <summary>
        /// Paints the textured background used only by SepiaPolaroid; its result is cached in
        /// canvasImg.
        /// </summary>
        Canvas canvas = new Canvas();
		/// <summary>
		/// Cached SepiaPolaroid background, reused while its size and canvas.Color2 match the
		/// current run and rebuilt otherwise.
		/// </summary>
		private Bitmap canvasImg;
		/// <summary>
		/// Sepia-toned copy of the source, rebuilt on each PolaroidEffect run for the two sepia
		/// effect types; CreatePolaroidImg draws it in place of the source when it is set.
		/// </summary>
		public Bitmap sepiaImg;
		/// <summary>
		/// Shared drop-shadow bitmap: the card's outline, filled and Gaussian-blurred, with a
		/// margin of at least 50 pixels on every side; DrawPolaroidImg draws it under each card
		/// while Bool1 is on.
		/// </summary>
		public Bitmap blurImg;
		/// <summary>
		/// One slot per pin style (List1 0 to 6), each loaded from disk the first time that style
		/// is drawn and then kept until Dispose.
		/// </summary>
		private Bitmap[] pinImg = new Bitmap[7];
		private Bitmap envelopeImg;
		/// <summary>
		/// Horizontally mirrored copy of pin style 2, so hanging prints can alternate between the
		/// two facings.
		/// </summary>
		private Bitmap pinImg2;

        /// <summary>
        /// Shading for the caption strip at the bottom of every card: two stops, white to light
        /// grey, at a 90 degree angle (set in Init).
        /// </summary>
        MCGradient mcGradient = new MCGradient();
        /// <summary>
        /// Background gradient handed to Utility.GetBackGroundImage; exposed as the MCGradient
        /// property and saved by OpenCSV and SetXML.
        /// </summary>
        MCGradient bgGradient = new MCGradient();
		/// <summary>
		/// Cached cloud background for the hanging layout, regenerated only when the output size
		/// changes.
		/// </summary>
		private Bitmap cloudsImg;
		private Clouds clouds = new Clouds(EffectType.Clouds);
		private TextureBrush textureBrush;


		/// <summary>
		/// Bends cards when Bool5 is set; its info.List1 also stores the Direction property, so the
		/// bend and the direction-dependent shadow offsets share one value.
		/// </summary>
		private BendImage bendImage = new BendImage();


        /// <summary>
        /// Corner-pin shapes: 9 rows of 4 corners in BasicDistort.Max units, and shapeIndex selects
        /// the row. Corners 0 and 1 form one edge and 2 and 3 the opposite edge, which is why
        /// CreateBlurImg swaps 2 and 3 to trace the outline.
        /// </summary>
        public PointF[,] pts = new PointF[9, 4];
        int shapeIndex;


        /// <summary>
        /// Images found in path that pass the fileType filter; each BitmapInfo caches its bitmap in
        /// bm once loaded, and the list is emptied whenever Path or FileType changes.
        /// </summary>
        List<BitmapInfo> files = new List<BitmapInfo>();
		/// <summary>
		/// Read cursor into files, restarted at 0 on each HangingPolaroids run and advanced as
		/// prints take the next image.
		/// </summary>
		int fileIndex;
		string path;
		int fileType;

        /// <summary>
        /// Base rotation in degrees; the Angle setter accepts only -180 to 180.
        /// </summary>
        int startAngle;
		/// <summary>
		/// Font scale offset, -10 to 20; DrawText multiplies the base size by 1 + textSize/11.
		/// </summary>
		int textSize;
		/// <summary>
		/// Height of the caption strip in frame widths (1 to 10): a card is h + d + d*timesD tall,
		/// where d is the border width.
		/// </summary>
		int timesD;

        BackgroundType backGround;
		bool square;
		bool bold;
		bool italic;
		bool underline;

		string[] text;
		/// <summary>
		/// When true, the next render takes Color2 from the source's top-left pixel (only when not
		/// online) and then clears the flag, so this happens once.
		/// </summary>
		bool initBackgroundColor;

        /// <summary>
        /// An empty name makes DrawText use Arial; the FamilyName getter applies the same fallback.
        /// </summary>
        string familyName = Fonts.ArialFontFamilyName;

		/// <summary>
		/// Copy of the background made before any prints are drawn; BigPicture and PolaroidEffect
		/// replace it on each run.
		/// </summary>
		public Bitmap bgImg;

		//////////////////////////////////////////////////////
		public override void RandomValues()
		{
			// Base randomization runs first so that the assignments below override the count and
			// the switches it touched.
			info.RandomValues(rand);

			// The count starts at 4 and adds a random draw with bound 9, so at least four prints
			// are requested.
			info.Int1 = 4+Utility.Rand(rand, 9);
			// Grayscale uses the threshold 20 and the other switches use 80 on a draw with bound
			// 100, so grayscale is the rare choice and the others are the common ones.
			info.Bool1 = Utility.Rand(rand, 100) < 80;
			info.Bool2 = Utility.Rand(rand, 100) < 20;
			info.Bool3 = Utility.Rand(rand, 100) < 80;
			info.Bool4 = Utility.Rand(rand, 100) < 80;
			info.Bool5 = Utility.Rand(rand, 100) < 80;
		}
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Bool1 shadow, Bool2 grayscale, Bool3 random angle, Bool4 remove photos (clouds when hanging), Bool5 bent prints;
        /// List1 the pin style. The caption strip is timesD frame widths high, shaded by mcGradient.
        /// </summary>
        public override void Init()
        {
            // Field defaults are written directly, skipping the range checks in the property
            // setters.
            timesD = 3;
            textSize = 12;
            startAngle = 30;
            backGround = BackgroundType.Color;
            mcGradient.Count = 2;
            mcGradient.Angle = 90;
            mcGradient.SetColor(0, Color.White);
            mcGradient.SetColor(1, Color.FromArgb(224, 224, 224));
            // The count defaults to one print for Polaroid1 and to five for every other type;
            // Apply and the layouts read the parameters back through info.Int1, Bool1–Bool5,
            // Color1, Color2 and List1.
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_PolaroidCount, effectType == EffectType.Polaroid1 ? 1 : 5, 0, 100, LanguageItem.Polaroids),
                new BoolParameter(LanguageItem.DESC_PolaroidShadow, true, LanguageItem.Shadow),
                new BoolParameter(LanguageItem.DESC_Grayscale, false, LanguageItem.Grayscale),
                new BoolParameter(LanguageItem.DESC_PolaroidRotate, true, LanguageItem.RandomAngle),
                new BoolParameter(LanguageItem.DESC_PolaroidRemovePhotos, false, LanguageItem.RemovePhotos),
                new BoolParameter(LanguageItem.DESC_BendPolaroids, false, LanguageItem.BendPolaroids),
                new ColorParameter(LanguageItem.DESC_Color, Color.Black, LanguageItem.TextColor),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
                new ListParameter(LanguageItem.DESC_PolaroidShape, 0, LanguageItem.Pushpins, "", false, LanguageItem.Clothespegs,
                    LanguageItem.Pushpins, LanguageItem.Pushpins1, LanguageItem.Pushpins2, LanguageItem.Stickers, LanguageItem.Stickers1, LanguageItem.Stickers2));
        }
        /// <summary>
        /// effectType has to be set before Init, because Init reads it to pick the default count.
        /// </summary>
        public Polaroid(EffectType effectType): base()
        {
            this.effectType = effectType;
            Init();
        }
        public override IFilter Clone()
        {
            // A new instance of the same effect type is handed to base.Clone, which returns the
            // copy.
            return base.Clone(new Polaroid(effectType));
        }
        public override void Dispose()
        {
            try
            {
                // Bitmaps recorded in layerInfo are released together with the cached images
                // below; any exception is reported through MyMsgBox rather than thrown.
                ClearLayerInfo(true);
                Utility.DisposeImage(ref canvasImg);
                Utility.DisposeImage(ref sepiaImg);
                Utility.DisposeImage(ref blurImg);
                Utility.DisposeImage(ref envelopeImg);

				Utility.DisposeImage(ref cloudsImg);

				Utility.DisposeImage(ref pinImg2);
				// Disposes each pin slot, including slots that were never loaded.
				for (int i=0; i<pinImg.Length; i++)
				{
					Utility.DisposeImage(ref pinImg[i]);
				}

				base.Dispose();
            }
            catch (Exception ex)
            {
	            MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Reads one record of fields in a fixed order: count, angle, two colours, Bool4, Bool3,
        /// Bool5, Bool2, bold, italic, underline, background type, background gradient. The fields
        /// after that are optional. Setters clamp or ignore out-of-range values: a count of 150 is
        /// clamped, an angle of 200 is dropped. If parsing fails midway, the fields read before the
        /// failure keep their new values.
        /// </summary>
        public override void OpenCSV(string file)
        {
            try
            {
                if (!Utility.ValidString(file)) return;

                string[] ss = filterIO.Split(file);
                int index = 0;
				Count = int.Parse(ss[index++]);
				Angle = int.Parse(ss[index++]);

				Color1 = FilterIO.StringToColor(ss[index++]);
				Color2 = FilterIO.StringToColor(ss[index++]);

				info.Bool4 = bool.Parse(ss[index++]);
				info.Bool3 = bool.Parse(ss[index++]);
				info.Bool5 = bool.Parse(ss[index++]);
				info.Bool2 = bool.Parse(ss[index++]);

				Bold = bool.Parse(ss[index++]);
				Italic = bool.Parse(ss[index++]);
				Underline = bool.Parse(ss[index++]);

				BackGround = (BackgroundType)int.Parse(ss[index++]);
                bgGradient.OpenCSV(ss[index++]);
                // Each trailing field is read only if present, so a shorter record still loads and
                // leaves the rest at their current values; a bad trailing field is reported here
                // without undoing the leading ones.
                try
                {
					if (index < ss.Length) TextSize = int.Parse(ss[index++]);
					if (index < ss.Length) TimesD = int.Parse(ss[index++]);
					if (index < ss.Length) info.List1 = int.Parse(ss[index++]);
					if (index < ss.Length) ShapeIndex = int.Parse(ss[index++]);
					if (index < ss.Length) Direction = (DirectionType)int.Parse(ss[index++]);
					if (index < ss.Length) info.Bool1 = bool.Parse(ss[index++]);
					if (index < ss.Length) Square = bool.Parse(ss[index++]);
                }
                catch (Exception ex)
                {
                   MyMsgBox.ErrorBoxDev(ex);
                }
            }
            catch (Exception ex)
            {
	            MyMsgBox.ErrorBoxDev(ex);
            }
        }
		/// <summary>
		/// One routine serves both directions: with save true the XML helpers write the ref values,
		/// and with save false they read into them.
		/// </summary>
		public override void SetXML(bool save, System.Xml.XmlDocument xmlDoc, System.Xml.XmlElement xmlCustomData)
		{
			System.Xml.XmlElement node=null;
			node = XML.GetElement(save, xmlDoc, xmlCustomData, "Style");
			XML.SetInt(save, xmlDoc, node, "Angle", ref startAngle);

			// A property cannot be passed by ref, so Direction goes through a local and is written
			// back only when loading.
			DirectionType direction = Direction;
			XML.SetEnum(save, xmlDoc, node, "DirectionType", ref direction);
			XML.SetBool(save, xmlDoc, node, "Square", ref square);
			XML.SetInt(save, xmlDoc, node, "ShapeIndex", ref shapeIndex);
			XML.SetInt(save, xmlDoc, node, "TimesD", ref timesD);
			
			node = XML.GetElement(save, xmlDoc, xmlCustomData, "Font");
			XML.SetInt(save, xmlDoc, node, "TextSize", ref textSize);
			XML.SetBool(save, xmlDoc, node, "Bold", ref bold);
			XML.SetBool(save, xmlDoc, node, "Italic", ref italic);
			XML.SetBool(save, xmlDoc, node, "Underline", ref underline);
			
			node = XML.GetElement(save, xmlDoc, xmlCustomData, "Background");
			XML.SetEnum(save, xmlDoc, node, ref backGround);
			XML.SetFilter(save, xmlDoc, node, "BackgroundGradient", bgGradient);

			if (!save)
			{
				Direction = direction;
			}
		}
        //////////////////////////////////////////////////////
        public override int GetParamCount()
        {
            if (effectType == EffectType.SinglePhotoPolaroidCollage || effectType == EffectType.BigPicture)
            {
                return 24;
            }
            else if (effectType == EffectType.HangingPolaroids)
            {
                return 10;
            }
            else if (effectType == EffectType.HangingPolaroidsFiles)
            {
                return 0;
            }
            else if (effectType == EffectType.CornerPinPolaroidP)
            {
                return 0;
            }
			else if (effectType == EffectType.PolaroidPushPinP)
			{
				return 4;
			}
			else if (effectType == EffectType.CornerPinPolaroidFrameP)
			{
				return pts.GetLength(0) * 4;
			}
			else
			{
                return 8;
            }
        }
        /// <summary>
        /// Maps a variant index to settings. Count-based types use index + 1, so index 0 means one
        /// print. For the frame type, index 13 with 9 shapes gives (DirectionType)1 and ShapeIndex
        /// 4.
        /// </summary>
        public override void SetParam(int index)
        {
            if (effectType == EffectType.SinglePhotoPolaroidCollage || effectType == EffectType.BigPicture)
            {
                Count = 1 + index;
            }
            else if (effectType == EffectType.HangingPolaroids)
            {
                Count = 1 + index;
            }
			else if (effectType == EffectType.PolaroidPushPinP)
			{
				Direction = (DirectionType)index;
			}
			else if (effectType == EffectType.CornerPinPolaroidFrameP)
            {
                Direction = (DirectionType)(index / pts.GetLength(0));
                ShapeIndex = index % pts.GetLength(0);
            }
            else if (effectType == EffectType.CornerPinPolaroidP)
            {
                // CornerPinPolaroidP has no variants (its count is 0), so nothing is applied.
                ;
            }
			else
			{
                Count = 1 + index;
            }
        }
        /// <summary>
        /// Builds a label for variant index. Except for CornerPinPolaroidP, it first applies the
        /// variant with SetParam, so calling it changes the filter's settings.
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            if (effectType == EffectType.CornerPinPolaroidP)
            {
				return "";
            }
			else if (effectType == EffectType.PolaroidPushPinP)
			{
				SetParam(index);
				return LP.Text(language, LanguageItem.mirrorMethod) + " = " + Utility.GetDirection(language, (int)Direction);
			}
			else if (effectType == EffectType.CornerPinPolaroidFrameP)
            {
                SetParam(index);
				// The shape number is shown 1-based, so shapeIndex 4 reads as paper 5.
				return LP.Text(language, LanguageItem.paper) + " " + (shapeIndex + 1).ToString() + ", " +
                    LP.Text(language, LanguageItem.mirrorMethod) + " = " + Utility.GetDirection(language, (int)Direction);
            }
            else
            {
                SetParam(index);
                return LP.Text(language, LanguageItem.count) + " = " + Count.ToString();
            }
        }
        //////////////////////////////////////////////////////
		public BackgroundType BackGround
        {
			get { return backGround; }
			set { backGround = value; }
        }
		public MCGradient MCGradient
		{
			get { return bgGradient; }
			set { bgGradient = value; }
		}
		public TextureBrush TextureBrush
		{
			get { return textureBrush; }
			// The filter takes ownership of an assigned brush: replacing it disposes the previous
			// one.
			set
			{
				if (textureBrush != null)
				{
					textureBrush.Dispose();
					textureBrush = null;
				}
				textureBrush = value;
			}
		}
        public int ShapeIndex
        {
			get { return shapeIndex; }
            set
            {
                shapeIndex = value;
            }
        }
        public DirectionType Direction
        {
            // Direction is stored in the bend filter's List1 and not in a field of its own.
            get { return (DirectionType)bendImage.info.List1; }
            set
            {
                bendImage.info.List1 = (int)value;
            }
        }
		public bool Square
		{
			get { return square; }
			set { square = value; }
		}
		/// <summary>
		/// The count lives in info.Int1, so RandomValues and OpenCSV both reach it. The setter
		/// raises negatives to 0 and caps at 100 for the collage, 50 for BigPicture, 8 for
		/// PolaroidStackP and 20 otherwise; Count = 150 on BigPicture stores 50.
		/// </summary>
		public int Count
        {
			get { return info.Int1; }
            set
            {
                info.Int1 = Math.Max(0, value);
                if (effectType == EffectType.SinglePhotoPolaroidCollage)
                {
                    info.Int1 = Math.Min(100, info.Int1);
                }
                else if (effectType == EffectType.BigPicture)
                {
                    info.Int1 = Math.Min(50, info.Int1);
                }
								else if (effectType == EffectType.PolaroidStackP)
								{
										info.Int1 = Math.Min(8, info.Int1);
								}
								else
                {
                    info.Int1 = Math.Min(20, info.Int1);
                }
            }
        }
        public int Angle
        {
            get { return startAngle; }
            set
            {
                // Values outside the range are ignored and the previous angle stays; TextSize and
                // TimesD behave the same way.
                if (value >= -180 && value <= 180)
                {
                    startAngle = value;
                }
            }
        }
		public int TextSize
		{
			get { return textSize; }
			set
			{
				if (value >= -10 && value <= 20)
				{
					textSize = value;
				}
			}
		}
		public int TimesD
		{
			get { return timesD; }
			set
			{
				if (value >= 1 && value <= 10)
				{
					timesD = value;
				}
			}
		}
        public string Path
        {
            get { return path; }
            set
            {
                // Changing the folder discards the cached list; HangingPolaroids rescans through
                // ListFiles when the list is empty.
                path = value;
                ClearFiles();
            }
        }
		public int FileType
		{
			get { return fileType; }
			set
			{
				fileType = value;
                ClearFiles();
			}
		}
        public string FamilyName
        {
            get
            {
                // DrawText tests the field itself, so this fallback affects only callers of the
                // property.
                if (familyName.Length > 0) return familyName;
                return Fonts.ArialFontFamilyName;
            }
            set
            {
                familyName = value;
            }
        }
		public bool Bold
		{
			get { return bold; }
			set { bold = value; }
		}
		public bool Italic
		{
			get { return italic; }
			set { italic = value; }
		}
		public bool Underline
		{
			get { return underline; }
			set { underline = value; }
		}
        public string[] Text
        {
            // Write-only caption list: entry i is the text for print index i, and null or empty
            // entries draw no caption.
            set { text = value; }
        }
        //////////////////////////////////////////////////////////////////////////
		public override Bitmap Apply(Bitmap srcImg)
        {
			// Disposes every layer bitmap from the last run, so layerInfo describes only this
			// render.
			ClearLayerInfo(true);

            if (effectType == EffectType.SinglePhotoPolaroidCollage) return SinglePhotoPolaroidCollage(srcImg); 
            else if (effectType == EffectType.BigPicture) return BigPicture(srcImg);
            else if (effectType == EffectType.HangingPolaroids || effectType == EffectType.HangingPolaroidsFiles)
            {
                return HangingPolaroids(srcImg);
            }
            else if (effectType == EffectType.PolaroidStackP)
            {
				// A stack of one is just a copy of the source.
				if (info.Int1 == 1) return (Bitmap)srcImg.Clone();

				// The count is clamped again because info.Int1 can be set without the Count
				// setter.
				info.Int1 = Math.Min(8, info.Int1);
                double v = 1.0;
                // Shrink factor (5/8)^(n-1). For n = 3 it is 0.390625, so a 1000 pixel wide source
                // starts at 390 pixels.
                for (int i = 0; i < info.Int1 - 1; i++) v *= 5.0 / 8.0;
                Bitmap smallBm = new Resize((int)(srcImg.Width * v), (int)(srcImg.Height * v), InterpolationMode.Bicubic).Apply(srcImg);
                // Each pass wraps the previous result as a print on a new canvas about 1.5 times
                // the card size, laid over the resized original, so the picture grows back while
                // nesting n-1 frames. A count of 0 skips the loop and returns the same-size
                // resized copy.
                for (int i = 0; i < info.Int1 - 1; i++)
                {
                    Bitmap dstImg = PolaroidEffect(smallBm, srcImg);
                    // Each intermediate result is disposed once it has been wrapped; only the last
                    // one is returned.
                    Utility.DisposeImage(ref smallBm);
                    smallBm = dstImg;
                }
                return smallBm;
            }
            else return PolaroidEffect(srcImg, srcImg);
        }
		////////////////////////////////////////////////////////////
		private void ClearFiles()
		{
			try
			{
				// Disposes each cached entry before emptying the list, so the loaded bitmaps are
				// released too.
				for (int i = 0; i < files.Count; i++)
				{
					if (files[i] != null)
					{
						files[i].Dispose();
						files[i] = null;
					}
				}
				files.Clear();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
		/// <summary>
		/// Rescans path and keeps only files whose upper-cased extension matches fileType. Type 0
		/// takes every listed format; 1 takes the JPEG extensions, 2 BMP/DIB, 3 GIF, 4 TIFF, 5 PNG,
		/// 6 ICO and 7 WMF. No bitmap is loaded here. It returns the number of matches, or 0 after
		/// reporting an error such as a missing folder.
		/// </summary>
		public int ListFiles()
		{
			try
			{
				ClearFiles();

				System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(path);
				System.IO.FileInfo[] fileInfoList = dirInfo.GetFiles();
				int fileType = this.fileType;
				foreach (System.IO.FileInfo fileInfo in fileInfoList)
				{
					string extension = fileInfo.Extension.ToUpper();
					if (((fileType == 0 || fileType == 1) && extension == ".JPG") ||
						((fileType == 0 || fileType == 1) && extension == ".JIF") ||
						((fileType == 0 || fileType == 1) && extension == ".JPE") ||
						((fileType == 0 || fileType == 1) && extension == ".JPEG") ||
						((fileType == 0 || fileType == 2) && extension == ".BMP") ||
						((fileType == 0 || fileType == 2) && extension == ".DIB") ||
						((fileType == 0 || fileType == 3) && extension == ".GIF") ||
						((fileType == 0 || fileType == 4) && extension == ".TIF") ||
						((fileType == 0 || fileType == 4) && extension == ".TIFF")||
						((fileType == 0 || fileType == 5) && extension == ".PNG") ||
						((fileType == 0 || fileType == 6) && extension == ".ICO") ||
						((fileType == 0 || fileType == 7) && extension == ".WMF"))
					{
						files.Add(new BitmapInfo(fileInfo));
					}
				}
				return files.Count;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
			return 0;
		}
		/// <summary>
		/// Hangs Int1 prints side by side across a wide canvas, each with a pin style chosen by
		/// List1. The first print shows the source, or the first readable file when effectType is
		/// HangingPolaroidsFiles. Each later print in files mode takes the next file in turn.
		/// </summary>
		private Bitmap HangingPolaroids(Bitmap srcImg)
		{
			Bitmap fileImg = null;
			fileIndex = 0;
			if (effectType == EffectType.HangingPolaroidsFiles)
			{
				// First takes the first entry that already has a cached bitmap; if none has one,
				// it loads files from disk in order until one succeeds and caches it. fileIndex
				// ends just past the image used.
				if (files.Count == 0)
				{
					ListFiles();
				}
				while (fileImg == null)
				{
					if (fileIndex >= files.Count) break;
					fileImg = files[fileIndex].bm;
					fileIndex++;
				}
				if (fileImg == null)
				{
					fileIndex = 0;
					while (fileImg == null)
					{
						if (fileIndex >= files.Count) break;
						fileImg = MyImage.FromFile(files[fileIndex].fileInfo.FullName);
						fileIndex++;
					}
					if (fileImg != null)
					{
						files[fileIndex - 1].bm = fileImg;
					}
				}
				// With no readable file, the source is returned unchanged as a copy.
				if (fileImg == null) return (Bitmap)srcImg.Clone();

				// A squared image is a new bitmap owned here, which is why it is disposed at the
				// end and an unsquared one (the source or a cached file) is not.
				if (square) fileImg = MyImage.SquareImage(fileImg);
				// DrawImage at a point scales by resolution, so matching the source's DPI keeps
				// card pixels at their computed sizes.
				if (srcImg.HorizontalResolution > 0 && srcImg.VerticalResolution > 0) fileImg.SetResolution(srcImg.HorizontalResolution, srcImg.VerticalResolution);
			}
			else
			{
				if (square) fileImg = MyImage.SquareImage(srcImg);
				else fileImg = srcImg;
			}

			// Bending is not used in this layout; the assignment writes info, so the setting stays
			// off after the run.
			info.Bool5 = false;

			// Card photo width is capped at 4000/(n+1). With n = 5 a 2000 pixel wide photo gets w
			// = 666, the height follows the aspect ratio (500 for 4:3), and d = (666+500)/40 = 29.
			int w = Math.Min(fileImg.Width, 4000 / (info.Int1 + 1));
			int h = w * fileImg.Height / fileImg.Width;
			int d = Math.Max(1, (w + h) / 40);
			Bitmap polaroidImg;
			if (info.Bool2)
			{
				Bitmap grayImg = new Grayscale().Apply(fileImg);
				polaroidImg = CreatePolaroidImg(grayImg, w, h, d, Color.White);
				Utility.DisposeImage(ref grayImg);
			}
			else
			{
				polaroidImg = CreatePolaroidImg(fileImg, w, h, d, Color.White);
			}

			CreateBlurImg(polaroidImg, d);
			int imgW = polaroidImg.Width;
			int imgH = polaroidImg.Height;
			// Horizontal spacing is fixed by the first card's width, even when later cards from
			// files are wider or narrower.
			int yC = imgW;


			// Room for n cards, one extra card width of margin and a tenth of a card between
			// neighbours. With n = 5 and a 724 pixel card: 3620 + 724 + 289 = 4633. The height is
			// three cards tall for two or more prints and two cards tall for one.
			int dstW = imgW * info.Int1 + imgW + (info.Int1 - 1) * imgW / 10;
			int dstH = Math.Min(2, info.Int1) * imgH + imgH;
			Bitmap dstImg;
            if (isOnline)
            {
                // Online, Bool4 chooses between a cloud background and none.
                backGround = info.Bool4 ? BackgroundType.Clouds : BackgroundType.None;
            }
			if (backGround == BackgroundType.Clouds)
			{
				if (cloudsImg != null)
				{
					if (cloudsImg.Width != dstW || cloudsImg.Height != dstH)
					{
						Utility.DisposeImage(ref cloudsImg);
					}
				}
				if (cloudsImg == null)
				{
					cloudsImg = MyImage.NewImage(fileImg, dstW, dstH, Color.White);
					// The cloud scale follows the larger output side, with a floor of 100.
					clouds.info.Int1 = Math.Max(100, Math.Max(dstW, dstH)/2);
					clouds.Apply(ref cloudsImg);
				}

				// If the cloud image could not be made, a plain Color2 canvas is used instead.
				if (cloudsImg == null)
				{
					dstImg = MyImage.NewImage(fileImg, dstW, dstH, info.Color2);
				}
				else
				{
					dstImg = (Bitmap)cloudsImg.Clone();
				}
			}
			else
			{
				dstImg = Utility.GetBackGroundImage(fileImg, dstW, dstH, backGround, info.Color2, bgGradient, textureBrush);
			}

			Graphics g = Graphics.FromImage(dstImg);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.PixelOffsetMode = PixelOffsetMode.Half;


			string[] sPins = new string[7]{"\\Resources\\Images\\clothes-peg.png",
					"\\Resources\\Images\\pushpin1.png",
					"\\Resources\\Images\\pushpin2.png",
					"\\Resources\\Images\\sticker1.png",
					"\\Resources\\Images\\sticker2.png",
					"\\Resources\\Images\\stamp.png",
					"\\Resources\\Images\\triangular-stamp.png"};
			// Only the selected style's image is loaded, and only once; the other slots stay
			// empty.
			for (int i = 0; i < pinImg.Length; i++)
			{
				if (info.List1 == i && pinImg[i] == null)
				{
					pinImg[i] = MyImage.FromFile(FullPath(sPins[i]));
				}
			}
			// An out-of-range List1 gives no pin, and the prints are drawn without one.
			Bitmap pin = (info.List1 < pinImg.Length) ? pinImg[info.List1] : null;
			// The mirrored copy is rebuilt on each run from the loaded pin.
			if (info.List1 == 2 && pin!=null)
			{
				pinImg2 = (Bitmap)pin.Clone();
				pinImg2.RotateFlip(RotateFlipType.RotateNoneFlipX);
			}
			Bitmap shadowImg = null;
			for (int i = 0; i < info.Int1; i++)
			{
				// In files mode, each print after the first takes the next readable file, loading
				// and caching it on first use. When the files run out, img stays null and the
				// previous card is drawn again.
				if(effectType == EffectType.HangingPolaroidsFiles && i != 0)
				{
					Bitmap img = null;
					while (img == null)
					{
						if (fileIndex >= files.Count) break;
						img = files[fileIndex].bm;
						if (img == null)
						{
							img = MyImage.FromFile(files[fileIndex].fileInfo.FullName);
							if (img != null)
							{
								files[fileIndex].bm = img;
							}
						}
						fileIndex++;
					}
					if (img != null)
					{
						// The previous print is stored in layerInfo, which disposes it later.
						polaroidImg = null;
						if (square) Utility.DisposeImage(ref fileImg);
						fileImg = img;
						if (square) fileImg = MyImage.SquareImage(fileImg);
						if (srcImg.HorizontalResolution > 0 && srcImg.VerticalResolution > 0) fileImg.SetResolution(srcImg.HorizontalResolution, srcImg.VerticalResolution);

						// Later cards keep the first card's height and take their width from their
						// own aspect ratio, so the row lines up.
						w = h * fileImg.Width / fileImg.Height;
						if (info.Bool2)
						{
							Bitmap grayImg = new Grayscale().Apply(fileImg);
							polaroidImg = CreatePolaroidImg(grayImg, w, h, d, Color.White);
							Utility.DisposeImage(ref grayImg);
						}
						else
						{
							polaroidImg = CreatePolaroidImg(fileImg, w, h, d, Color.White);
						}
						CreateBlurImg(polaroidImg, d);
						imgW = polaroidImg.Width;
						imgH = polaroidImg.Height;
					}
				}

				// angle tilts the whole card (only when Bool3 is on); angleP tilts the pin by a
				// smaller random amount.
				float angle = info.Bool3 ? Utility.Rand(rand, -20, 41) : 0;
				float angleP = Utility.Rand(rand, -10, 21);

				// Card centres step by 1.1 card widths starting one width in: with a 724 pixel
				// card, i = 0 sits at 724 and i = 1 at 1520.
				float x = (i+1)*yC + i * yC / 10;
				float y = dstImg.Height / 2;
				if (pin != null)
				{
					if (info.List1 == 0)
					{
						// dstW and dstH now hold the pin's drawn size, not the canvas size. A peg
						// is two frame widths wide, with its height kept to the image's aspect
						// ratio.
						dstW = d*2;
						dstH = dstW * pin.Height / pin.Width;
						y += dstH/3;
						// How far the line sags: d/4 for one print, d/2 for two and d for more.
						float moveY = (info.Int1 == 1) ? d/4 : ((info.Int1 == 2) ? d/2 : d);
						// The line is drawn once, before the first card, as a three-point curve
						// from just off the left edge, down through the centre and up to just off
						// the right edge. It uses four stacked strokes: a translucent dark one
						// half a pen width below, a grey core, then light grey and white above.
						if (i == 0)
						{
							float y2 = y - imgH / 2 - dstH / 12;
							float p = Math.Max(1, d / 3);
							Pen pen1 = new Pen(Color.FromArgb(40, 0, 0, 0), p);
							Pen pen2 = new Pen(Color.FromArgb(128, 128, 128), p);
							Pen pen3 = new Pen(Color.LightGray, Math.Max(1f, 3f*p/4f));
							Pen pen4 = new Pen(Color.White, Math.Max(1f, p/4f));
							PointF[] prs = new PointF[3];
							prs[0] = new PointF(-1, y2 - moveY);
							prs[1] = new PointF(dstImg.Width/2, y2 + moveY);
							prs[2] = new PointF(dstImg.Width+1, y2 - moveY);
							PointF[] p1 = new PointF[prs.Length];
							PointF[] p3 = new PointF[prs.Length];
							PointF[] p4 = new PointF[prs.Length];
							for (int k = 0; k < prs.Length; k++)
							{
								p1[k] = new PointF(prs[k].X, prs[k].Y + p / 2);
								p3[k] = new PointF(prs[k].X, prs[k].Y - p / 4);
								p4[k] = new PointF(prs[k].X, prs[k].Y - p / 8);
							}
							g.DrawCurve(pen1, p1);
							g.DrawCurve(pen2, prs);
							g.DrawCurve(pen3, p3);
							g.DrawCurve(pen4, p4);
							pen1.Dispose();
							pen1 = null;
							pen2.Dispose();
							pen2 = null;
							pen3.Dispose();
							pen3 = null;
							pen4.Dispose();
							pen4 = null;
						}

						// Cards follow the sag: y moves from -moveY at the left end to +moveY at
						// the middle and back. With n = 4 and moveY = d, the offsets are -d, 0,
						// +d, 0.
						float i2 = info.Int1 / 2.0f;
						if (i <= i2) y = y - moveY + 2 * moveY * i / i2;
						else y = y + moveY - 2 * moveY * (i-i2) / i2;
					}
					else if (info.List1 == 1 || info.List1 == 2)
					{
						// The other styles size the pin at 2.5, 4 or 8 frame widths and lower the
						// card by part of the pin height.
						dstW = d * 5 / 2;
						dstH = dstW * pin.Height / pin.Width;
						y += dstH/2;
					}
					else if (info.List1 == 3 || info.List1 == 4)
					{
						dstW = d * 4;
						dstH = dstW * pin.Height / pin.Width;
						y = y  + dstH / 2;
					}
					else if (info.List1 == 5 || info.List1 == 6)
					{
						dstW = d * 8;
						dstH = dstW * pin.Height / pin.Width;
						y = y + dstH / 2;
					}
				}
				PointF polaroidP = new PointF(x, y);
				PointF polaroidLT = new PointF(x-imgW/2, y-imgH/2);
				// The pin rectangle is centred on the card and raised above its top edge by 5/8 of
				// the pin height plus a random extra of up to a quarter.
				Rectangle r = new Rectangle((int)(x - dstW/2), (int)(y - imgH/2 - 5 * dstH/8 - Utility.Rand(rand, 1 + dstH/4)), dstW, dstH);
				Matrix matrix = new Matrix();
				// The pin rotates first with the card about the card's centre, then by its own
				// angle about a point near its top.
				matrix.RotateAt(angle, polaroidP);
				matrix.RotateAt(angleP, new PointF(r.X + r.Width / 2, r.Y + r.Width / 2));
				// Only the clothes peg gets a shadow. The blurred rectangle is built once per run
				// (with a margin of at least 40) and reused for every peg.
				if (info.List1 == 0 && pin != null && info.Bool1)
				{
					int d2 = Math.Max(d, 40);
					if (shadowImg == null)
					{
						Bitmap img2 = MyImage.NewImage(pin, dstW + 2 * d2, dstH + 2 * d2);
						Graphics rg = Graphics.FromImage(img2);
						rg.FillRectangle(shadowBrush, d2 + 2, d2 + 2, Math.Max(1, dstW - 4), Math.Max(1, dstH - 4));
						rg.Dispose();

						shadowImg = new GaussianBlur(d2).Apply(img2);
						Utility.DisposeImage(ref img2);
					}
					if (shadowImg != null)
					{
						g.Transform = matrix;
						g.DrawImage(shadowImg, new Rectangle(r.X - d2 + Math.Max(1, d/6), r.Y - d2, shadowImg.Width, shadowImg.Height),
							0, 0, shadowImg.Width, shadowImg.Height, GraphicsUnit.Pixel);
						g.ResetTransform();
					}
				}

				// DrawPolaroidImg leaves the card's rotation on g, so the caption drawn next turns
				// with the card.
				DrawPolaroidImg(g, polaroidImg, polaroidLT, polaroidP, angle, d, d/4.0f, Color.FromArgb(40, 0, 0, 0));
				DrawText(g, i, polaroidLT, imgW, imgH, d);

				matrix.Dispose();
				// A fresh matrix holds only the card rotation, so each pin style below can add its
				// own random angle.
				matrix = new Matrix();
				matrix.RotateAt(angle, polaroidP);
				if (info.List1 == 0 && pin != null)
				{
					matrix.RotateAt(angleP, new PointF(r.X + r.Width/2, r.Y + r.Width/2));
					g.Transform = matrix;
					g.DrawImage(pin, r, 0, 0, pin.Width, pin.Height, GraphicsUnit.Pixel);
				}
				// Pushpin 1 gets a random tilt and a random height near the card's top edge.
				if (info.List1 == 1 && pin != null)
				{
					angleP = Utility.Rand(rand, -20, 41);
					r = new Rectangle((int)(x - dstW/2), (int)(y - imgH/2 - dstH/4 - Utility.Rand(rand, dstH)/4), dstW, dstH);
					matrix.RotateAt(angleP, new PointF(r.X + r.Width / 2, r.Y + r.Width / 2));
					g.Transform = matrix;
					g.DrawImage(pin, r, 0, 0, pin.Width, pin.Height, GraphicsUnit.Pixel);
				}
				// Stickers can take any rotation.
				if (info.List1 == 3 || info.List1 == 4)
				{
					if (pin != null)
					{
						angleP = Utility.Rand(rand, 360);
						r = new Rectangle((int)(x - dstW/2), (int)(y - imgH/2 - dstH/3 - Utility.Rand(rand, dstH)/3), dstW, dstH);
						matrix.RotateAt(angleP, new PointF(r.X + r.Width / 2, r.Y + r.Width / 2));
						g.Transform = matrix;
						g.DrawImage(pin, r, 0, 0, pin.Width, pin.Height, GraphicsUnit.Pixel);
					}
				}
				// Stamp: the current photo is drawn into a copy of the stamp image, inset on all
				// sides by a tenth of the stamp's height, and that copy is placed as the pin.
				if (info.List1 == 5 && pin != null)
				{
					angleP = Utility.Rand(rand, -20, 41);
					r = new Rectangle((int)(x - dstW / 2), (int)(y - imgH / 2 - dstH / 3 - Utility.Rand(rand, dstH) / 3), dstW, dstH);
					matrix.RotateAt(angleP, new PointF(r.X + r.Width / 2, r.Y + r.Width / 2));
					g.Transform = matrix;
					Bitmap img = (Bitmap)pin.Clone();
					Graphics tempG = Graphics.FromImage(img);
					tempG.SmoothingMode = SmoothingMode.AntiAlias;
					tempG.InterpolationMode = InterpolationMode.HighQualityBilinear;
					tempG.PixelOffsetMode = PixelOffsetMode.Half;
					int m = img.Height / 10;
					tempG.DrawImage(fileImg, new Rectangle(m, m, img.Width - 2 * m, img.Height - 2 * m),
						0, 0, fileImg.Width, fileImg.Height, GraphicsUnit.Pixel);
					tempG.Dispose();
					g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
					Utility.DisposeImage(ref img);
				}
				// Triangular stamp: the photo is resized and used as a texture to fill a triangle
				// given in fixed pixel coordinates of the stamp bitmap, shifted by moveX and
				// moveY.
				if (info.List1 == 6 && pin != null)
				{
					angleP = Utility.Rand(rand, -20, 41);
					r = new Rectangle((int)(x - dstW / 2), (int)(y - imgH / 2 - dstH / 3 - Utility.Rand(rand, dstH) / 3), dstW, dstH);
					matrix.RotateAt(angleP, new PointF(r.X + r.Width / 2, r.Y + r.Width / 2));
					g.Transform = matrix;
					Bitmap img = (Bitmap)pin.Clone();
					Graphics tempG = Graphics.FromImage(img);
					tempG.SmoothingMode = SmoothingMode.AntiAlias;
					int moveX = 33;
					int moveY = 32;
					tempG.TranslateTransform(moveX, moveY);
					Point[] destPoints = new Point[3];
					destPoints[0] = new Point(137 - moveX, 0);
					destPoints[1] = new Point(244 - moveX, 147 - moveY);
					destPoints[2] = new Point(0, 147 - moveY);
					Bitmap fileImg2 = new Resize(244 - moveX + 1, 147 - moveY + 1, InterpolationMode.Bicubic).Apply(fileImg);
					TextureBrush tb = new TextureBrush(fileImg2);
					tempG.FillPolygon(tb, destPoints);
					tempG.Dispose();
					tb.Dispose();
					tb = null;
					Utility.DisposeImage(ref fileImg2);
					g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
					Utility.DisposeImage(ref img);
				}

				// Pushpin 2 is drawn at random either as loaded or mirrored.
				if (info.List1 == 2 && pin != null)
				{
					angleP = Utility.Rand(rand, -10, 21);
					r = new Rectangle((int)(x - dstW/2), (int)(y - imgH/2 - dstH/2 - Utility.Rand(rand, dstH)/3), dstW, dstH);
					matrix.RotateAt(angleP, new PointF(r.X + r.Width / 2, r.Y + r.Width / 2));
					g.Transform = matrix;
					if (pinImg2 != null && Utility.Rand(rand, 2) == 0)
					{
						g.DrawImage(pinImg2, r, 0, 0, pinImg2.Width, pinImg2.Height, GraphicsUnit.Pixel);
					}
					else
					{
						g.DrawImage(pin, r, 0, 0, pin.Width, pin.Height, GraphicsUnit.Pixel);
					}
				}
				matrix.Dispose();
				matrix = null;
			}
			g.Dispose();
			g = null;

			// Only the squared copy belongs to this method; the source and the cached file bitmaps
			// are left alone.
			if (square) Utility.DisposeImage(ref fileImg);
			return dstImg;
		}
		/// <summary>
		/// Scatters Int1 square prints over the source (grey if Bool2). Each print shows exactly
		/// the pixels that lie under its window, so together they piece the picture back together.
		/// </summary>
		private Bitmap SinglePhotoPolaroidCollage(Bitmap srcImg)
		{
			// Bending is switched off for this layout, and the setting stays off afterwards.
			info.Bool5 = false;
			int srcImgW = srcImg.Width;
			int srcImgH = srcImg.Height;


			Bitmap grayImg = null;
			bool hasGrayImg = false;
			if (info.Bool2)
			{
				grayImg = new Grayscale().Apply(srcImg);
				hasGrayImg = true;
			}
			else
			{
				grayImg = srcImg;
			}
			// Window side from area/count, 85% of that for up to 20 prints, capped by the shorter
			// side. For a 1200×900 source with 10 prints: sqrt(108000) = 328, then 278, and d =
			// 13.
			int imgW = (int)Math.Sqrt(srcImgW * srcImgH / info.Int1);
			if (info.Int1 <= 20) imgW = imgW * 85 / 100;
			imgW = Math.Min(imgW, Math.Min(srcImgW, srcImgH));
			int d = Math.Max(1, imgW / 20);
			// Only the border and caption strip are painted. The window is left as NewImage made
			// it, and the photo is filled in underneath before the frame is drawn.
			Bitmap polaroidImg = MyImage.NewImage(srcImg, imgW + 2 * d, imgW + d + d*timesD);
			Graphics g = Graphics.FromImage(polaroidImg);
			g.SmoothingMode = SmoothingMode.None;
			mcGradient.Draw(g, new RectangleF(0, polaroidImg.Height-d*timesD, polaroidImg.Width, d*timesD));
			// The side bands reach one pixel into the caption strip so no gap shows where they
			// meet.
			g.FillRectangle(Brushes.White, 0, 0, d, polaroidImg.Height-d*timesD+1);
			g.FillRectangle(Brushes.White, 0, 0, polaroidImg.Width, d);
			g.FillRectangle(Brushes.White, polaroidImg.Width - d, 0, d, polaroidImg.Height - d*timesD + 1);
			g.Dispose();
			g = null;

			CreateBlurImg(polaroidImg, d);

			// pos[n-1, i] is the position of print i, as fractions across and down, when there are
			// n prints. Row n-1 holds at least n entries, and the loop reads only the first Int1.
			// Each AddRow call appends one horizontal band.
			PointF[,] pos = new PointF[100, 100];
			float r16 = 0.166f;
			float r20 = 0.2f;
			float r25 = 0.25f;
			float r33 = 0.33f;
			float r40 = 0.4f;
			float r50 = 0.5f;
			float r60 = 0.6f;
			float r66 = 0.66f;
			float r75 = 0.75f;
			float r80 = 0.8f;
			float r83 = 0.833f;
			int j = 0;
			int k = 0;
			AddRow(pos, j, ref k, 1, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 2, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 3, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 2, r33);
			AddRow(pos, j, ref k, 2, r66);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 2, r25);
			AddRow(pos, j, ref k, 2, r75);
			AddRow(pos, j, ref k, 3, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 2, r25);
			AddRow(pos, j, ref k, 2, r75);
			AddRow(pos, j, ref k, 2, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 2, r25);
			AddRow(pos, j, ref k, 2, r75);
			AddRow(pos, j, ref k, 3, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 2, r25);
			AddRow(pos, j, ref k, 3, r75);
			AddRow(pos, j, ref k, 3, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 3, r25);
			AddRow(pos, j, ref k, 3, r75);
			AddRow(pos, j, ref k, 3, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 3, r25);
			AddRow(pos, j, ref k, 3, r75);
			AddRow(pos, j, ref k, 4, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 3, r25);
			AddRow(pos, j, ref k, 4, r75);
			AddRow(pos, j, ref k, 4, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 4, r25);
			AddRow(pos, j, ref k, 4, r75);
			AddRow(pos, j, ref k, 4, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 3, r20);
			AddRow(pos, j, ref k, 3, r80);
			AddRow(pos, j, ref k, 3, r60);
			AddRow(pos, j, ref k, 4, r40);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 3, r20);
			AddRow(pos, j, ref k, 3, r80);
			AddRow(pos, j, ref k, 4, r60);
			AddRow(pos, j, ref k, 4, r40);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 3, r20);
			AddRow(pos, j, ref k, 4, r80);
			AddRow(pos, j, ref k, 4, r60);
			AddRow(pos, j, ref k, 4, r40);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 4, r20);
			AddRow(pos, j, ref k, 4, r80);
			AddRow(pos, j, ref k, 4, r60);
			AddRow(pos, j, ref k, 4, r40);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 4, r20);
			AddRow(pos, j, ref k, 4, r80);
			AddRow(pos, j, ref k, 4, r60);
			AddRow(pos, j, ref k, 4, r40);
			AddRow(pos, j, ref k, 1, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 4, r20);
			AddRow(pos, j, ref k, 4, r80);
			AddRow(pos, j, ref k, 4, r60);
			AddRow(pos, j, ref k, 4, r40);
			AddRow(pos, j, ref k, 2, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 4, r20);
			AddRow(pos, j, ref k, 5, r80);
			AddRow(pos, j, ref k, 5, r60);
			AddRow(pos, j, ref k, 5, r40);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 5, r20);
			AddRow(pos, j, ref k, 5, r80);
			AddRow(pos, j, ref k, 5, r60);
			AddRow(pos, j, ref k, 5, r40);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 4, r16);
			AddRow(pos, j, ref k, 4, r83);
			AddRow(pos, j, ref k, 4, r33);
			AddRow(pos, j, ref k, 4, r66);
			AddRow(pos, j, ref k, 5, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 5, r16);
			AddRow(pos, j, ref k, 5, r83);
			AddRow(pos, j, ref k, 4, r33);
			AddRow(pos, j, ref k, 4, r66);
			AddRow(pos, j, ref k, 4, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 4, r16);
			AddRow(pos, j, ref k, 4, r83);
			AddRow(pos, j, ref k, 5, r33);
			AddRow(pos, j, ref k, 5, r66);
			AddRow(pos, j, ref k, 5, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 5, r16);
			AddRow(pos, j, ref k, 5, r83);
			AddRow(pos, j, ref k, 5, r33);
			AddRow(pos, j, ref k, 5, r66);
			AddRow(pos, j, ref k, 4, r50);
			j++;
			k = 0;
			AddRow(pos, j, ref k, 5, r16);
			AddRow(pos, j, ref k, 5, r83);
			AddRow(pos, j, ref k, 5, r33);
			AddRow(pos, j, ref k, 5, r66);
			AddRow(pos, j, ref k, 5, r50);

			if (initBackgroundColor)
			{
                if (!isOnline)
				    info.Color2 = Utility.GetPixel(srcImg, 0, 0);
				initBackgroundColor = false;
			}
			// The background is made at the source size, so the output matches the input's
			// dimensions.
			Bitmap dstImg = Utility.GetBackGroundImage(grayImg, grayImg.Width, grayImg.Height, backGround, info.Color2, bgGradient, textureBrush);
			g = Graphics.FromImage(dstImg);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.PixelOffsetMode = PixelOffsetMode.Half;

			// The brush tiles from the canvas origin, so filling any shape with it shows the photo
			// pixels at that same place.
			TextureBrush tb = new TextureBrush(grayImg);

			SolidBrush sb = new SolidBrush(Color.FromArgb(60, 0, 0, 0));
			for (int i = 0; i < info.Int1; i++)
			{
				float x = 0;
				float y = 0;
				// A draw that hits 0 gives a wide tilt based on -40; every other draw gives a
				// narrower one based on -15.
				float angle = (Utility.Rand(rand, 4) == 0) ? -40 + Utility.Rand(rand, 81) : (-15 + Utility.Rand(rand, 31));
				// Position jitter shrinks as the count grows: 10 prints give 14, so each
				// coordinate is scaled by a random factor around 1 within ±14%.
				int percent1 = 15 - (15 * info.Int1 / 100);
				int percent2 = 15 - (15 * info.Int1 / 100);

				if (info.Int1 <= 25)
				{
					// On portrait sources the table's axes are swapped, so its bands run along the
					// longer side.
					if (srcImgW < srcImgH)
					{
						x = pos[info.Int1 - 1, i].Y * srcImgW - (imgW / 2);
						y = pos[info.Int1 - 1, i].X * srcImgH - (imgW / 2);
					}
					else
					{
						x = pos[info.Int1 - 1, i].X * srcImgW - (imgW / 2);
						y = pos[info.Int1 - 1, i].Y * srcImgH - (imgW / 2);
					}
					x = (x - d) * (100 - percent1 + Utility.Rand(rand, 2 * percent1 + 1)) / 100.0f;
					y = (y - d) * (100 - percent2 + Utility.Rand(rand, 2 * percent2 + 1)) / 100.0f;
				}
				else
				{
					// More than 25 prints use a grid with floor(sqrt n) columns spaced W/sqrt n
					// apart. For 30 prints that is 5 columns and 6 rows, the last at 0.91 of the
					// height. Positions that land too near the far edge are moved to a random
					// spot.
					float n = (float)Math.Sqrt(info.Int1);
					x = (i % (int)n) * srcImgW / n;
					y = (i / (int)n) * srcImgH / n;

					x += imgW / 4;
					y += imgW / 4;

					x = -imgW / 8 + Utility.Rand(rand, imgW / 4
						) +
						(x - d) * (100 - percent1 + Utility.Rand(rand, 2 * percent1 + 1)) / 100.0f;
					y = -imgW / 8 + Utility.Rand(rand, imgW / 4
						) +
						(y - d) * (100 - percent2 + Utility.Rand(rand, 2 * percent2 + 1)) / 100.0f;
					if (x > srcImgW || (srcImgW - x) < imgW / 2) x = imgW / 4 + Utility.Rand(rand, srcImgW - imgW / 2);
					if (y > srcImgH || (srcImgH - y) < imgW / 2) y = imgW / 4 + Utility.Rand(rand, srcImgH - imgW / 2);
				}

				PointF LT = new PointF(x - d, y - d);
				// Rotation pivot: the centre of the photo window, one frame width in from the
				// card's corner.
				PointF C = new PointF(LT.X + d + imgW / 2, LT.Y + d + imgW / 2);
				Matrix matrix = new Matrix();
				if (info.Bool3)
				{
					matrix.RotateAt(angle, C);
					g.Transform = matrix;
				}
				if (info.Bool1)
				{
					if (blurImg == null)
					{
						// Without a blurred shadow, a translucent rectangle offset down and to the
						// right stands in.
						g.FillRectangle(sb, LT.X + Math.Max(1, d / 5),
							LT.Y + Math.Max(1, d / 4), polaroidImg.Width, polaroidImg.Height);
					}
					else
					{
						int d2 = Math.Max(d, 50);
						g.DrawImage(blurImg, LT.X - d2, LT.Y - d2 + Math.Max(1, d / 4));
					}
				}
				if (info.Bool3)
				{
					// The transform is reset while the photo is filled, and the window's corners
					// are rotated instead, so the photo stays aligned with the background while
					// its window turns. The window extends d/2 past the photo so it lies under the
					// frame.
					g.ResetTransform();
					PointF[] pts = new PointF[4];
					pts[0] = new PointF(LT.X + d / 2, LT.Y + d / 2);
					pts[1] = new PointF(LT.X + d + d / 2 + imgW, LT.Y + d / 2);
					pts[2] = new PointF(LT.X + d + d / 2 + imgW, LT.Y + d + d / 2 + imgW);
					pts[3] = new PointF(LT.X + d / 2, LT.Y + d + d / 2 + imgW);
					MyMath.RotatePoints(C, ref pts, angle);
					g.FillPolygon(tb, pts);
					g.Transform = matrix;
				}
				else
				{
					g.FillRectangle(tb, LT.X + d / 2, LT.Y + d / 2, imgW + d, imgW + d);
				}
				g.DrawImage(polaroidImg, LT.X, LT.Y);

				// Captions are assigned in reverse, so text[0] goes on the last print drawn, which
				// lies on top.
				DrawText(g, info.Int1 - 1 - i, LT, polaroidImg.Width, polaroidImg.Height, d);

				matrix.Dispose();
				matrix = null;
			}
			tb.Dispose();
			tb = null;
			sb.Dispose();
			sb = null;
			g.Dispose();
			g = null;

			Utility.DisposeImage(ref polaroidImg);
			// The grey image is disposed only when it was made here; otherwise it is the caller's
			// source.
			if (hasGrayImg) Utility.DisposeImage(ref grayImg);
			return dstImg;
		}
		/// <summary>
		/// Cuts the source into a grid of prints, Int1 across, each showing the region it covers.
		/// With Bool4 some prints are pulled out of the grid and redrawn displaced and tilted on
		/// top.
		/// </summary>
		private Bitmap BigPicture(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;

			int imgW;
			if (info.Int1 == 1)
			{
				// A single print must fit both ways: a card is 1.1 × imgW wide and imgW ×
				// (21+timesD)/20 tall. For 1000×800 with timesD = 3, imgW = min(909, 666) = 666.
				imgW = Math.Min(w * 20 / 22, h * 20 / (21 + timesD));
			}
			else
			{
				// Several prints fill the width. For w = 1100 and 5 columns: imgW = 200, d = 10,
				// and the card is 220 × 240.
				imgW = w * 20 / 22 / info.Int1;
			}
			int d = Math.Max(1, imgW / 20);
			int imgW2 = imgW + 2 * d;
			int imgH2 = imgW + d + d*timesD;

			if (info.Int1 > 1)
			{
				// If the leftover height is more than half a card, the cards are shrunk so the
				// rows fit better. For h = 900, 900 % 240 = 180, so imgW drops by 60/3 to 180 and
				// the card becomes 198 × 216.
				int n = h % imgH2;
				if (n > imgH2 / 2)
				{
					imgW = Math.Max(1, imgW - (imgH2-n)/ Math.Max(1, h/imgH2));
				}
			}
			d = Math.Max(1, imgW / 20);
			imgW2 = imgW + 2 * d;
			imgH2 = imgW + d + d*timesD;

			Bitmap polaroidImg = MyImage.NewImage(srcImg, imgW2, imgH2);
			Graphics g = Graphics.FromImage(polaroidImg);
			g.SmoothingMode = SmoothingMode.None;
			mcGradient.Draw(g, new RectangleF(0, polaroidImg.Height - d*timesD, polaroidImg.Width, d*timesD));
			g.FillRectangle(Brushes.White, 0, 0, d, polaroidImg.Height - d*timesD + 1);
			g.FillRectangle(Brushes.White, 0, 0, polaroidImg.Width, d);
			g.FillRectangle(Brushes.White, polaroidImg.Width - d, 0, d, polaroidImg.Height - d*timesD + 1);
			g.Dispose();
			g = null;

			CreateBlurImg(polaroidImg, d);

			if (initBackgroundColor)
			{
                if (!isOnline)
				    info.Color2 = Utility.GetPixel(srcImg, 0, 0);
				initBackgroundColor = false;
			}
			Utility.DisposeImage(ref bgImg);
			bgImg = Utility.GetBackGroundImage(srcImg, srcImg.Width, srcImg.Height, backGround, info.Color2, bgGradient, textureBrush);
			Bitmap dstImg = (Bitmap)bgImg.Clone();
			g = Graphics.FromImage(dstImg);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.PixelOffsetMode = PixelOffsetMode.Half;

			SolidBrush sb = new SolidBrush(Color.FromArgb(60, 0, 0, 0));

			int m = 0;
			// Half of the leftover width and height centres the grid.
			int xOffset = w%imgW2/2;
			int yOffset = h%imgH2/2;
			// Two extra rows are tried; cells whose bottom would pass the image edge are skipped
			// below.
			int nRow = h/imgH2+2;
			bool[,] near = new bool[info.Int1, nRow];
			int count = 0;
			for (int j = 0; j < nRow; j++)
			{
				for (int i = 0; i < info.Int1; i++)
				{
					near[i, j] = false;
					int x = xOffset+i*imgW2;
					int y = yOffset+j*imgH2;
					if (x > dstImg.Width || y+imgH2 > dstImg.Height) continue;

					// The odds of pulling a cell out fall as more are pulled: the bound is Int1
					// times (pulled + 1).
					int rRand = info.Int1 * (count + 1);
					// Pulled cells are left empty now and drawn in the second pass, after the
					// whole grid, so they lie on top.
					if (info.Bool4 && info.Int1 > 1 && Utility.Rand(rand, rRand) == 0)
					{
						near[i, j] = true;
						count++;
					}
					else if (info.Bool4 && info.Int1 > 3 && Utility.Rand(rand, rRand) == 0)
					{
						// Some cells are drawn right away, displaced and tilted, with the smaller
						// offset.
						DrawBigPicture(i, j, m, xOffset, yOffset, w, h, imgW, d, g, srcImg, dstImg, polaroidImg, true, true);
						count++;
						m++;
					}
					else
					{
						DrawBigPicture(i, j, m, xOffset, yOffset, w, h, imgW, d, g, srcImg, dstImg, polaroidImg, false, false);
						m++;
					}
				}
			}
			for (int j = 0; j < nRow; j++)
			{
				for (int i = 0; i < info.Int1; i++)
				{
					if (near[i, j]) 
					{
						// Deferred cells are drawn last; m keeps counting, so their caption
						// indices follow drawing order.
						DrawBigPicture(i, j, m, xOffset, yOffset, w, h, imgW, d, g, srcImg, dstImg, polaroidImg, true, false);
						m++;
					}
				}
			}

			sb.Dispose();
			sb = null;
			g.Dispose();
			g = null;

			Utility.DisposeImage(ref polaroidImg);
			return dstImg;
		}
		/// <summary>
		/// Builds one card for grid cell (i, j) from the source region of size s under its window,
		/// clipped to the image, adds caption k and an optional bend, then draws it. Cards drawn
		/// with drawLater get a random offset and a wide random tilt.
		/// </summary>
		private void DrawBigPicture(int i, int j, int k, int xOffset, int yOffset, int w, int h, int s, int d, Graphics g, Bitmap srcImg, Bitmap dstImg, Bitmap polaroidImg, bool drawLater, bool near)
		{
			int x = xOffset+i*polaroidImg.Width;
			int y = yOffset + j * polaroidImg.Height;
			int dX = 0;
			int dY = 0;
			float angle = info.Bool3 ? -5 + Utility.Rand(rand, 11) : 0;
			if (drawLater)
			{
				// The offset is up to about half a cell, and when near is false one draw in five
				// allows up to a full cell.
				if (near || Utility.Rand(rand, 5) != 0)
				{
					dX = -s / 2 + Utility.Rand(rand, s + 1);
					dY = -s / 2 + Utility.Rand(rand, s + 1);
				}
				else
				{
					dX = -s + Utility.Rand(rand, 2*s + 1);
					dY = -s + Utility.Rand(rand, 2*s + 1);
				}
				angle = (Utility.Rand(rand, 4) == 0) ? -40 + Utility.Rand(rand, 81) : (-15 + Utility.Rand(rand, 31));
			}
			Rectangle rect = new Rectangle(x+d, y+d, s, s);
			rect.Intersect(new Rectangle(0, 0, w, h));
			// The new card is not disposed here: DrawPolaroidImg records it in layerInfo, and
			// ClearLayerInfo disposes it later.
			Bitmap img = MyImage.NewImage(polaroidImg, Color.White);
			Graphics g2 = Graphics.FromImage(img);
			g2.DrawImage(srcImg, d, d, rect, GraphicsUnit.Pixel);
			g2.DrawImage(polaroidImg, 0, 0);
			DrawText(g2, k, new PointF(0, 0), img.Width, img.Height, d);
			g2.Dispose();
			g2 = null;

			if (info.Bool5)
			{
				// Each card gets its own random bend strength.
				bendImage.info.Int1 = Utility.Rand(rand, 40, 21);
				Bitmap img2 = bendImage.Apply(img);
				Utility.DisposeImage(ref img);
				img = img2;
			}

			PointF p = new PointF(x + dX, y + dY);
			PointF p2 = new PointF(p.X + d + s / 2, p.Y + d + s / 2);
			DrawPolaroidImg(g, img, p, p2, angle, d, d / 6.0f, Color.FromArgb(40, 0, 0, 0));
		}
		/// <summary>
		/// With all true, disposes and removes every layer. With all false it keeps the last entry;
		/// the caller checks Count &gt; 0 first.
		/// </summary>
		private void ClearLayerInfo(bool all)
		{
			try
			{
				int n = all ? layerInfo.Count : layerInfo.Count - 1;
				for (int j = 0; j < n; j++)
				{
					if (layerInfo[j] != null)
					{
						Utility.DisposeImage(ref layerInfo[j].bm);
					}
				}
				layerInfo.RemoveRange(0, n);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}


        /// <summary>
        /// Draws one card, or a fan of Int1 copies, centred on a canvas large enough to hold it
        /// rotated. orgImg is used only by PolaroidStackP, as the background. The result is the
        /// caller's to dispose.
        /// </summary>
        public Bitmap PolaroidEffect(Bitmap srcImg, Bitmap orgImg)
        {
			if (effectType == EffectType.SepiaPolaroid || effectType == EffectType.CornerPinPolaroidP)
			{
				// The sepia copy is rebuilt from the current source on every run.
				Utility.DisposeImage(ref sepiaImg);
				sepiaImg = new Sepia().Apply(srcImg);
				// The sepia copy gets a colour shift and a partial grayscale pass before
				// CreatePolaroidImg draws it.
				new RedGreenBlue(-10, 5, -10, 0).Apply(ref sepiaImg);
				new Grayscale(20).Apply(ref sepiaImg);
			}

            if (effectType == EffectType.PolaroidPushPinP || effectType == EffectType.CornerPinPolaroidFrameP)
			{
				// These two types always show a single, upright card; the values are stored
				// through the setters, so they persist.
				Count = 1;
				Angle = 0;
			}

			int w = srcImg.Width;
			int h = srcImg.Height;

			// Border width is 1/40 of width plus height: an 800×600 photo gives d = 35 and a card
			// of 870×740 with timesD 3.
			int d = Math.Max(1, (w+h)/40);
            Bitmap polaroidImg;
            if ((effectType == EffectType.PolaroidPushPinP || effectType == EffectType.CornerPinPolaroidFrameP) && info.Bool2)
            {
                Bitmap grayImg = new Grayscale().Apply(srcImg);
                polaroidImg = CreatePolaroidImg(grayImg, w, h, d, Color.White);
                Utility.DisposeImage(ref grayImg);
            }
            else polaroidImg = CreatePolaroidImg(srcImg, w, h, d, Color.White);

			// The caption is drawn before the corner-pin, so the text distorts together with the
			// card.
			if (effectType == EffectType.CornerPinPolaroidP || effectType == EffectType.CornerPinPolaroidFrameP)
			{
				Graphics g = Graphics.FromImage(polaroidImg);
				DrawText(g, 0, new PointF(0, 0), polaroidImg.Width, polaroidImg.Height, d);
				g.Dispose();
				g = null;

				
				CornerPin cp = new CornerPin();
				for (int i = 0; i < 4; i++)
				{
					cp.SetPointF(i, pts[shapeIndex, i]);
				}
				Bitmap pinnedImg = cp.Apply(polaroidImg);
				Utility.DisposeImage(ref polaroidImg);
				polaroidImg = pinnedImg;

				// Corner-pinned cards get a fixed, gentle bend; other cards get a random strength.
				bendImage.info.Int1 = 10;
			}
			else
			{
				bendImage.info.Int1 = Utility.Rand(rand, 40, 21);
			}
		
			// The shadow is built after the distortion, so for corner-pin types it follows the
			// pinned shape.
			CreateBlurImg(polaroidImg, d);

			w = polaroidImg.Width;
			h = polaroidImg.Height;
			// Room to rotate: the average of each side and the longer side, times 11/8. An 870×740
			// card gives a 1196×1106 canvas.
			int dstW = (w + Math.Max(w, h)) * 11 / 8/2;
			int dstH = (h + Math.Max(w, h)) * 11 / 8/2;

			if (effectType == EffectType.PolaroidStackP)
			{
				dstW = w*12/8;
				// The stack canvas is 1.5 times the card, minus the caption strip's extra height
				// beyond one frame width.
				dstH = (h-(timesD-1)*d)*12/8;
			}
			else if (effectType == EffectType.PolaroidPushPinP)
			{
				// Push-pin and frame canvases add a top margin (at least 100 or 200 pixels) and
				// keep the card's aspect ratio.
				dstH = h + Math.Max(2*d, 100);
				dstW = w * dstH/h;
			}
			else if (effectType == EffectType.CornerPinPolaroidFrameP)
			{
				dstH = h + Math.Max(4 * d, 200);
				dstW = w * dstH / h;
			}

			if(effectType != EffectType.SepiaPolaroid
				&& effectType != EffectType.CornerPinPolaroidP
				&& initBackgroundColor)
			{
                if (!isOnline)
                {
				    info.Color2 = Utility.GetPixel(srcImg, 0, 0);
                }
				initBackgroundColor = false;
			}

			Bitmap dstImg;
			if (effectType == EffectType.SepiaPolaroid)
			{
				if (canvasImg != null)
				{
					if (dstW != canvasImg.Width || dstH != canvasImg.Height || canvas.Color2 != info.Color2)
					{
						Utility.DisposeImage(ref canvasImg);
					}
				}
				if (canvasImg == null)
				{
					canvas.Color2 = info.Color2;
					// The canvas texture uses Color2 and a slightly darker shade of it (R−15,
					// G−10, B−5, each floored at 0).
					canvas.Color1 = Color.FromArgb(Math.Max(0, info.Color2.R - 15), Math.Max(0, info.Color2.G - 10), Math.Max(0, info.Color2.B - 5));
					canvasImg = MyImage.NewImage(srcImg, dstW, dstH, info.Color2);
					canvas.Apply(ref canvasImg);
				}
				dstImg = (Bitmap)canvasImg.Clone();
			}
			else if (effectType == EffectType.PolaroidStackP)
			{
				// Each nested card sits over the full original, scaled to the canvas.
				dstImg = new Resize(dstW, dstH, InterpolationMode.Bicubic).Apply(orgImg);
			}
			else if (effectType == EffectType.PolaroidPushPinP || effectType == EffectType.CornerPinPolaroidFrameP)
			{
				dstImg = MyImage.NewImage(srcImg, dstW, dstH);
			}
			else
			{
				dstImg = Utility.GetBackGroundImage(srcImg, dstW, dstH, backGround, info.Color2, bgGradient, textureBrush);
			}
			Utility.DisposeImage(ref bgImg);
			bgImg = (Bitmap)dstImg.Clone();

            Bitmap rotatedPolaroidImg = polaroidImg;
			if (info.Bool5)
			{
				// For a single card or a stack, the caption is drawn into the card before bending
				// so the text bends with it, and the same bent card serves as the top card.
				if (info.Int1 == 1 || effectType == EffectType.PolaroidStackP)
				{
					if (effectType != EffectType.CornerPinPolaroidP
						&& effectType != EffectType.CornerPinPolaroidFrameP)
					{
						Graphics g = Graphics.FromImage(polaroidImg);
						DrawText(g, 0, new PointF(0, 0), polaroidImg.Width, polaroidImg.Height, d);
						g.Dispose();
						g = null;
					}
					Bitmap img = bendImage.Apply(polaroidImg);
					Utility.DisposeImage(ref polaroidImg);
					polaroidImg = img;

					rotatedPolaroidImg = polaroidImg;
				}
				else
				{
					// With several cards, only the top copy carries the caption; both are bent
					// separately.
					rotatedPolaroidImg = (Bitmap)polaroidImg.Clone();

					if (effectType != EffectType.CornerPinPolaroidP
						&& effectType != EffectType.CornerPinPolaroidFrameP)
					{
						Graphics g = Graphics.FromImage(rotatedPolaroidImg);
						DrawText(g, 0, new PointF(0, 0), polaroidImg.Width, polaroidImg.Height, d);
						g.Dispose();
						g = null;
					}

					Bitmap img = bendImage.Apply(polaroidImg);
					Utility.DisposeImage(ref polaroidImg);
					polaroidImg = img;

					img = bendImage.Apply(rotatedPolaroidImg);
							Utility.DisposeImage(ref rotatedPolaroidImg);
					rotatedPolaroidImg = img;
				}
			}

			Graphics graphics = Graphics.FromImage(dstImg);
			Matrix matrix = new Matrix();
			// pC is the canvas centre and pLT centres the card on it.
			PointF pC = new PointF(dstW/2, dstH/2);
			PointF pLT = new PointF((dstW-w)/2, (dstH-h)/2);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            graphics.PixelOffsetMode = PixelOffsetMode.Half;

			if (effectType == EffectType.CornerPinPolaroidP)
			{
				// The envelope type lowers the card by one frame width and pivots about the card's
				// own centre.
				pLT.Y = pLT.Y + d;
				pC = new PointF(pLT.X + rotatedPolaroidImg.Width / 2, pLT.Y + rotatedPolaroidImg.Height / 2);
				if (envelopeImg == null)
				{
					envelopeImg = MyImage.FromFile(FullPath("\\Resources\\Images\\envelope.png"));
				}
				if (envelopeImg != null)
				{
					Rectangle r = new Rectangle(2*d, 2*d, dstW-4*d, (dstW-4*d)*envelopeImg.Height/envelopeImg.Width);
					graphics.DrawImage(envelopeImg, r, 0, 0, envelopeImg.Width, envelopeImg.Height, GraphicsUnit.Pixel);
					// The envelope is stored as a layer with its own copy, so disposing layers
					// leaves the cached envelope intact.
					layerInfo.Add(new LayerInfo((Bitmap)envelopeImg.Clone(), "Envelope", r.X, r.Y, r.Width, r.Height, 0));
				}
				DrawPolaroidImg(graphics, rotatedPolaroidImg, pLT, pC, startAngle, d, d/6.0f, Color.FromArgb(40, 0, 0, 0));
			}
			else if (effectType == EffectType.CornerPinPolaroidFrameP)
			{
				DrawPolaroidImg(graphics, rotatedPolaroidImg, pLT, pC, startAngle, d, d/6.0f, Color.FromArgb(40, 0, 0, 0));
			}
			else if (effectType == EffectType.PolaroidStackP)
			{
				DrawPolaroidImg(graphics, rotatedPolaroidImg, pLT, pC, startAngle, d, d/6.0f, Color.FromArgb(40, 0, 0, 0));
                // A stack keeps only its newest card as a layer, since earlier ones are nested
                // inside the background.
                if (layerInfo.Count > 0) ClearLayerInfo(false);
            }
			else if (info.Int1 > 3)
			{
				// Fan of more than three. For n = 5 and angle 30: step = 6 + 5 − 0.4 = 10.6 and
				// offset = −42.4, so the lower cards sit at −42.4, −31.8, −21.2 and −10.6. The top
				// card's angle uses the factor n+1, which gives 21.2.
				float angle = (float)startAngle/info.Int1+5-(info.Int1-3)*0.2f;
				float angleOffset = -angle*info.Int1 + angle;
				for (int i = 0; i < info.Int1 - 1; i++)
				{
					DrawPolaroidImg(graphics, polaroidImg, pLT, pC, angleOffset + angle * i, d, d/8.0f, Color.FromArgb(60, 0, 0, 0));
				}
				DrawPolaroidImg(graphics, rotatedPolaroidImg, pLT, pC, angleOffset + angle * (info.Int1 + 1), d, d/6.0f, Color.FromArgb(40, 0, 0, 0));
			}
			else if (info.Int1 == 3)
			{
				// Three cards at −40, −20 and +40 for angle 30; the lower cards get darker,
				// shorter shadows.
				DrawPolaroidImg(graphics, polaroidImg, pLT, pC, -startAngle - 10, d, d / 10.0f, Color.FromArgb(80, 0, 0, 0));
				DrawPolaroidImg(graphics, polaroidImg, pLT, pC, -startAngle / 2.0f - 5, d, d / 8.0f, Color.FromArgb(60, 0, 0, 0));
				DrawPolaroidImg(graphics, rotatedPolaroidImg, pLT, pC, startAngle + 10, d, d / 6.0f, Color.FromArgb(40, 0, 0, 0));
			}
			else if (info.Int1 == 2)
			{
				DrawPolaroidImg(graphics, polaroidImg, pLT, pC, -startAngle - 7.5f, d, d / 8.0f, Color.FromArgb(60, 0, 0, 0));
				DrawPolaroidImg(graphics, rotatedPolaroidImg, pLT, pC, startAngle + 7.5f, d, d / 6.0f, Color.FromArgb(40, 0, 0, 0));
			}
			else
			{
				DrawPolaroidImg(graphics, rotatedPolaroidImg, pLT, pC, startAngle, d, d / 6.0f, Color.FromArgb(40, 0, 0, 0));
			}
			// The caption goes on the top card only if it was not already drawn into a bent or
			// pinned card. The transform left by DrawPolaroidImg makes it rotate with that card.
			if (!info.Bool5 && effectType != EffectType.CornerPinPolaroidP
				&& effectType != EffectType.CornerPinPolaroidFrameP)
				DrawText(graphics, 0, pLT, rotatedPolaroidImg.Width, rotatedPolaroidImg.Height, d);

			matrix.Dispose();
			matrix = null;
			graphics.Dispose();
			graphics = null;

			return dstImg;
        }
        /// <summary>
        /// Makes a card of size (w+2d) × (h+d+d*timesD) with the photo at (d, d). The gradient
        /// strip and white fill are painted only for a pure white colour; other colours keep
        /// NewImage's fill. The sepia copy takes precedence for the sepia types and is drawn at its
        /// own size. Photos that already measure w×h are drawn unscaled, and any other size is
        /// stretched to w×h.
        /// </summary>
        private Bitmap CreatePolaroidImg(Bitmap srcImg, int w, int h, int d, Color color)
        {
            Bitmap polaroidImg = MyImage.NewImage(srcImg, w + 2 * d, h + d + d*timesD, color);
            Graphics g = Graphics.FromImage(polaroidImg);

            g.SmoothingMode = SmoothingMode.None;
            if (color.R == 255 && color.G == 255 && color.B == 255)
            {
                mcGradient.Draw(g, new RectangleF(0, polaroidImg.Height-d*timesD, polaroidImg.Width, d*timesD));
                // The white fill reaches one pixel into the strip, so no seam shows.
                g.FillRectangle(Brushes.White, 0, 0, polaroidImg.Width, polaroidImg.Height - d*timesD + 1);
            }
            g.SmoothingMode = SmoothingMode.None;
			if ((effectType == EffectType.SepiaPolaroid || effectType == EffectType.CornerPinPolaroidP) && sepiaImg!=null)
			{
				g.DrawImage(sepiaImg, d, d);
			}
			else if (srcImg.Width == w && srcImg.Height == h)
			{
				g.DrawImage(srcImg, d, d);
			}
			else
			{
				g.DrawImage(srcImg, new Rectangle(d, d, w, h), 0, 0, srcImg.Width, srcImg.Height, GraphicsUnit.Pixel);
			}

            g.Dispose();
            g = null;

            return polaroidImg;
        }
        private void CreateBlurImg(Bitmap polaroidImg, int d)
        {
			// With shadows off nothing changes, and the previous blurImg stays cached.
			if (!info.Bool1) return;
			try
			{
				// The margin is at least 50, so an 870×740 card gets a 970×840 shadow.
				d = Math.Max(d, 50);

				int w = polaroidImg.Width;
				int h = polaroidImg.Height;
				int w2 = w + 2 * d;
				int h2 = h + 2 * d;
				if (effectType == EffectType.CornerPinPolaroidP || effectType == EffectType.CornerPinPolaroidFrameP)
				{
					// The blur is rebuilt on every run, so it always follows the current shape.
					Utility.DisposeImage(ref blurImg);
					PointF[] pts0 = new PointF[4];
					float max = BasicDistort.Max;
					pts0[0] = new PointF(d + pts[shapeIndex, 0].X * w / max, d + pts[shapeIndex, 0].Y * h / max);
					pts0[1] = new PointF(d + pts[shapeIndex, 1].X * w / max, d + pts[shapeIndex, 1].Y * h / max);
					pts0[2] = new PointF(d + pts[shapeIndex, 3].X * w / max, d + pts[shapeIndex, 3].Y * h / max);
					pts0[3] = new PointF(d + pts[shapeIndex, 2].X * w / max, d + pts[shapeIndex, 2].Y * h / max);
					Bitmap img = MyImage.NewImage(polaroidImg, w2, h2);
					Graphics g2 = Graphics.FromImage(img);
					// This sets the shared shadowBrush colour, which remains in effect for later
					// fills using it.
					shadowBrush.Color = Color.FromArgb(128, 0, 0, 0);
					g2.FillPolygon(shadowBrush, pts0);
					g2.Dispose();

					// The shadow is bent 1.5 times as strongly as the card. Direction 1 maps to
					// bend mode 0, directions 0, 2 and 3 keep their value, and any other value
					// leaves the new filter's default.
					if (info.Bool5)
					{
						BendImage bi = new BendImage();
						bi.info.Int1 = 3 * this.bendImage.info.Int1 / 2;
						if (this.bendImage.info.List1 == 0)
						{
							bi.info.List1 = 0;
						}
						else if (this.bendImage.info.List1 == 1)
						{
							bi.info.List1 = 0;
						}
						else if (this.bendImage.info.List1 == 2)
						{
							bi.info.List1 = 2;
						}
						else if (this.bendImage.info.List1 == 3)
						{
							bi.info.List1 = 3;
						}
						bi.Apply(ref img);
					}
					blurImg = new GaussianBlur(d).Apply(img);
					Utility.DisposeImage(ref img);
				}
				else
				{
					if (info.Bool5)
					{
						// A bent card's shadow is made shorter, so the shadow sits under the
						// curled card.
						h2 = h + 3 * d / 2;
					}
					// The plain shadow is reused while its size still matches.
					if (blurImg != null)
					{
						if (blurImg.Width != w2 || blurImg.Height != h2)
						{
							Utility.DisposeImage(ref blurImg);
						}
					}
					if (blurImg == null)
					{
						Bitmap img = MyImage.NewImage(polaroidImg, w2, h2);
						Graphics g2 = Graphics.FromImage(img);
						if (info.Bool5)
						{
							g2.FillRectangle(shadowBrush, d, d, w, Math.Max(1,  h - d / 2));
						}
						else
						{
							g2.FillRectangle(shadowBrush, d, d, w, h);
						}
						g2.Dispose();
						g2 = null;

						blurImg = new GaussianBlur(d).Apply(img);
						Utility.DisposeImage(ref img);
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
        }

        /// <summary>
        /// Draws card polaroidImg with its top-left corner at p, rotated by angle about c, with a
        /// shadow when Bool1 is set, and records it as a layer. The rotation is left set on g, so
        /// callers can draw a caption on the same card afterwards.
        /// </summary>
        public void DrawPolaroidImg(Graphics g, Bitmap polaroidImg, PointF p, PointF c, float angle, int d, float di, Color color)
        {
            try
            {
                Matrix matrix = new Matrix();
                g.ResetTransform();
                if (angle != 0)
                {
                    matrix.RotateAt(angle, c);
                    g.Transform = matrix;
                }
                if (info.Bool1)
                {
                    // Shadow offset in whole pixels, at least 1: for d = 35 and di = d/6 it is 5.
                    int iD = (int)Math.Max(1, di);
                    if (blurImg == null)
                    {
						SolidBrush sb = new SolidBrush(color);
						if (info.Bool5)
						{
							// The fallback shadow for a bent card is shifted down and shortened to
							// match the curl.
							g.FillRectangle(sb, p.X + iD / 2, p.Y + 4 * iD, polaroidImg.Width, polaroidImg.Height - 3 * iD);
						}
						else
						{
							g.FillRectangle(sb, p.X + iD, p.Y + iD, polaroidImg.Width, polaroidImg.Height);
						}
						sb.Dispose();
						sb = null;
                    }
                    else
                    {
						int d2 = Math.Max(d, 50);
						if (info.Bool5)
						{
							if (effectType == EffectType.CornerPinPolaroidP || effectType == EffectType.CornerPinPolaroidFrameP)
							{
								// Pinned, bent shadows shift by an amount that depends on
								// Direction and, for horizontal, on whether the shadow is taller
								// than wide.
								if (Direction == DirectionType.Horizontal)
								{
									if (blurImg.Height > blurImg.Width)
									{
										g.DrawImage(blurImg, p.X - d2, p.Y - d2 / 2 + d / 2);
									}
									else
									{
										g.DrawImage(blurImg, p.X - d2, p.Y - d2 / 2 + d);
									}
								}
								else if (Direction == DirectionType.Vertical)
								{
									g.DrawImage(blurImg, p.X - d2, p.Y - d2 + d);
								}
								else
								{
									g.DrawImage(blurImg, p.X - d2, p.Y - d2 + d / 2);
								}
							}
							else
							{
								g.DrawImage(blurImg, p.X - d2, p.Y - d2 / 2 + d / 2);
							}
						}
						else
						{
							// The blurred image has a margin of d2 around the card, so it is
							// pulled back by d2 and then offset by iD: with d2 = 50 and iD = 5, it
							// starts 45 pixels up and left of p.
							g.DrawImage(blurImg, p.X - d2 + iD, p.Y - d2 + iD);
						}
                    }
                }
                g.DrawImage(polaroidImg, p);

                // The layer keeps a reference to polaroidImg, and ClearLayerInfo later disposes
                // it.
                layerInfo.Add(new LayerInfo(polaroidImg, "Polaroid" + (layerInfo.Count + 1).ToString(), (int)p.X, (int)p.Y, angle, 100));

                matrix.Dispose();
                matrix = null;
            }
            catch (Exception ex)
            {
				MyMsgBox.ErrorBoxDev(ex);
            }
        }
		private void DrawText(Graphics g, int index, PointF p, int w, int h, int d)
		{
			try
			{
				// Nothing is drawn without a non-empty caption for index.
				if (text == null || index >= text.Length || text[index]==null || text[index].Length == 0) return;
				FontStyle fontStyle = FontStyle.Regular;
				if (bold) fontStyle |= FontStyle.Bold;
				if (italic) fontStyle |= FontStyle.Italic;
				if (underline) fontStyle |= FontStyle.Underline;
				// Size is 1.5d times (1 + textSize/11), at least 4 pixels: d = 35 with textSize 12
				// gives about 110.
				float fontSize = d*3/2f;
				fontSize *= 1 + textSize / 11f;
				fontSize = Math.Max(4, fontSize);
				Font font;
                if (familyName.Length == 0)
                {
				    font = Fonts.GetArialFont(fontSize, fontStyle, GraphicsUnit.Pixel);
                }
                else
                {
                    font = Fonts.GetFont(familyName , fontSize, fontStyle, GraphicsUnit.Pixel);
                }

				SolidBrush b = new SolidBrush(info.Color1);
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				format.LineAlignment = StringAlignment.Center;
                // Text goes in the caption strip: one frame width in from each side, timesD*d tall
                // at the card's bottom.
                g.DrawString(text[index], font, b, new RectangleF(p.X + d, p.Y + h - timesD * d, w - 2 * d, timesD * d), format);

				b.Dispose();
				b = null;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
		/// <summary>
		/// Shared format; DrawText sets its vertical centring on each call.
		/// </summary>
		StringFormat format = new StringFormat();


        /// <summary>
        /// Makes shape i the horizontal mirror of shape i−1: x becomes Max−x, and corners 0↔1 and
        /// 2↔3 swap so the order still runs the same way. Index 0 and out-of-range indices are
        /// ignored.
        /// </summary>
        private void FlipH(int i)
        {
            try
            {
                if (i > 0 && i < pts.GetLength(0))
                {
                    float max = BasicDistort.Max;
                    int j = i - 1;
                    pts[i, 0] = new PointF(max - pts[j, 1].X, pts[j, 1].Y);
                    pts[i, 1] = new PointF(max - pts[j, 0].X, pts[j, 0].Y);
                    pts[i, 2] = new PointF(max - pts[j, 3].X, pts[j, 3].Y);
                    pts[i, 3] = new PointF(max - pts[j, 2].X, pts[j, 2].Y);
                }
            }
            catch (Exception ex)
            {
				MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Appends count points at height h to row i of pos from column j, advancing j. They sit at
        /// evenly spaced fractions across: 1/2; 1/3 and 2/3; 1/4, 1/2 and 3/4; 0.2 to 0.8; 1/6 to
        /// 5/6. Their order is shuffled by random draws. A count outside 1 to 5 adds nothing.
        /// </summary>
        private void AddRow(PointF[,] pos, int i, ref int j, int count, float h)
        {
            float r16 = 0.166f;
            float r20 = 0.2f;
            float r25 = 0.25f;
            float r33 = 0.33f;
            float r40 = 0.4f;
            float r50 = 0.5f;
            float r60 = 0.6f;
            float r66 = 0.66f;
            float r75 = 0.75f;
            float r80 = 0.8f;
            float r83 = 0.833f;

            if (count == 1 && count <= 5)
            {
                pos[i, j] = new PointF(r50, h);
                j++;
            }
            else if (count == 2 && count <= 5)
            {
                if (Utility.Rand(rand, 2) == 0)
                {
                    pos[i, j] = new PointF(r33, h);
                    j++;
                    pos[i, j] = new PointF(r66, h);
                    j++;
                }
                else
                {
                    pos[i, j] = new PointF(r66, h);
                    j++;
                    pos[i, j] = new PointF(r33, h);
                    j++;
                }
            }
            else if (count == 3 && count <= 5)
            {
                // Draws 0–5 pick specific orders; any other draw uses the outer-first order, which
                // gets the largest share.
                int t = Utility.Rand(rand, 12);
                if (t == 0 || t == 1)
                {
                    pos[i, j] = new PointF(r25, h);
                    j++;
                    pos[i, j] = new PointF(r50, h);
                    j++;
                    pos[i, j] = new PointF(r75, h);
                    j++;
                }
                else if (t == 2 || t == 3)
                {
                    pos[i, j] = new PointF(r75, h);
                    j++;
                    pos[i, j] = new PointF(r50, h);
                    j++;
                    pos[i, j] = new PointF(r25, h);
                    j++;
                }
                else if (t == 4)
                {
                    pos[i, j] = new PointF(r50, h);
                    j++;
                    pos[i, j] = new PointF(r25, h);
                    j++;
                    pos[i, j] = new PointF(r75, h);
                    j++;
                }
                else if (t == 5)
                {
                    pos[i, j] = new PointF(r50, h);
                    j++;
                    pos[i, j] = new PointF(r75, h);
                    j++;
                    pos[i, j] = new PointF(r25, h);
                    j++;
                }
                else
                {
                    pos[i, j] = new PointF(r25, h);
                    j++;
                    pos[i, j] = new PointF(r75, h);
                    j++;
                    pos[i, j] = new PointF(r50, h);
                    j++;
                }
            }
            else if (count == 4 && count <= 5)
            {
                // Four points always start with the outer pair, then the inner pair in random
                // order.
                pos[i, j] = new PointF(r20, h);
                j++;
                pos[i, j] = new PointF(r80, h);
                j++;
                if (Utility.Rand(rand, 2) == 0)
                {
                    pos[i, j] = new PointF(r40, h);
                    j++;
                    pos[i, j] = new PointF(r60, h);
                    j++;
                }
                else
                {
                    pos[i, j] = new PointF(r60, h);
                    j++;
                    pos[i, j] = new PointF(r40, h);
                    j++;
                }
            }
            else if (count == 5 && count <= 5)
            {
                // Five points place the outer pair first, then the middle three in an order chosen
                // by successive draws.
                pos[i, j] = new PointF(r16, h);
                j++;
                pos[i, j] = new PointF(r83, h);
                j++;
                if (Utility.Rand(rand, 5) == 0)
                {
                    pos[i, j] = new PointF(r50, h);
                    j++;
                    pos[i, j] = new PointF(r33, h);
                    j++;
                    pos[i, j] = new PointF(r66, h);
                    j++;
                }
                else if (Utility.Rand(rand, 4) == 0)
                {
                    pos[i, j] = new PointF(r50, h);
                    j++;
                    pos[i, j] = new PointF(r66, h);
                    j++;
                    pos[i, j] = new PointF(r33, h);
                    j++;
                }
                else if (Utility.Rand(rand, 3) == 0)
                {
                    pos[i, j] = new PointF(r33, h);
                    j++;
                    pos[i, j] = new PointF(r50, h);
                    j++;
                    pos[i, j] = new PointF(r66, h);
                    j++;
                }
                else if (Utility.Rand(rand, 2) == 0)
                {
                    pos[i, j] = new PointF(r66, h);
                    j++;
                    pos[i, j] = new PointF(r50, h);
                    j++;
                    pos[i, j] = new PointF(r33, h);
                    j++;
                }
                else
                {
                    pos[i, j] = new PointF(r33, h);
                    j++;
                    pos[i, j] = new PointF(r66, h);
                    j++;
                    pos[i, j] = new PointF(r50, h);
                    j++;
                }
            }
        }
    }
}
