/*
 * Fills an image with words in word-cloud style. The '|'-separated text is split into words, and a
 * per-pixel placement mask is built from the source: all pixels, the black pixels of a clip-art
 * mask, or the dark pixels after a threshold. Words are placed from the largest size down to the
 * smallest wherever their box still lies on free mask pixels, and each placement clears its box
 * plus a margin, so smaller words fill the gaps. The type flags that InitParams derives from
 * effectType steer colours, presets and layout, so InitParams must run in Init before anything
 * relies on them.
 */
using System;
using System.Drawing;
using RenleZa;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
    public abstract class WordArtBase : Filter
    {
        /// <summary>
        /// Installed font families, read once by ApplyText and then reused. If reading fails, a
        /// single default family is used instead.
        /// </summary>
        public FontFamily[] fontFamilies = null;

        protected string default_text = "Smile|Don't Worry|Be Happy|Love|Live";

        private FourColorGradient fourColorGradient2 = new FourColorGradient(EffectType.FOURCOLORGRADIENT2);
        
        /// <summary>
        /// Clip-art outlines that can serve as masks; their count sets the WordArt preset range.
        /// </summary>
        public List<GraphicsPath> gp = new List<GraphicsPath>();

        /// <summary>
        /// Type flags, set only by InitParams from effectType.
        /// </summary>
        private bool isGrammyArt = false;
        private bool isTypographicPortrait = false;
        private bool isBusinessWordArt = false;
        private bool isWordArt = false;

        /// <summary>
        /// The flags are derived first because the parameter defaults below depend on them.
        /// </summary>
        protected void InitParams(Color c1, Color c2, Color c3, Color c4, Color c5)
        {
            isGrammyArt = effectType == EffectType.GRAMMY;
            isTypographicPortrait = effectType == EffectType.TYPOGRAPHICPORTRAIT;
            isBusinessWordArt = effectType == EffectType.BUSINESSWORDART;
            isWordArt = effectType == EffectType.WORDART;

            // In use, Int1 is the threshold for the mask, Int2 the free margin around each word,
            // and Int3 a size change. Bool1 upper-cases, Bool2 picks a family per word, Bool3
            // allows rotation, Bool6 uses the clip-art mask, and Bool7 takes word colours from the
            // image.
            info.Initialize(effectType, false, false, true, new IntParameter[] 
			    { 
                    new IntParameter(LanguageItem.NUMBER_OF_WORDS,LanguageItem.MAXIMUM, isBusinessWordArt),
                    new IntParameter(LanguageItem.FONT_SIZE,2,0,100 ,LanguageItem.PERMILLE,"%"),
                    new IntParameter(LanguageItem.WORD_SIZE,0,-100,100 , LanguageItem.THICKNESS,"%"),

                },
                new BoolParameter[] 
                {
                    new BoolParameter(LanguageItem.CHANGE_CASE,isBusinessWordArt,LanguageItem.UPPERCASE),
                    new BoolParameter(LanguageItem.FONT_FAMILY,!(effectType == EffectType.BUSINESSWORDART),LanguageItem.PER_WORD),
                    new BoolParameter(LanguageItem.INVERT_COLOR,effectType == EffectType.WORDART || isBusinessWordArt,LanguageItem.INVERSE),
                    new BoolParameter(LanguageItem.IMAGE, false, LanguageItem.NEGATIVE, isTypographicPortrait || isBusinessWordArt),
                    new BoolParameter(LanguageItem.COLOR, false , LanguageItem.DOMINANT_COLOR, isTypographicPortrait || isGrammyArt),
                    new BoolParameter(LanguageItem.MASK, true, LanguageItem.VALUE, !(effectType ==  EffectType.WORDART)),
                    new BoolParameter(LanguageItem.SHADOW,false,LanguageItem.DROP_SHADOW, isTypographicPortrait||isGrammyArt),
                },
                new ColorParameter[] 
                {   new ColorParameter(LanguageItem.COLOR1,c1,LanguageItem.LIGHT_COLOR1, isTypographicPortrait),
                    new ColorParameter(LanguageItem.COLOR2,c2,LanguageItem.LIGHT_COLOR2, isTypographicPortrait),
                    new ColorParameter(LanguageItem.COLOR3,c3,LanguageItem.LIGHT_COLOR3, isTypographicPortrait),
                    new ColorParameter(LanguageItem.COLOR4,c4,LanguageItem.LIGHT_COLOR4, isTypographicPortrait),
                    new ColorParameter(LanguageItem.BACK_COLOR,c5,LanguageItem.FILL_COLOR),
                    new ColorParameter(LanguageItem.SHADOW_COLOR,Color.White,LanguageItem.FILL_COLOR, !isWordArt),
                },
                null
            );

            info.InitializeString(new StringParameter(LanguageItem.WORDS, default_text, LanguageItem.TEXT), Fonts.ArialFontFamilyName, 10f, FontStyle.Regular);
        }

        /// <summary>
        /// Grammy art gets dark outer and bright middle colours on white, and the portrait only
        /// picks its background, black about two times in three. Other types take colours from the
        /// image about one time in four, with a white background about three times in four.
        /// Otherwise, about one time in four all four word colours become one light or dark colour
        /// with a contrasting Color5; if not, they are random, with Color6 taken from one of them.
        /// </summary>
        public override void RandomColors()
        {
            base.RandomColors();
            if (isGrammyArt)
            {
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color2 = ColorSpace.PMS.RandomColor(rand, true);
                info.Color3 = ColorSpace.PMS.RandomColor(rand, true);
                info.Color4 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color5 = Color.White;
                info.Color6 = Color.White;
            }
            else if (isTypographicPortrait)
            {
                info.Color5 = (rand.Next(100) > 33) ? Color.Black : Color.White;
            }
            else
            {
                info.Bool7 = rand.Next(100) > 75;
                if (info.Bool7)
                {
                    info.Color6 = (rand.Next(100) > 25) ? Color.White : Color.Black;
                    return;
                }

                if (rand.Next(100) > 75)
                {//2 colors linear gradient
                    if (rand.Next(100) > 50)
                    {
                        info.Color3 = info.Color4 = info.Color2 = info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                        info.Color5 = ColorSpace.PMS.GetDarkColor(rand);
                    }
                    else
                    {
                        info.Color3 = info.Color4 = info.Color2 = info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
                        info.Color5 = ColorSpace.PMS.GetLightColor(rand);
                    }
                    info.Color6 = info.Color5;
                }
                else
                {
                    base.RandomColors();
                    info.Color6 = info.colorPar[rand.Next(4)].Value;
                }

                // Color6 becomes white about a third of the time; then, about two thirds of the
                // time, it is replaced by Color5, and this later step wins.
                if (rand.Next(100) > 66)
                    info.Color6 = Color.White;
                if (rand.Next(100) > 33)
                    info.Color6 = info.Color5;

            }
        }

        public override void RandomValues()
        {
            // About 9 calls in 100 restore the defaults instead of randomizing.
            if (rand.Next(100) > 90)
            {
                Init();
            }
            else
            {
                RandomColors();
                // Upper-casing is chosen 74 times in 100 for the portrait and 49 otherwise; a
                // family per word is chosen 24 and 49 times in 100.
                info.Bool1 = rand.Next(100) > ((isTypographicPortrait) ? 25 : 50);
                info.Bool2 = rand.Next(100) > ((isTypographicPortrait) ? 75 : 50);
                info.Bool3 = rand.Next(100) > 33;
                info.Bool5 = false;
                // Bool7 is cleared after RandomColors, so an image-colour choice made there does
                // not last.
                info.Bool7 = false;
            }

        }

        public override int GetParamMainIndex()
        {
            return (isGrammyArt || isTypographicPortrait) ? 2 : 0;
        }

        /// <summary>
        /// Grammy art and portrait have 5 threshold presets and business word art 20 colour
        /// presets. Word art has one preset per clip-art outline plus 5 threshold presets.
        /// </summary>
        public override int GetParamCount()
        {
            if (isGrammyArt || isTypographicPortrait)
                return 5;
            else if (isBusinessWordArt)
                return 20;
            else
                return gp.Count + 5;
        }

        /// <summary>
        /// Grammy art and portrait presets set the threshold Int1 to 80 + 20*index, giving 80 to
        /// 160. For the other types, preset 0 restores the defaults and the rest draw new random
        /// colours.
        /// </summary>
        public override void SetParam(int index)
        {
            if (isGrammyArt || isTypographicPortrait)
            {
                info.Int1 = 80 + 20 * index;
            }
            else if (isBusinessWordArt)
            {
                if (index == 0)
                    Init();
                else
                    RandomColors();
            }
            else
            {
                if (index == 0)
                    Init();
                else
                    RandomColors();

                // In word art, an index below gp.Count picks that outline as the mask. Higher
                // indexes turn the mask off and set the threshold to 80 + 10*(index - gp.Count);
                // with 6 outlines, index 8 gives 100.
                if (index >= gp.Count)
                {
                    info.Bool6 = false;
                    info.Int1 = 80 + 10 * (index - gp.Count);
                }
                else
                {
                    info.Bool6 = true;
                    info.Int4 = index;
                }
            }
       }

        public override string GetParamName(int language, int index)
        {
            // SetParam runs for real, so naming a preset also switches to it.
            SetParam(index);
            if (isGrammyArt || isTypographicPortrait)
                return LP.Text(language, LanguageItem.MAXIMUM) + " = " + info.Int1.ToString();
            else
                return "";
        }

        /// <summary>
        /// Blank or whitespace-only entries are dropped, but the other entries keep their spaces:
        /// "A||  |B" yields A and B.
        /// </summary>
        public static string[] Split(string value)
        {
            string[] strArr = value.Split('|');
            List<string> strArr2 = new List<string>();
            try
            {
                foreach (string entry in strArr)
                    if (!string.IsNullOrEmpty(entry.Trim()))
                        strArr2.Add(entry);
            }
            catch { }

            return strArr2.ToArray();
        }

        public string[] Text
        {
            get
            {
                return Split(info.String1);
            }
            set
            {
                // Rejoins the non-blank entries with '|'. An exception, such as one from a null
                // array or a null entry, is swallowed and leaves String1 unchanged.
                try
                {
                    string strTemp = "";
                    foreach (string entry in value)
                    {
                        if (!string.IsNullOrEmpty(entry.Trim()))
                        {
                            strTemp = strTemp + ((strTemp == "") ? "" : "|") + entry;
                        }
                    }
                    info.String1 = strTemp;
                }
                catch { }
            }
        }

        /// <summary>
        /// orgImg supplies colours when words take them from the image, srcImg is the mask source,
        /// and dstImg receives the words and is returned. Grammy art draws in black; the other
        /// types use a random one of Color1 to Color4 per word.
        /// </summary>
        protected unsafe Bitmap ApplyText(Bitmap orgImg, Bitmap srcImg, Bitmap dstImg)
        {
            int W = srcImg.Width;
            int H = srcImg.Height;
            SolidBrush[] sb = null;
            if (!isGrammyArt)
            {
                sb = new SolidBrush[4];
                sb[0] = new SolidBrush(info.Color1);
                sb[1] = new SolidBrush(info.Color2);
                sb[2] = new SolidBrush(info.Color3);
                sb[3] = new SolidBrush(info.Color4);
            }

            System.Drawing.StringFormat format = new StringFormat();

            if (fontFamilies == null)
            {
                try
                {
                    fontFamilies = FontFamily.Families;
                }
                catch (System.Exception exc)
                {
                    MyMsgBox.ErrorBoxDev(exc);
                }
            }

            if (fontFamilies == null)
            {
                try
                {
                    fontFamilies = new FontFamily[1];
                    fontFamilies[0] = Fonts.ArialFontFamily;
                }
                catch (System.Exception exc)
                {
                    MyMsgBox.ErrorBoxDev(exc);
                }
            }

            string[] text = Text;
            // Without words or fonts, a copy of srcImg is returned in place of dstImg.
            if (text.Length == 0 || fontFamilies == null)
                return (Bitmap)srcImg.Clone();
            // V[x, y] true means a word may still cover that pixel; placement reads it and clears
            // pixels as words land.
            bool[,] V = new bool[W, H];
            if (isBusinessWordArt)
            {
                for (int j = 0; j < H; j++)
                    for (int i = 0; i < W; i++)
                        V[i, j] = true;
            }
            else if (effectType == EffectType.WORDART && info.Bool6)
            {
                // Byte 2 of each 32bpp ARGB pixel in memory is red, so a zero red marks the black
                // clip-art area as free.
                BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int offset = srcData.Stride - W * 4;
                byte* srcPos = (byte*)srcData.Scan0.ToPointer();
                for (int j = 0; j < H; j++)
                {
                    for (int i = 0; i < W; i++)
                    {
                        V[i, j] = (srcPos[2] == 0);
                        srcPos += 4;
                    }
                    srcPos += offset;
                }
                srcImg.UnlockBits(srcData);
            }
            else
            {//threshold image
                // Pixels whose red is zero after thresholding with Int1 become the free area.
                Bitmap srcImg2 = new Threshold(info.Int1).Apply(srcImg);
                BitmapData srcData = srcImg2.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int offset = srcData.Stride - W * 4;
                byte* srcPos = (byte*)srcData.Scan0.ToPointer();
                for (int j = 0; j < H; j++)
                {
                    for (int i = 0; i < W; i++)
                    {
                        V[i, j] = (srcPos[2] == 0);
                        srcPos += 4;
                    }
                    srcPos += offset;
                }
                srcImg2.UnlockBits(srcData);
                Utility.DisposeImage(ref srcImg2);
            }

            bool[,] V2 = null;
            if (isTypographicPortrait)
            {
                // The portrait keeps the negative of the starting mask for its second pass, taken
                // before any word has cleared pixels.
                V2 = new bool[W, H];
                for (int j = 0; j < H; j++)
                    for (int i = 0; i < W; i++)
                        V2[i, j] = !V[i, j];
            }


            using (Graphics g = Graphics.FromImage(dstImg))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                // The base size is a sixth of the height, or a fifth for business word art.
                int d1 = H / 6;
                if (isBusinessWordArt)
                    d1 = H / 5;

                // Sizes run from large to small; with H = 600 they are 100, 66, 50, 33, 25, 16,
                // 11, 10, 10, 8, 6.
                int[] ds = { Math.Max(12, d1), Math.Max(12, d1 * 2 / 3), Math.Max(12, d1 / 2), Math.Max(12, d1 / 3), Math.Max(12, d1 / 4),
                             Math.Max(12, d1 / 6), Math.Max(11, d1 / 9), Math.Max(10, d1 / 12), 10, 8, 6 };
                // ms caps the placements per size: a size stops once T[j] exceeds ms[j], so it
                // places at most ms[j] + 1 words.
                int[] ms = { 4, 8, 64, 128, 256, 512, 1024, 2048, 4096, Int32.MaxValue, Int32.MaxValue };

                // Int3 scales each size by Int3/110 with a floor of 6: at Int3 = 50 a size of 100
                // becomes 145, and at -100 it becomes 10.
                if (info.Int3 != 0)
                {
                    for (int i = 0; i < ds.Length; i++)
                        ds[i] = Math.Max(6, ds[i] + ds[i] * info.Int3 / 110);
                }

                //create only one random array at the beginning
                int[] rs = MyMath.Shuffle(text.Length, rand);

                int n = ds.Length;
                int[] T = new int[n];
                // Paths and bounds are built once per size and word. Each word gets a trailing
                // space, is upper-cased when Bool1 is set, and is normalized to a width of min(1.5
                // W, 10 d). rs gives one shuffled order shared by all sizes.
                GraphicsPath[,] paths = new GraphicsPath[n, text.Length];
                RectangleF[,] b = new RectangleF[n, text.Length];
                for (int j = 0; j < n; j++)
                {
                    T[j] = 0;
                    for (int i = 0; i < text.Length; i++)
                    {
                        string t = text[rs[i]]; //random index
                        Font f = Fonts.GetFont((info.Bool2) ? Fonts.RandomFontFamily(this.fontFamilies, rand, false).Name : info.FamilyName,
                                                ds[j], FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, null);
                        paths[j, i] = MyGraphics.GetNormalizedGraphicsPath(((info.Bool1) ? t.ToUpper() : t) + " ", f, format, Math.Min(W * 3 / 2, ds[j] * 10));
                        b[j, i] = paths[j, i].GetBounds(null);
                        f.Dispose(); f = null;
                    }
                }

                // Pass 0 fills the mask; pass 1 runs only for the typographic portrait and refills
                // using the saved negative mask.
                for (int c1 = 0; c1 < 2; c1++)
                {
                    if (c1 == 1)
                    {//for typo portrait --- negative
                        if (!isTypographicPortrait)
                            break;
                        for (int j = 0; j < H; j++)
                            for (int i = 0; i < W; i++)
                                V[i, j] = V2[i, j];
                    }

                    for (int j = 0; j < ds.Length; j++)
                    {
                        int d = ds[j];
                        // The image is cut into M = H/d + 1 rows of height d, visited in random
                        // order. A taken row is skipped by probing forward, and when all rows are
                        // taken the last probed row is used again.
                        int M = H / d + 1;

                        int startRow = 0;
                        bool[] used = new bool[M];
                        for (int k = 0; k < M; k++)
                            used[k] = false;

                        int cx = 0;

                        for (int k = 0; k < M; k++)
                        {
                            // These draws discard their value and only advance the random
                            // sequence.
                            if (j < 1 || ((j < 4) && isBusinessWordArt))
                                if (j == 0)//when j==0 used more of the top row
                                    rand.Next(1 + M / 2);//change seed
                                else
                                    rand.Next(M);//change seed


                            // Once this size has placed more than ms[j] words, its remaining rows
                            // are skipped.
                            if (T[j] > ms[j])
                                break;

                            int row = (startRow + Utility.Rand(rand, M)) % M;
                            int steps = 0;
                            while (used[row])
                            {
                                row = (row + 1) % M;
                                steps++;
                                if (steps == M)
                                    break;
                            }
                            startRow = row;
                            used[row] = true;
                            int i1 = row * d;

                            if (i1 >= 0 && i1 < H)
                            {
                                bool done = false;

                                int cy = 0;
                                // Most sizes scan x from left to right. The largest size tries
                                // random x in the left half, and business word art's first four
                                // sizes try random x anywhere.
                                for (int x = 0; x < W; x++)
                                {
                                    int k1 = x;
                                    if (j < 1 || ((j < 4) && isBusinessWordArt))
                                        if (j == 0)//when j==0 used more of the top row
                                            k1 = rand.Next(W / 2);
                                        else
                                            k1 = rand.Next(W);//change seed
                                    // For the four largest sizes, done ends the row after one
                                    // word, and any row ends after four rotated words.
                                    if (done || cy >= 4 || T[j] > ms[j])
                                        break;

                                    if (V[k1, i1])
                                    {
                                        for (int c = 0; c < text.Length; c++)
                                        {
                                            try
                                            {
                                                int ci = (cx + c) % text.Length;

                                                // Rotation applies only to sizes after the first,
                                                // and only when Bool3 is set.
                                                bool rotated = info.Bool3 && j > 0 && (rand.Next(100) < 50); //50% chance for rotate


                                                PointF p = new PointF(k1, i1);

                                                // A rotated word occupies a box with its width and
                                                // height swapped.
                                                RectangleF r = (rotated) ?
                                                                    new RectangleF(0, 0, b[j, ci].Height, b[j, ci].Width) :
                                                                    b[j, ci];


                                                int i2 = i1 + (int)r.Height;

                                                // Quick reject: besides the start pixel, the pixel
                                                // at the box's bottom must be free unless it lies
                                                // past the image.
                                                if ((i2 >= H) || V[k1, i2])
                                                {
                                                    // The box is then sampled on an nsig x nsig grid
                                                    // clamped to the image; 9 points across a 90-pixel
                                                    // width sit about 11 pixels apart. allOK turns true
                                                    // as soon as any sample is not free, and that
                                                    // rejects the word.
                                                    int nsig = (info.Bool3 && !rotated) ? 15 : 9;//number of significant points
                                                    int[] xs = new int[nsig];
                                                    int[] ys = new int[nsig];
                                                    for (int k2 = 0; k2 < nsig; k2++)
                                                    {
                                                        xs[k2] = Math.Min(W - 1, k1 + (int)(k2 * r.Width / (nsig - 1)));
                                                        ys[k2] = Math.Min(H - 1, i1 + (int)(k2 * r.Height / (nsig - 1)));
                                                    }
                                                    bool allOK = false;
                                                    for (int k2 = 0; k2 < nsig; k2++)
                                                    {
                                                        if (allOK)
                                                            break;

                                                        for (int i = 0; i < nsig; i++)
                                                        {
                                                            if (!V[xs[k2], ys[i]])
                                                            {
                                                                allOK = true;
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    if (!allOK)
                                                    {

                                                        // After the shift right by the rotated box width,
                                                        // the 90-degree turn makes the text run downward
                                                        // inside that box.
                                                        g.TranslateTransform(p.X, p.Y);
                                                        if (rotated)
                                                        {
                                                            g.TranslateTransform(r.Width, 0);
                                                            g.RotateTransform(90);
                                                        }
                                                        try
                                                        {
                                                            // For the portrait, or with Bool7 outside grammy
                                                            // art, the colour is the original image's pixel at
                                                            // the word's top-left corner.
                                                            if (isTypographicPortrait || (!isGrammyArt && info.Bool7))
                                                            {
                                                                using (SolidBrush cb = new SolidBrush(orgImg.GetPixel(k1, i1)))
                                                                {
                                                                    g.FillPath(cb, paths[j, ci]);
                                                                }
                                                            }
                                                            else
                                                                g.FillPath((sb == null) ? Brushes.Black : sb[rand.Next(sb.Length)], paths[j, ci]);
                                                        }
                                                        catch
                                                        { }
                                                        g.ResetTransform();
                                                        done = (j < 4);
                                                        if (rotated)
                                                            cy++;

                                                        // The margin is Int2 percent of half the box's width
                                                        // plus height; Int2 = 2 on a 90 x 30 box gives 1
                                                        // pixel. The whole enlarged box is then cleared from
                                                        // V.
                                                        int distance = (int)(info.Int2 * (r.Width + r.Height) / 200);
                                                        for (int i1_2 = -distance; i1_2 < r.Width + distance; i1_2++)
                                                        {
                                                            for (int j1 = -distance; j1 < r.Height + distance; j1++)
                                                            {
                                                                int k3 = (int)(p.X + i1_2);
                                                                int i = (int)(p.Y + j1);
                                                                if (k3 >= 0 && i >= 0 && k3 < W && i < H)
                                                                    V[k3, i] = false;
                                                            }
                                                        }
                                                        T[j]++;

                                                        // cx moves past the word just used, so the next
                                                        // placement starts with the following word in the
                                                        // shuffled order.
                                                        cx = (cx + c + 1) % text.Length;
                                                        k1 = k1 + (int)r.Width;
                                                        break;
                                                    }
                                                }

                                            }
                                            catch
                                            { }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The paths are disposed only after both passes have finished.
                for (int j = 0; j < ds.Length; j++)
                {
                    T[j] = 0;
                    for (int i = 0; i < text.Length; i++)
                    {
                        paths[j, i].Dispose();
                        paths[j, i] = null;
                    }
                }
            }


            return dstImg;
        }
       
    }
	
}
