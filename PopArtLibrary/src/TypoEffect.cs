/*
 * Renders the picture as a typographic poster. The image is turned to grayscale and
 * gamma-corrected. The upper-cased text is laid out in Int1 rows, and each letter is filled with
 * the matching part of the source image, over a blurred dark shadow and a half-transparent
 * outline. Apply builds the shadow, textured-letter and outline layers once into three cached
 * bitmaps, then composites them over each fresh grayscale result until DeleteCache clears them, as
 * SetParam and Dispose do. GetUnits supplies the relative letter widths that both layout passes
 * and the row-width math rely on.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;
using System.Drawing.Imaging;

/*Typographic*/

namespace PopArtLibrary
{
    public class TypoEffect : Filter
    {
        /// <summary>
        /// Layers cached by Apply: the blurred shadow, the letters textured from the source, and
        /// the outline. All three must be non-null for the cache to be reused.
        /// </summary>
        private Bitmap blurImg = null;
        private Bitmap textImg = null;
        private Bitmap outlineImg = null;
        /// <summary>
        /// Pixel width of one layout unit from the last layer build. Apply also uses it for the
        /// shadow offset, so it has to stay in step with the cached layers.
        /// </summary>
        private float w;
        private StringFormat format = new StringFormat();

        public TypoEffect()
        {
            Init();
        }

        public override void Init()
        {
            effectType = EffectType.TYPO;
            // The shadow fill is black at alpha 224 and is blurred later, so this alpha sets how
            // dark the halo ends up.
            shadowBrush.Color = Color.FromArgb(224, 0, 0, 0);

            // Int1 is the row count (1 to 100, default 2) and Int2 the contrast handed to
            // Grayscale (0 to 100, default 75). Color1 colours the outline.
            info.Initialize(effectType, false, false, true, new IntParameter[] 
			    { 
                    new IntParameter(LanguageItem.NUM_BLOCKS,2,1,100  , LanguageItem.ROWS,""),
                    new IntParameter(LanguageItem.CONTRAST,75,0,100 , LanguageItem.THRESHOLD,""),

                },
                null,
                new ColorParameter[] { new ColorParameter(LanguageItem.LINE_COLOR, Color.White, LanguageItem.OUTLINE) },
                null
            );

            info.InitializeString(new StringParameter(LanguageItem.TYPO_TEXT, "When Harry met Sally", LanguageItem.TEXT), Fonts.ArialFontFamilyName,10f,FontStyle.Regular);
        }

        public string FamilyName
        {
            get
            {
                // An empty stored family falls back to the default family, so callers never
                // receive an empty name.
                return (info.FamilyName.Length > 0) ? info.FamilyName : Fonts.ArialFontFamilyName;
            }
            
            set
            {
                info.FamilyName = value;
            }
        }

       public override void RandomValues()
        {
            //all done by info in FilterInfo and based on intpar,strpar color etc;
            info.RandomValues(rand);
            // Overrides the shared randomization's row count so the number of rows stays small.
            info.Int1 = 1 + Utility.Rand(rand, 10);
        }

        public override IFilter Clone()
        {
            return Clone(new TypoEffect());
        }

        public override void Dispose()
        {
            DeleteCache();
        }

        public override void OpenCSV(string file)
        {
            try
            {
                if (!Utility.ValidString(file)) 
                    return;

                // Fields are read in fixed order: rows, contrast, font family, outline colour,
                // then the text with each "<pipe/>" turned back into '|'. A parse failure is
                // reported and stops reading, so fields assigned before it keep their new values.
                string[] split = filterIO.Split(file);
                int j = 0;

                //int
                info.Int1 = int.Parse(split[j++]);
                info.Int2 = int.Parse(split[j++]);

                //string
                FamilyName = split[j++];

                //color
                Color1 = RenleZa.FilterIO.StringToColor(split[j++]);
                
                //text
                info.String1 = split[j++].Replace("<pipe/>", "|");
            }
            catch (System.Exception exc)
            {
                MyMsgBox.ErrorBoxDev(exc);
            }
        }

