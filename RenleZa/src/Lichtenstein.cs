/*
 * Turns an image into a comic-style picture in three stages. First each pixel is sorted into one
 * of seven palette colors or white. Then each colored region can be overlaid with dots or stripes,
 * and finally a Sobel edge outline can be drawn on top. Settings live partly in the shared info
 * slots (contrast in Int1, skin range in Int2, skin pattern size and style in Int3 and List1, the
 * seven colors, the line switch in Bool1) and partly in private fields for the other regions.
 * OpenCSV, SetXML and the copy constructor move these settings, and SetParam builds 40 numbered
 * presets.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;

namespace RenleZa
{
    public class Lichtenstein : Filter
    {
        /// <summary>
        /// When true, the next Apply rebuilds the edge image. Apply sets it back to true at its
        /// end, so the cache is reused only if a caller clears it between runs.
        /// </summary>
        public bool thresholdChanged = true;
        private int blueSize;
        private LichStyle blueStyle;
        private LichStyle darkblueStyle;

        private int darkblueSize;
        private LichStyle greenStyle;

        private int greenSize;
        /// <summary>
        /// Cached edge mask from Sobel plus Threshold. The copy constructor does not copy it, so a
        /// clone builds its own.
        /// </summary>
        private Bitmap thresholdImg;
        private LichStyle blackStyle;

        private int blackSize;
        /// <summary>
        /// Lightblue through Black are classification thresholds used in Apply, not colors; the
        /// palette colors sit in info.Color1 to Color7.
        /// </summary>
        private int lightblue;
        private int red;
        private int green;
        private int blue;
        private int yellow;
        private int black;
        private LichStyle redStyle;

        private int redSize;

        public Lichtenstein() { Init(); }

        public Lichtenstein(Lichtenstein lichtenstein)
        {
            // Init runs first so that info has its parameter slots before the copies below write
            // into them; thresholdChanged is then forced true so the clone's first Apply computes
            // edges.
            Init();

            SkinStyle = lichtenstein.SkinStyle;
            BlueStyle = lichtenstein.BlueStyle;
            RedStyle = lichtenstein.RedStyle;
            GreenStyle = lichtenstein.GreenStyle;
            DarkblueStyle = lichtenstein.DarkblueStyle;
            BlackStyle = lichtenstein.BlackStyle;
            SkinSize = lichtenstein.SkinSize;
            BlueSize = lichtenstein.BlueSize;
            RedSize = lichtenstein.RedSize;
            GreenSize = lichtenstein.GreenSize;
            DarkblueSize = lichtenstein.DarkblueSize;
            BlackSize = lichtenstein.BlackSize;
            info.Color1 = lichtenstein.info.Color1;
            info.Color2 = lichtenstein.info.Color2;
            info.Color3 = lichtenstein.info.Color3;
            info.Color4 = lichtenstein.info.Color4;
            info.Color5 = lichtenstein.info.Color5;
            info.Color6 = lichtenstein.info.Color6;
            info.Color7 = lichtenstein.info.Color7;
            info.Int1 = lichtenstein.info.Int1;
            Skin = lichtenstein.Skin;
            Lightblue = lichtenstein.Lightblue;
            Red = lichtenstein.Red;
            Green = lichtenstein.Green;
            Blue = lichtenstein.Blue;
            Yellow = lichtenstein.Yellow;
            Black = lichtenstein.Black;
            Min = lichtenstein.Min;
            info.Bool1 = lichtenstein.info.Bool1;

            thresholdChanged = true;
        }

        /// <summary>
        /// Init overwrites this 128, because the constructors call Init after the field
        /// initializers run, so the effective default is 180.
        /// </summary>
        private int min = 128;

        public int Min
        {
            get
            {
                return min;
            }
            set
            {
                // Values outside 0 to 255 are silently ignored and the old threshold kept, so
                // setting 300 leaves 180 in place. SetXML writes the field by ref and skips this
                // check.
                if (value >= 0 && value <= 255)
                {
                    min = value;
                }
            }
        }

        /// <summary>
        /// SkinSize, SkinStyle and Skin are stored in info slots Int3, List1 and Int2, while the
        /// sizes and styles of the other regions are plain fields.
        /// </summary>
        public int SkinSize
        {
            get
            {
                return info.Int3;
            }
            set
            {
                info.Int3 = value;
            }
        }

        public int BlueSize
        {
            get
            {
                return blueSize;
            }
            set
            {
                blueSize = value;
            }
        }

        public int RedSize
        {
            get
            {
                return redSize;
            }
            set
            {
                redSize = value;
            }
        }

        public int GreenSize
        {
            get
            {
                return greenSize;
            }
            set
            {
                greenSize = value;
            }
        }

        public int DarkblueSize
        {
            get
            {
                return darkblueSize;
            }
            set
            {
                darkblueSize = value;
            }
        }

        public int BlackSize
        {
            get
            {
                return blackSize;
            }
            set
            {
                blackSize = value;
            }
        }

        public LichStyle SkinStyle
        {
            get
            {
                return (LichStyle)info.List1;
            }
            set
            {
                info.List1 = (int)value;
            }
        }

        public LichStyle BlueStyle
        {
            get
            {
                return blueStyle;
            }
            set
            {
                blueStyle = value;
            }
        }

        public LichStyle RedStyle
        {
            get
            {
                return redStyle;
            }
            set
            {
                redStyle = value;
            }
        }

        public LichStyle GreenStyle
        {
            get
            {
                return greenStyle;
            }
            set
            {
                greenStyle = value;
            }
        }

        public LichStyle DarkblueStyle
        {
            get
            {
                return darkblueStyle;
            }
            set
            {
                darkblueStyle = value;
            }
        }

        public LichStyle BlackStyle
        {
            get
            {
                return blackStyle;
            }
            set
            {
                blackStyle = value;
            }
        }

        /// <summary>
        /// Apply reads this same slot as colorRange, which widens every bound of the skin test.
        /// </summary>
        public int Skin
        {
            get
            {
                return info.Int2;
            }
            set
            {
                info.Int2 = value;
            }
        }

        public int Lightblue
        {
            get
            {
                return lightblue;
            }
            set
            {
                lightblue = value;
            }
        }

        public int Red
        {
            get
            {
                return red;
            }
            set
            {
                red = value;
            }
        }

        public int Green
        {
            get
            {
                return green;
            }
            set
            {
                green = value;
            }
        }

        public int Blue
        {
            get
            {
                return blue;
            }
            set
            {
                blue = value;
            }
        }

        public int Yellow
        {
            get
            {
                return yellow;
            }
            set
            {
                yellow = value;
            }
        }

        public int Black
        {
            get
            {
                return black;
            }
            set
            {
                black = value;
            }
        }

        #region Overrides

        /// <summary>
        /// Resets every setting to its default: skin uses dots and all other regions are solid, all
        /// pattern sizes are 10, contrast is 100 (no gamma pass), skin range is 40, edge lines are
        /// on and the edge threshold is 180. The list parameter offers the four styles Dots, Solid,
        /// Stripes1 and Stripes2.
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.Lichtenstein;

            SkinStyle = LichStyle.Dots;
            BlueStyle = RedStyle = GreenStyle = DarkblueStyle = BlackStyle = LichStyle.Solid;
            SkinSize = BlueSize = RedSize = GreenSize = DarkblueSize = BlackSize = 10;

            info.Initialize(effectType, false, false, true,
                new IntParameter[]{
                    new IntParameter(LanguageItem.DESC_Contrast, 100, 10, 500, LanguageItem.Contrast, ""),
                    new IntParameter(LanguageItem.Null, 40, 0, 100, LanguageItem.Skin, ""),
                    new IntParameter(LanguageItem.DESC_RLSize, 10, 2, 50, LanguageItem.DotSize, "px")},
                new BoolParameter[]{
                    new BoolParameter(LanguageItem.DESC_RLLines, true, LanguageItem.Lines)},
                new ColorParameter[]{
                    new ColorParameter(LanguageItem.DESC_RLColors, Color.FromArgb(255, 192, 192), LanguageItem.Skin),
                    new ColorParameter(LanguageItem.DESC_RLColors, Color.FromArgb(60, 70, 200), LanguageItem.Blue),
                    new ColorParameter(LanguageItem.DESC_RLColors, Color.FromArgb(208, 16, 16), LanguageItem.Red),
                    new ColorParameter(LanguageItem.DESC_RLColors, Color.FromArgb(0, 96, 0), LanguageItem.Green),
                    new ColorParameter(LanguageItem.DESC_RLColors, Color.FromArgb(255, 216, 0), LanguageItem.Yellow),
                    new ColorParameter(LanguageItem.DESC_RLColors, Color.FromArgb(0, 16, 84), LanguageItem.DarkBlue),
                    new ColorParameter(LanguageItem.DESC_RLColors, Color.Black, LanguageItem.Black)},
                new ListParameter[]{
                    new ListParameter(LanguageItem.Null, 0, LanguageItem.Style, "", false,
                        new LanguageItem[] { LanguageItem.Dots, LanguageItem.Solid, LanguageItem.Stripes1, LanguageItem.Stripes2 })});

            info.intPar[0].SetGradient(Color.Black, Color.White);

            Lightblue = 50; Red = 130; Green = 180; Blue = 180; Yellow = 150; Black = 140;
            Min = 180;
            info.Bool1 = true;
        }

        public override IFilter Clone()
        {
            return new Lichtenstein(this);
        }

        /// <summary>
        /// Reads settings by position from a split string and advances j after each field, so the
        /// order here is the file format; note that Color6 comes before Color5. The first two
        /// values use int.Parse behind a length check and throw on bad text. The catch turns that
        /// into an error box and keeps the values read so far. The remaining calls pass the current
        /// value as the fallback.
        /// </summary>
        public override void OpenCSV(string file)
        {
            try
            {
                if (!Utility.ValidString(file))
                {
                    return;
                }
                string[] strfile = filterIO.Split(file);

                int j = 0;
                if (j < strfile.Length)
                {
                    SkinStyle = (LichStyle)int.Parse(strfile[j++]);
                }
                if (j < strfile.Length)
                {
                    BlueStyle = (LichStyle)int.Parse(strfile[j++]);
                }
                SkinSize = Utility.ParseInt(strfile, ref j, SkinSize);
                BlueSize = Utility.ParseInt(strfile, ref j, BlueSize);

                info.Color1 = filterIO.StringToColor(strfile, ref j, info.Color1);
                info.Color2 = filterIO.StringToColor(strfile, ref j, info.Color2);
                info.Color3 = filterIO.StringToColor(strfile, ref j, info.Color3);
                info.Color4 = filterIO.StringToColor(strfile, ref j, info.Color4);
                info.Color6 = filterIO.StringToColor(strfile, ref j, info.Color6);
                info.Color5 = filterIO.StringToColor(strfile, ref j, info.Color5);
                info.Color7 = filterIO.StringToColor(strfile, ref j, info.Color7);

                info.Int1 = Utility.ParseInt(strfile, ref j, info.Int1);
                Skin = Utility.ParseInt(strfile, ref j, Skin);
                Lightblue = Utility.ParseInt(strfile, ref j, Lightblue);
                Red = Utility.ParseInt(strfile, ref j, Red);
                Green = Utility.ParseInt(strfile, ref j, Green);
                Blue = Utility.ParseInt(strfile, ref j, Blue);
                Yellow = Utility.ParseInt(strfile, ref j, Yellow);
                Black = Utility.ParseInt(strfile, ref j, Black);
                Min = Utility.ParseInt(strfile, ref j, Min);

                info.Bool1 = Utility.ParseBool(strfile, ref j, info.Bool1);

                RedStyle = (LichStyle)Utility.ParseInt(strfile, ref j, (int)RedStyle);
                GreenStyle = (LichStyle)Utility.ParseInt(strfile, ref j, (int)GreenStyle);
                DarkblueStyle = (LichStyle)Utility.ParseInt(strfile, ref j, (int)DarkblueStyle);
                BlackStyle = (LichStyle)Utility.ParseInt(strfile, ref j, (int)BlackStyle);
                RedSize = Utility.ParseInt(strfile, ref j, RedSize);
                GreenSize = Utility.ParseInt(strfile, ref j, GreenSize);
                DarkblueSize = Utility.ParseInt(strfile, ref j, DarkblueSize);
                BlackSize = Utility.ParseInt(strfile, ref j, BlackSize);
            }
            catch (System.Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// One method serves both directions: the save flag picks writing or reading, and each
        /// field is passed by ref so that a load writes straight into it. Only the private fields
        /// and min are handled here.
        /// </summary>
        public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
        {
            XML.SetEnum(save, xmlDoc, xmlCustomData, "BlueStyle", ref blueStyle);
            XML.SetInt(save, xmlDoc, xmlCustomData, "BlueSize", ref blueSize);
            XML.SetEnum(save, xmlDoc, xmlCustomData, "RedStyle", ref redStyle);
            XML.SetInt(save, xmlDoc, xmlCustomData, "RedSize", ref redSize);
            XML.SetEnum(save, xmlDoc, xmlCustomData, "GreenStyle", ref greenStyle);
            XML.SetInt(save, xmlDoc, xmlCustomData, "GreenSize", ref greenSize);
            XML.SetEnum(save, xmlDoc, xmlCustomData, "DarkblueStyle", ref darkblueStyle);
            XML.SetInt(save, xmlDoc, xmlCustomData, "DarkblueSize", ref darkblueSize);
            XML.SetEnum(save, xmlDoc, xmlCustomData, "BlackStyle", ref blackStyle);
            XML.SetInt(save, xmlDoc, xmlCustomData, "BlackSize", ref blackSize);
            XML.SetInt(save, xmlDoc, xmlCustomData, "Lightblue", ref lightblue);
            XML.SetInt(save, xmlDoc, xmlCustomData, "Red", ref red);
            XML.SetInt(save, xmlDoc, xmlCustomData, "Green", ref green);
            XML.SetInt(save, xmlDoc, xmlCustomData, "Blue", ref blue);
            XML.SetInt(save, xmlDoc, xmlCustomData, "Yellow", ref yellow);
            XML.SetInt(save, xmlDoc, xmlCustomData, "Black", ref black);
            XML.SetInt(save, xmlDoc, xmlCustomData, "Min", ref min);
        }

        /// <summary>
        /// Four styles times ten contrast steps give the 40 presets that SetParam and GetParamName
        /// index.
        /// </summary>
        public override int GetParamCount()
        {
            return 40;
        }

        /// <summary>
        /// Maps an index to a preset: index / 10 picks the skin and blue style, and index % 10
        /// picks contrast 75 + 5·step. Example: index 23 gives Stripes1 with contrast 90. Any index
        /// of 30 or above falls to Stripes2, so 45 would give contrast 150. All six pattern sizes
        /// are set to 5, and the other styles stay as they were.
        /// </summary>
        public override void SetParam(int index)
        {
            SkinSize = BlueSize = RedSize = GreenSize = DarkblueSize = BlackSize = 5;

            if (index < 10)
            {
                SkinStyle = LichStyle.Dots;
                BlueStyle = LichStyle.Dots;
                info.Int1 = 75 + 5 * index;
            }
            else if (index < 20)
            {
                SkinStyle = LichStyle.Solid;
                BlueStyle = LichStyle.Solid;
                info.Int1 = 75 + 5 * (index - 10);
            }
            else if (index < 30)
            {
                SkinStyle = LichStyle.Stripes1;
                BlueStyle = LichStyle.Stripes1;
                info.Int1 = 75 + 5 * (index - 20);
            }
            else
            {
                SkinStyle = LichStyle.Stripes2;
                BlueStyle = LichStyle.Stripes2;
                info.Int1 = 75 + 5 * (index - 30);
            }
        }

        public override string GetParamName(int language, int index)
        {
            // Applies the preset to this instance as a side effect, so the contrast in the label
            // matches info.Int1. Example: index 5 gives the Dots label followed by the contrast
            // label and " = 100".
            SetParam(index);

            string contrastText = ", " + LP.Text(language, LanguageItem.Contrast) + " = " + info.Int1.ToString();
            if (index < 10)
            {
                return LP.Text(language, LanguageItem.Dots) + contrastText;
            }
            if (index < 20)
            {
                return LP.Text(language, LanguageItem.Solid) + contrastText;
            }
            if (index < 30)
            {
                return LP.Text(language, LanguageItem.Stripes) + " 1" + contrastText;
            }
            return LP.Text(language, LanguageItem.Stripes) + " 2" + contrastText;
        }

        #endregion Overrides

        #region Other

        /// <summary>
        /// Builds a striped copy of srcImg in the given color on white, at 60 degrees for Stripes1
        /// and 120 for any other style. The stripe count is 2·width/size, so 400 px wide with size
        /// 10 gives 80; a size of zero throws on the division.
        /// </summary>
        public Bitmap GetStripes(Bitmap srcImg, LichStyle lichStyle, Color color, int size)
        {
            Shape stripesEffect = new Shape
            {
                Type = ShapeType.Stripes1,
                Angle = (lichStyle == LichStyle.Stripes1) ? 60 : 120,
                Background = true,
                Color1 = color,
                Color2 = Color.White,
                Count = (2 * srcImg.Width) / size
            };
            Bitmap img = stripesEffect.Apply(srcImg); stripesEffect.Dispose();
            return img;
        }

        /// <summary>
        /// Builds a dotted copy of srcImg in the given color over white. The count is width/size,
        /// so 400 px with size 10 gives 40, and a size of zero throws.
        /// </summary>
        public Bitmap GetDots(Bitmap srcImg, Color color, int size)
        {
            Shape dotsEffect = new Shape
            {
                Type = ShapeType.Ellipse,
                Angle = 0,
                Background = true,
                Border = false,
                Color1 = color,
                Color2 = color,
                Color3 = Color.White,
                Count = (srcImg.Width) / size,
                Width = 80,
                Height = 80,
                Shift = true
            };
            Bitmap img = dotsEffect.Apply(srcImg); dotsEffect.Dispose();
            return img;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            Bitmap dstImg = null;

            int contrast = info.Int1;
            int colorRange = info.Int2;

            // Contrast 100 skips the gamma pass and only copies the source; any other value is
            // passed to GammaCorrection.
            if (contrast != 100)
            {
                GammaCorrection gammaCorrection = new GammaCorrection(contrast);
                dstImg = gammaCorrection.Apply(srcImg); gammaCorrection.Dispose();
            }
            else dstImg = (Bitmap)srcImg.Clone();

            // These local colors shadow the integer threshold properties of the same names. In the
            // loop the capitalised names mean these colors, while the lowercase fields such as
            // lightblue and red are the thresholds.
            Color Skin = info.Color1;
            Color Lightblue = info.Color2;
            Color Red = info.Color3;
            Color Green = info.Color4;
            Color Yellow = info.Color5;
            Color Darkblue = info.Color6;
            Color Black = info.Color7;

            // Pixels are read from the contrast-adjusted dstImg but written into tmp, a copy of
            // the original. Only the blue, green and red bytes are written, so tmp keeps the
            // source's alpha.
            Bitmap tmp = (Bitmap)srcImg.Clone();
            BitmapData bmS1 = Utility.LockBits(tmp, w, h);
            BitmapData bmD1 = Utility.LockBits(dstImg, w, h, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // The loop steps 4 bytes per pixel and applies dstImg's row padding to both buffers,
            // so both must be 32-bit and share a stride.
            int scanline1 = bmD1.Stride - w * 4;
            unsafe
            {
                byte* srcpixel1 = (byte*)bmD1.Scan0.ToPointer();
                byte* tmppixel1 = (byte*)bmS1.Scan0.ToPointer();
                for (int y = 0; y < h; ++y)
                {
                    for (int x = 0; x < w; ++x)
                    {
                        // The tests run in order and the first match wins; bytes are in B, G, R
                        // order. For skin with the default range 40, B must exceed 80, R must lie
                        // between B+75−40 and B+125+40, and G must lie strictly between B and
                        // B+70. Example: B=100, G=120, R=200 passes all four and becomes skin,
                        // although it would also pass the later red test.
                        if ((srcpixel1[0] > 120 - colorRange) && (srcpixel1[2] > srcpixel1[0] + 75 - colorRange) && (srcpixel1[2] < srcpixel1[0] + 125 + colorRange)
                             && (srcpixel1[1] > srcpixel1[0] && srcpixel1[1] < srcpixel1[0] + 30 + colorRange))
                        {
                            tmppixel1[2] = Skin.R;
                            tmppixel1[1] = Skin.G;
                            tmppixel1[0] = Skin.B;
                        }
                        else if ((srcpixel1[2] <= 128 && srcpixel1[1] <= 128 && (255 - blue <= srcpixel1[0] && srcpixel1[0] <= 255)))
                        {
                            tmppixel1[2] = Darkblue.R;
                            tmppixel1[1] = Darkblue.G;
                            tmppixel1[0] = Darkblue.B;
                        }
                        else if ((srcpixel1[2] <= (140 + lightblue) && srcpixel1[1] <= (140 + lightblue) && srcpixel1[0] >= (150 - lightblue)))
                        {
                            tmppixel1[2] = Lightblue.R;
                            tmppixel1[1] = Lightblue.G;
                            tmppixel1[0] = Lightblue.B;
                        }

                        else if ((255 - red <= srcpixel1[2] && srcpixel1[2] <= 255 && srcpixel1[1] <= 128 && srcpixel1[0] <= 128))
                        {
                            tmppixel1[2] = Red.R;
                            tmppixel1[1] = Red.G;
                            tmppixel1[0] = Red.B;
                        }

                        else if (srcpixel1[1] + green - 200 > srcpixel1[2] && srcpixel1[1] > srcpixel1[0])
                        {
                            tmppixel1[2] = Green.R;
                            tmppixel1[1] = Green.G;
                            tmppixel1[0] = Green.B;
                        }

                        else if ((255 - yellow <= srcpixel1[2] && srcpixel1[2] <= 255 && 255 - yellow <= srcpixel1[1] && srcpixel1[1] <= 255 && 0 <= srcpixel1[0] && srcpixel1[0] <= 128))
                        {
                            tmppixel1[2] = Yellow.R;
                            tmppixel1[1] = Yellow.G;
                            tmppixel1[0] = Yellow.B;
                        }
                        else if (srcpixel1[2] <= black && srcpixel1[1] <= black && srcpixel1[0] <= black)
                        {
                            tmppixel1[2] = Black.R;
                            tmppixel1[1] = Black.G;
                            tmppixel1[0] = Black.B;
                        }
                        else
                        {
                            tmppixel1[2] = 255;
                            tmppixel1[1] = 255;
                            tmppixel1[0] = 255;
                        }
                        tmppixel1 += 4;
                        srcpixel1 += 4;
                    }
                    srcpixel1 += scanline1;
                    tmppixel1 += scanline1;
                }
            }
            Utility.UnlockBits(tmp, bmS1);
            Utility.UnlockBits(dstImg, bmD1);
            Utility.DisposeImage(ref dstImg);

            // Each region is patterned by matching its exact palette color, so these calls rely on
            // the loop having written those colors unchanged; yellow and white get no pass. Dark
            // blue uses Color6, the same slot the loop wrote. Each call may replace tmp with a new
            // bitmap.
            GetDots(ref tmp, SkinStyle, info.Color1, info.Int3);
            GetDots(ref tmp, blueStyle, info.Color2, blueSize);
            GetDots(ref tmp, redStyle, info.Color3, redSize);
            GetDots(ref tmp, greenStyle, info.Color4, greenSize);
            GetDots(ref tmp, darkblueStyle, info.Color6, darkblueSize);
            GetDots(ref tmp, blackStyle, info.Color7, blackSize);

            // Edge lines: the Sobel image of the unmodified source is thresholded with min and
            // drawn over the result. It is rebuilt only when no cache exists or thresholdChanged
            // is set.
            if (info.Bool1)
            {
                if (thresholdImg == null || thresholdChanged)
                {
                    Utility.DisposeImage(ref thresholdImg);
                    thresholdImg = (new Sobel()).Apply(srcImg);
                    new Threshold(min, Color.Black, Color.White, true, true, false, false).Apply(ref thresholdImg);
                }

                Graphics g = Graphics.FromImage(tmp);
                // Copies the edge image from column 1 to its right edge and from row 0 to one row
                // short of the bottom, stretched over the whole result, which moves the lines one
                // pixel left.
                g.DrawImage(thresholdImg, new Rectangle(0, 0, tmp.Width, tmp.Height), 1, 0, thresholdImg.Width - 1, thresholdImg.Height - 1, GraphicsUnit.Pixel);
                g.Dispose();
            }
            thresholdChanged = true;

            return tmp;
        }

        /// <summary>
        /// Overlays one region's pattern: Solid leaves the image as it is, Dots builds a dot image
        /// and any other style builds a stripe image. The region's color is then made transparent
        /// in the current image, and that image is drawn over the pattern, so the pattern shows
        /// only where pixels had exactly that color. The old bitmap is disposed and the ref then
        /// points at the new one. Exceptions go to an error box.
        /// </summary>
        private void GetDots(ref Bitmap dstImg, LichStyle lichStyle, Color color, int size)
        {
            try
            {
                if (lichStyle == LichStyle.Solid) return;

                Bitmap img = null;
                switch (lichStyle)
                {
                    case LichStyle.Dots:
                        img = GetDots(dstImg, color, size);
                        break;
                    default:
                        img = GetStripes(dstImg, lichStyle, color, size);
                        break;
                }
                if (img != null)
                {
                    Graphics g = Graphics.FromImage(img);
                    if (dstImg != null)
                    {
                        dstImg.MakeTransparent(color);
                        g.DrawImage(dstImg, new Rectangle(0, 0, dstImg.Width, dstImg.Height));
                    }
                    g.Dispose();
                    Utility.DisposeImage(ref dstImg);
                    dstImg = img;
                }
            }
            catch (System.Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        #endregion Other
    }
}
