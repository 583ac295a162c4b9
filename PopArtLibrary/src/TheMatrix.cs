/*
 * Covers the image with grids of characters. Unless the image-colour option is set, a tinted
 * brightness map is built first, with each column randomly given a full or softened tint. Every
 * character cell takes its brush colour from that map or from the source at its corner. One layer
 * of characters is drawn on a copy filled almost opaquely with the background colour, and that
 * layer is blurred. A second, jittered layer, optionally spelling out phrases, is drawn on top. A
 * final Gaussian blur precedes ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
    public class TheMatrix : Filter
    {
        #region Class

        public TheMatrix()
        {
            Init();
        }

        #endregion

        #region Filter

        public override void Init()
        {
            effectType = EffectType.PopEffectTheMatrix;
            info.Initialize(effectType, false, false, true,
                new RenleZa.IntParameter(LanguageItem.ColumnWidth, 10, 1, 100, LanguageItem.Value, ""),
                null, null, null,
                new RenleZa.BoolParameter(LanguageItem.Digits, true, LanguageItem.Texts),
                new RenleZa.BoolParameter(LanguageItem.ColorText, true, LanguageItem.Image),
                null, null,
                new RenleZa.ColorParameter(LanguageItem.TextColor, Color.FromArgb(64, 255, 64), LanguageItem.Colors),
                new RenleZa.ColorParameter(LanguageItem.BackgroundColor, Color.FromArgb(0, 0, 0), LanguageItem.Color), null, null, null
            );
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);
            // After the general randomisation, a coin flip picks between Utility.Rand(rand, 50)
            // and Utility.Rand(rand, 20) for the column width, with 1 added.
            info.Int1 = 1 + ((Utility.Rand(rand, 2) == 0) ? Utility.Rand(rand, 50) : Utility.Rand(rand, 20));
        }

        public override IFilter Clone()
        {
            return base.Clone(new TheMatrix());
        }

        public override int GetParamCount()
        {
            return 24;
        }

        public override void SetParam(int index)
        {
            // Presets 0 to 11 use the tinted map and 12 to 23 the source colours, both with column
            // width 1 to 12; index 14 gives width 3 with source colours.
            if (index < 12)
            {
                info.Int1 = index + 1;
                info.Bool2 = false;
            }
            else
            {
                info.Int1 = index - 12 + 1;
                info.Bool2 = true;
            }
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1) + (info.Bool2 ? ", " + LP.Text(language, LanguageItem.Image) : "");
        }

        #endregion

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int filterId = info.Int1;
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap hole = null;

            // Cell size grows with column width and is never under 3. The default 10 gives wletter
            // 16, hletter 22 and wletter2 5, while width 1 gives 16 / 10 = 1, raised to 3.
            int wletter = Math.Max(3, 16 * filterId / 10);
            int hletter = 11 * wletter / 8;
            int wletter2 = wletter / 3;
            int h = width / wletter;
            int v = height / hletter;
            // Three font sizes relative to the cell; for wletter 16 they are 12, 16 and about
            // 21.3.
            Font arialNormal = Fonts.GetArialFont(3f * wletter / 4f);
            Font arialBig = Fonts.GetArialFont(wletter);
            Font arialHuge = Fonts.GetArialFont(4f * wletter / 3f);

            if (!info.Bool2)
            {
                // One random flag per column picks the tint style. The extra slot is needed when a
                // partial last column exists, e.g. width 20 with wletter 16 uses index 1.
                bool[] pair = new bool[width / wletter + 1];
                for (int loop = 0; loop < pair.Length; loop++)
                {
                    pair[loop] = Utility.Rand(rand, 2) == 0 ? true : false;
                }

                hole = MyImage.NewImage(srcImg, Color.Black);

                BitmapData bit = Utility.LockBits(hole, width, height);
                BitmapData bit2 = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
                // The same padding is added to both pointers, so the two locked buffers must share
                // a stride.
                int scanlineOffset = bit2.Stride - width * 4;
                byte* pColr2 = (byte*)bit2.Scan0.ToPointer();
                byte* pColr = (byte*)bit.Scan0.ToPointer();

                int bright = 0;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Rec. 709 luma weights followed by a 1.5 boost capped at 255, so a grey
                        // of 100 becomes 150.
                        bright = (int)(0.2125F * (float)pColr2[2] + 0.7154F * (float)pColr2[1] + 0.0721F * (float)pColr2[0]);
                        bright = Math.Min(255, 3 * bright / 2);

                        if (pair[x / wletter])
                        {
                            // Full tint scales brightness by each channel of the text colour, so
                            // bright 150 with the default green gives 37, 150, 37.
                            pColr[2] = (byte)(bright * info.Color1.R / 255);
                            pColr[1] = (byte)(bright * info.Color1.G / 255);
                            pColr[0] = (byte)(bright * info.Color1.B / 255);
                        }
                        else
                        {
                            // Softened tint averages each channel with the strongest one, so the
                            // default green at bright 150 gives 93, 150, 93.
                            int c = Math.Max(Math.Max(info.Color1.R, info.Color1.G), info.Color1.B);
                            pColr[2] = (byte)(bright * (c + info.Color1.R) / 2 / 255);
                            pColr[1] = (byte)(bright * (c + info.Color1.G) / 2 / 255);
                            pColr[0] = (byte)(bright * (c + info.Color1.B) / 2 / 255);
                        }
                        pColr += 4;
                        pColr2 += 4;
                    }
                    pColr += scanlineOffset;
                    pColr2 += scanlineOffset;
                }

                Utility.UnlockBits(hole, bit);
                Utility.UnlockBits(srcImg, bit2);
            }

            Bitmap background = (Bitmap)srcImg.Clone();
            Graphics Draw = Graphics.FromImage(background);
            // Alpha 240 lets a trace of the source show under the background colour; the same
            // brush is later recoloured for each character.
            SolidBrush brushBackground = new SolidBrush(Color.FromArgb(240, (int)info.Color2.R, (int)info.Color2.G, (int)info.Color2.B));
            Draw.FillRectangle(brushBackground, 0, 0, srcImg.Width, srcImg.Height);

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            // Digits mode draws only 0 and 1; otherwise the alphabet from GetABC is used.
            string s = "01";
            if (!info.Bool1)
            {
                s = Utility.GetABC(true, true, true, false);
            }

            //Coded Digits
            Font fontTemp;
            // Loops run to h and v inclusive to reach a partial last column or row, breaking once
            // the cell origin leaves the image.
            for (int w = 0; w <= h; w++)
            {
                int x1 = w * wletter; if (x1 >= width) break;
                // One font per column: big when Utility.Rand(rand, 4) is 0, otherwise huge.
                fontTemp = Utility.Rand(rand, 4) == 0 ? arialBig : arialHuge;
                for (int vv = 0; vv <= v; vv++)
                {
                    int y1 = vv * hletter; if (y1 >= height) break;

                    // Colour comes from the cell's top-left pixel of the source or of the tinted
                    // map.
                    if (info.Bool2)
                    {
                        brushBackground.Color = Utility.GetPixel(srcImg, x1, y1);
                    }
                    else
                    {
                        brushBackground.Color = Utility.GetPixel(hole, x1, y1);
                    }
                    // Centred alignment puts each character's horizontal centre on x1.
                    Draw.DrawString(s.Substring(Utility.Rand(rand, s.Length), 1), fontTemp, brushBackground, new PointF(x1, y1), format);
                }
            }
            Draw.Dispose();
            Draw = null;

            //MakeBlurry Effect
            Bitmap background2;
            // Source-colour mode gets a Gaussian blur and tinted mode a MotionBlur, both scaled by
            // wletter2.
            if (info.Bool2)
            {
                background2 = new GaussianBlur(10 + wletter2).Apply(background);
            }
            else
            {
                background2 = new MotionBlur(5 + wletter2 / 4, 90).Apply(background);
            }
            Draw = Graphics.FromImage(background2);

            string[] friends = new string[] { "Neo AnAgent", "Trinity", "HeIs The One", "ItIsThere When You Watch Television", "The Matrix Is AllAround Us" };
            string friends2 = "";
            bool inPhrase = false;
            int index = 0;

            for (int w = 0; w <= h; w++)
            {
                int x1 = w * wletter; if (x1 >= width) break;
                // Per-column jitter built from wletter2 and shared by every cell of the column.
                int wletter4 = -wletter2 + Utility.Rand(rand, 2 * wletter2 + 1);
                int hletter4 = -wletter2 + Utility.Rand(rand, 2 * wletter2 + 1);
                // The font is big or normal, chosen by a second draw, when Utility.Rand(rand, 3)
                // is 0, and huge otherwise.
                fontTemp = Utility.Rand(rand, 3) == 0 ? Utility.Rand(rand, 2) == 0 ? arialBig : arialNormal : arialHuge;

                for (int vv = 0; vv <= v; vv++)
                {
                    int y1 = vv * hletter; if (y1 >= height) break;

                    if (info.Bool2)
                    {
                        brushBackground.Color = Utility.GetPixel(srcImg, x1, y1);
                    }
                    else
                    {
                        brushBackground.Color = Utility.GetPixel(hole, x1, y1);
                    }

                    // While a phrase is active, each cell in the column takes the phrase's next
                    // character, spaces included, instead of a random one.
                    if (inPhrase)
                    {
                        Draw.DrawString(friends2.Substring(index, 1), fontTemp, brushBackground, new PointF(x1 + wletter4, y1 + hletter4), format);
                        index++;
                        if (index >= friends2.Length) inPhrase = false;
                    }
                    else
                    {
                        Draw.DrawString(s.Substring(Utility.Rand(rand, s.Length), 1), fontTemp, brushBackground, new PointF(x1 + wletter4, y1 + hletter4), format);
                        // Phrases start only in letter mode, by a coin flip after a random
                        // character.
                        if (!info.Bool1 && Utility.Rand(rand, 2) == 0)
                        {
                            inPhrase = true;
                            friends2 = friends[Utility.Rand(rand, friends.Length)];
                            index = 0;
                        }
                    }
                }
                // Reset for each column, so a phrase that reaches the bottom is cut off rather
                // than continuing in the next column.
                inPhrase = false;
            }

            Draw.Dispose();
            Draw = null;

            arialNormal.Dispose();
            arialBig.Dispose();
            arialHuge.Dispose();

            // A final soft blur over the second layer gives the bitmap that goes with the source
            // to ApplyBrush.
            Bitmap result = new GaussianBlur(5 + wletter2 / 4).Apply(background2);

            Utility.DisposeImage(ref hole);
            Utility.DisposeImage(ref background2);
            Utility.DisposeImage(ref background);

            return ApplyBrush(srcImg, result);
        }

    }

}