        /// <summary>
        /// Returns a letter's width in layout units: 12 for W and M, 4 for the digit 1, a double
        /// quote or a space, 2 for the listed punctuation, and 8 for anything else.
        /// </summary>
        private int GetUnits(string s)
        {
            string medium = "I!,.|:;'";
            string supersmall = "1\" ";

            if (s == "W" || s == "M")
                return 12;
            else if (supersmall.IndexOf(s) >= 0)
                return 4;
            else if (medium.IndexOf(s) >= 0)
                return 2;
            else
                return 8;
        }

        public void DeleteCache()
        {
            Utility.DisposeImage(ref blurImg);
            Utility.DisposeImage(ref outlineImg);
            Utility.DisposeImage(ref textImg);
        }

        public override int GetParamCount()
        {
            return 20;
        }

        /// <summary>
        /// Maps the 20 presets to index / 5 + 1 rows and a contrast of 25 * (index % 5); for
        /// example, index 7 gives 2 rows at contrast 50. The cache is cleared first because a new
        /// row count changes the layout.
        /// </summary>
        public override void SetParam(int index)
        {
            DeleteCache();
            if (index < 5)
            {
                info.Int1 = 1;
                info.Int2 = 25 * index;
            }
            else if (index < 10)
            {
                info.Int1 = 2;
                info.Int2 = 25 * (index - 5);
            }
            else if (index < 15)
            {
                info.Int1 = 3;
                info.Int2 = 25 * (index - 10);
            }
            else
            {
                info.Int1 = 4;
                info.Int2 = 25 * (index - 15);
            }
        }

        public override string GetParamName(int language, int index)
        {
            // SetParam really runs here, so asking for a preset's name also switches the filter to
            // that preset.
            SetParam(index);
            return info.TextInt12( language);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int W = srcImg.Width;
            int H = srcImg.Height;
            int N = info.Int1;
            string text = info.String1;

            // The grayscale base is made anew on every call; only the three text layers are
            // cached.
            Bitmap dstImg = new Grayscale(info.Int2).Apply(srcImg);
            new GammaCorrection(140).Apply(ref dstImg);

            if (blurImg == null || textImg == null || outlineImg == null)
            {
                Font f = null;
                try
                {
                    f = Fonts.GetFont(info.FamilyName, 11, FontStyle.Bold,System.Drawing.GraphicsUnit.Point,null);
                }
                catch (System.Exception exc)
                {
                    MyMsgBox.ErrorBoxDev(exc);
                }

                // With no text or no font, the plain grayscale image is returned and nothing is
                // cached, so the next call tries again.
                if (text.Length == 0 || f == null)
                    return dstImg;

                // Frees any partly built cache before three new layers of the source's size are
                // created.
                DeleteCache();
                blurImg = MyImage.NewImage(srcImg);
                Graphics g1 = Graphics.FromImage(blurImg);
                g1.SmoothingMode = SmoothingMode.AntiAlias;
                g1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                
                textImg = MyImage.NewImage(srcImg);
                Graphics g2 = Graphics.FromImage(textImg);
                g2.SmoothingMode = SmoothingMode.AntiAlias;
                g2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                outlineImg = MyImage.NewImage(srcImg);
                Graphics g3 = Graphics.FromImage(outlineImg);
                g3.SmoothingMode = SmoothingMode.AntiAlias;
                g3.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                string upperText = text.ToUpper();
                // T is the text's total width in units, with one extra spacing unit after each
                // non-space letter; for example, "HI A" gives 9 + 3 + 4 + 9 = 25.
                int T = 0;
                for (int i = 0; i < upperText.Length; i++)
                {
                    string s = upperText.Substring(i, 1);
                    T = T + GetUnits(s) + ((s != " ") ? 1 : 0);
                }

                // The text is spread over N rows of width W, so one unit is N*W/T pixels: with N =
                // 2, W = 500 and T = 25, w = 40. Rows are H/N tall but never under 4 pixels.
                w = (float)N * (float)W / T;
                float h = System.Math.Max(4f, (float)H / N);

                float[] ww = new float[N];
                for (int i = 0; i < N; i++)
                    ww[i] = w;

                //adjust row size
                int n = 0;
                // First layout pass: a row wraps when the next letter's half-width would pass the
                // right edge, unless it is the last row. Each finished row's unit width is
                // stretched to W/n so the row fills the width, capped at 1.25 w; if a row wraps
                // with n still 0, W/n is infinite and the cap applies.
                int l = 0;
                for (int i = 0; i < upperText.Length; i++)
                {
                    string s = upperText.Substring(i, 1);
                    int units = GetUnits(s);
                    if (n * w + units * w/2 > W && l < N - 1)
                    {
                        ww[l] = System.Math.Min(w * 5 / 4, (float)W / n);
                        l++;
                        n = 0;
                    }
                    if (i == upperText.Length - 1)
                    {
                        n = n + units;
                        ww[l] = System.Math.Min(w * 5 / 4, (float)W / n);
                    }
                    else
                                n = n + units + ((s != " ") ? 1 : 0);
                }

                //background
                TextureBrush tb = new TextureBrush(srcImg);
                // The outline pen uses Color1 at half alpha, is at least 3 pixels wide, and has
                // round joins.
                Pen p = new Pen(Color.FromArgb(128, Color1), System.Math.Max(3, w/3));
                p.LineJoin = LineJoin.Round;

                // The second pass repeats the same wrap test with the uniform w, so rows break
                // exactly where the first pass sized them. Each row moves down by h - 1, so rows
                // overlap by one pixel.
                n = 0;
                l = 0;
                float X = 0;
                float Y = 0;
                for (int i = 0; i < upperText.Length; i++)
                {
                    string s = upperText.Substring(i, 1);
                    int units = GetUnits(s);
                    if (n * w + units * w/2 > W && l < N - 1)
                    {
                        n = 0;
                        Y += h - 1;
                        l++;
                    }
                    // X uses the row's stretched unit width, so letters in a row with fewer units
                    // spread out further.
                    X = n * ww[l];

                    if (!string.IsNullOrEmpty(s.Trim()))
                    {
                        // Each letter becomes a normalized outline fitted into a box ww[l]*units
                        // wide and h tall. The same path is shadowed, textured from the source,
                        // and outlined in the three layers.
                        using (GraphicsPath gp1 = MyGraphics.GetNormalizedGraphicsPath(s, f, format, 1000))
                        {
                            using (GraphicsPath gp2 = ShapeProvider.GetGraphicsPath(gp1, X, Y, ww[l] * units, h, 0, false, false, true))
                            {
                                if (gp2 != null)
                                {//line around it
                                    g1.FillPath(shadowBrush, gp2);
                                    g2.FillPath(tb, gp2);
                                    g3.DrawPath(p, gp2);
                                }
                            }
                        }
                        // Letters advance by their width plus one spacing unit and spaces by their
                        // width only, matching how T was counted.
                        n = n + units + 1;
                    }
                    else
                        n = n + units;
                }
                // The drawing surfaces are released before the shadow layer is blurred.
                g1.Dispose(); g1 = null;
                g2.Dispose(); g2 = null;
                g3.Dispose(); g3 = null;
                //end of text

                new GaussianBlur(50).Apply(ref blurImg);
                tb.Dispose(); tb = null;
                p.Dispose(); p = null;
                f.Dispose(); f = null;
            }
               
            Graphics g = Graphics.FromImage(dstImg);
            // The shadow is drawn first, offset right and down by w/2 and w/4 (at least 4 and 2
            // pixels; w = 40 gives 20 and 10). The outline goes over it and the textured letters
            // go on top.
            g.DrawImage(blurImg, System.Math.Max(4, (int)w / 2), System.Math.Max(2, (int)w / 4));
            g.DrawImage(outlineImg, 0, 0);
            g.DrawImage(textImg, 0, 0);
            g.Dispose(); g = null;

            return dstImg;
        }
    }
	
}
