/*
 * Renders an image as a halftone. Pixels are averaged over square cells Int1 pixels wide, and each
 * cell becomes a filled ellipse whose diameter grows with the cell's darkness. Apply runs the work
 * through RotateEffect with Int2 as the angle. The four-argument Apply fills the shared fields
 * mean, len0 and len1 before calling ApplyMonochrome or ApplyColor, and both of those read them,
 * so they depend on that order. List1 picks the mode: colour, monochrome, overlay or pixelate.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace RenleZa
{
    public class Halftone : Filter
    {

        /// <summary>
        /// mean[cell x, cell y, channel] holds each cell's average colour, with channel 0 red, 1
        /// green and 2 blue.
        /// </summary>
        float[,,] mean;
        /// <summary>
        /// Scales the dot diameter: a black cell gets a dot 1.8 times the cell size, so dots in
        /// dark areas overlap their neighbours.
        /// </summary>
        const float f = 1.8f;
        /// <summary>
        /// len0 and len1 count the cells across and down, including a partial cell at the right or
        /// bottom edge.
        /// </summary>
        int len0;
        int len1;
        public override void Init()
        {
            effectType = EffectType.Halftone;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_DotSize, 10, 2, 1000, LanguageItem.DotSize, "px"),
                new IntParameter(LanguageItem.DESC_Angle, 50, 0, 360, LanguageItem.RotationAngle),
                null,
                null,
                null,
                null,

                new BoolParameter(LanguageItem.DESC_BackgroundTransparent, false, LanguageItem.Transparent),
                new BoolParameter(LanguageItem.DESC_Alternating, true, LanguageItem.Alternating, false),
                null,
                null,
                null,
                null,

                new ColorParameter(LanguageItem.DESC_ForegroundColor, Color.Black, LanguageItem.ForegroundColor),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
                null,
                null,
                null,
                null,

                new ListParameter(LanguageItem.DESC_HalftoneMode, 0, LanguageItem.Type, "", false,
                    LanguageItem.Color, LanguageItem.Monochrome, LanguageItem.Overlay, LanguageItem.Pixelate),
                null,
                null);
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);

            // After the generic randomisation, the dot size is narrowed to a small random value,
            // alternating is switched off and both colours come from ColorSpace.PMS.
            info.Int1 = Utility.Rand(rand, 2, 19);
            info.Bool2 = false;
            info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
            info.Color2 = ColorSpace.PMS.RandomColor(rand, true);
        }

        public override IFilter Clone()
        {
            return Clone(new Halftone());
        }

        public override int GetParamCount()
        {
            // Sixty presets: 15 dot sizes (2..16) for each of the 4 modes.
            return 60;
        }

        public override void SetParam(int index)
        {
            // Settings are randomised first, so the same preset index can give different colours
            // on each call.
            RandomValues();
            // Example: index 37 gives size 2 + 37 % 15 = 9 and mode list entry 37 / 15 = 2
            // (Overlay).
            info.Int1 = 2 + index % 15;
            info.List1 = index / 15;
        }

        public override string GetParamName(int language, int index)
        {
            // The label is computed from the index alone, so unlike SetParam it leaves the
            // filter's settings untouched.
            return info.intPar[0].GetName(language) + " = " + (2 + index % 15).ToString() + " " + info.intPar[0].Unit + ", " +
                info.listPar[0].Text(language, index / 15);
        }


        public Halftone()
        {
            Init();
        }

        public Halftone(HalftoneType type, int size, Color foreColor, Color backColor)
        {
            Init();
            info.Int1 = size;
            info.Color1 = foreColor;
            info.Color2 = backColor;
            info.List1 = (int)type;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            return RotateEffect(ApplyHalftone, srcImg, info.Int2);
        }

        public Bitmap ApplyHalftone(Bitmap srcImg)
        {
            // No second image is passed, so the monochrome transparent-background path falls back
            // to the source.
            return Apply(srcImg, null, 0, 0);
        }

        public unsafe override Bitmap Apply(Bitmap srcImg1, Bitmap srcImg2, int par1, int par2)
        {
            int width = srcImg1.Width;
            int height = srcImg1.Height;

            HalftoneType type = (HalftoneType)info.List1;

            int size = info.Int1;

            Bitmap dstImg = null;
            try
            {
                BitmapData srcData = Utility.LockBits(srcImg1, width, height,
                    ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                int srcOffset = srcData.Stride - width * 4;

                // Ceiling division: width 105 with size 10 gives 10 + 1 = 11 cells.
                len0 = width / size + (width % size != 0 ? 1 : 0);
                len1 = height / size + (height % size != 0 ? 1 : 0);

                // The arrays are recreated on every call, so sums from an earlier image cannot
                // carry over.
                mean = new float[len0, len1, 3];
                int[,] pixelCount = new int[len0, len1];

                int f = 0;
                int v = 0;

                byte* src = (byte*)srcData.Scan0.ToPointer();

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Integer division maps a pixel to its cell, e.g. pixel 104 with size 10
                        // falls in cell 10.
                        f = x / size;
                        v = y / size;

                        mean[f, v, 0] += src[2];
                        mean[f, v, 1] += src[1];
                        mean[f, v, 2] += src[0];

                        pixelCount[f, v]++;

                        src += 4;
                    }
                    src += srcOffset;
                }

                Utility.UnlockBits(srcImg1, srcData);

                for (f = 0; f < len0; f++)
                {
                    for (v = 0; v < len1; v++)
                    {
                        if (pixelCount[f, v] > 0)
                        {
                            // Averages are truncated to whole numbers but kept as float, e.g. a
                            // sum of 1005 over 10 pixels gives 100.
                            mean[f, v, 0] = (int)(mean[f, v, 0] / pixelCount[f, v]);
                            mean[f, v, 1] = (int)(mean[f, v, 1] / pixelCount[f, v]);
                            mean[f, v, 2] = (int)(mean[f, v, 2] / pixelCount[f, v]);
                        }
                    }
                }

                // Overlay and pixelate share the monochrome drawer, which only varies the base
                // image and the brush for them.
                if (type == HalftoneType.Monochrome ||
                    type == HalftoneType.Overlay ||
                    type == HalftoneType.Pixelate)
                {
                    dstImg = ApplyMonochrome(srcImg1, srcImg2);
                }
                else if (type == HalftoneType.Color)
                {
                    dstImg = ApplyColor(srcImg1);
                }
            }
            catch (Exception ex)
            {
                // After an error dstImg stays null, so a copy of the source is returned below.
                MyMsgBox.ErrorBoxDev(ex);
            }

            Bitmap srcImg = srcImg1;
            // With Bool1 set in monochrome mode, the second image replaces the first as both the
            // fallback copy and the base passed to ApplyBrush.
            if (srcImg2 != null && info.Bool1 && type == HalftoneType.Monochrome)
            {
                srcImg = srcImg2;
            }

            if (dstImg == null)
            {
                return (Bitmap)srcImg.Clone();
            }
            
            // MyImage.CopyAlpha is called with the source and the result unless Bool1 is set.
            if (!info.Bool1)
            {
                MyImage.CopyAlpha(srcImg, dstImg);
            }

            return ApplyBrush(srcImg, dstImg);
        }

        public Bitmap ApplyMonochrome(Bitmap srcImg1, Bitmap srcImg2)
        {
            HalftoneType type = (HalftoneType)info.List1;

            int size = info.Int1;

            Bitmap dstImg = null;
            if (type == HalftoneType.Monochrome || type == HalftoneType.Pixelate)
            {
                // Monochrome without Bool1, and pixelate in every case, start from a plain Color2
                // background. Monochrome with Bool1 draws on a copy of the second image, or of the
                // source when there is none. Overlay always draws on a copy of the source.
                if (!info.Bool1 || type == HalftoneType.Pixelate)
                {
                    dstImg = MyImage.NewImage(srcImg1, info.Color2);
                } 
                else
                {
                    dstImg = srcImg2 == null ? (Bitmap)srcImg1.Clone() : (Bitmap)srcImg2.Clone();
                }
            }
            else
            {
                dstImg = (Bitmap)srcImg1.Clone();
            }

            Graphics gp = Graphics.FromImage(dstImg);
            gp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            SolidBrush brush = null;
            TextureBrush texture = null;
            if (type == HalftoneType.Monochrome || type == HalftoneType.Overlay)
            {
                brush = new SolidBrush(info.Color1);
            }
            else
            {
                // Pixelate fills each dot with the source image as a texture, so dots show the
                // underlying pixels instead of a flat colour.
                texture = new TextureBrush(srcImg1);
            }

            float x = 0;
            float y = 0;
            float ws = 0, hs = 0;
            float p = 0;
            for (int i = 0; i < len0; i++)
            {
                for (int j = 0; j < len1; j++)
                {
                    try
                    {
                        x = i * size;
                        y = j * size;

                        // The diameter comes from the BT.709 luma of the cell mean. For a cell of
                        // (128, 128, 128) with size 10: (255 - 128) * 10 * 1.8 / 255 is about 9
                        // px. White gives 0 and black gives 18.
                        float v = (255f - GrayscaleBT709.GetGrayscaleBT709(
                            mean[i, j, 0],
                            mean[i, j, 1],
                            mean[i, j, 2])) * size * f / 255f;

                        hs = ws = v;

                        if (info.Bool2) // Alternating
                        {
                            // In alternating mode the diameter is averaged with the cell below it,
                            // except in the last row, which keeps its own size.
                            if (j < len1 - 1) // not last row
                            {
                                float w = (255f - GrayscaleBT709.GetGrayscaleBT709(
                                    mean[i, j + 1, 0],
                                    mean[i, j + 1, 1],
                                    mean[i, j + 1, 2])) * size * f / 255f;
                                hs = ws = (v + w) / 2;
                            }
                        }

                        // p centres the dot in its cell. It turns negative when the dot is larger
                        // than the cell, e.g. an 18 px dot in a 10 px cell gives p = -4.
                        p = (size - hs) / 2;

                        Brush b = brush;
                        if (type == HalftoneType.Pixelate)
                        {
                            b = texture;
                        }

                        if (info.Bool2)
                        {
                            // Odd columns shift down by half a cell. size / 2 is integer division,
                            // so size 9 shifts them by 4 px.
                            gp.FillEllipse(
                                b,
                                x + p,
                                (y + p + (i % 2 == 0 ? 0 : size / 2)),
                                ws, hs);

                            // The downward shift leaves a gap at the top of odd columns, so they
                            // get an extra dot half a cell above the first row.
                            if (j == 0 && i % 2 != 0) // first row
                            {
                                gp.FillEllipse(
                                    b,
                                    x + p,
                                    (y + p - size / 2),
                                    ws, hs);
                            }
                        }
                        else
                        {
                            gp.FillEllipse(b, x + p, y + p, ws, hs);
                        }
                    }
                    catch (Exception ex)
                    {
                        MyMsgBox.ErrorBoxDev(ex);
                    }
                }
            }

            // Only one of the two brushes was created for the current mode; the other stays null.
            if (brush != null)
            {
                brush.Dispose();
                brush = null;
            }

            if (texture != null)
            {
                texture.Dispose();
                texture = null;
            }

            gp.Dispose();
            gp = null;

            return dstImg;
        }

        /// <summary>
        /// Draws three dot layers on white: magenta sized by the lack of green, yellow by the lack
        /// of blue and cyan by the lack of red. It then merges them per channel into a new
        /// white-based image.
        /// </summary>
        unsafe Bitmap ApplyColor(Bitmap srcImg)
        {
            int srcWidth = srcImg.Width;
            int srcHeight = srcImg.Height;

            float size = info.Int1;

            Bitmap bm1 = MyImage.NewImage(srcImg, srcWidth, srcHeight);
            Graphics gp1 = Graphics.FromImage(bm1);
            gp1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            gp1.Clear(Color.White);

            Bitmap bm2 = MyImage.NewImage(srcImg, srcWidth, srcHeight);
            Graphics gp2 = Graphics.FromImage(bm2);
            gp2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            gp2.Clear(Color.White);

            Bitmap bm3 = MyImage.NewImage(srcImg, srcWidth, srcHeight);
            Graphics gp3 = Graphics.FromImage(bm3);
            gp3.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            gp3.Clear(Color.White);

            float w2 = size / 2;
            float w4 = size / 4;

            float r = 0;
            float g = 0;
            float b = 0;

            int m0 = 0;
            int m1 = 0;
            int n0 = 0;
            int n1 = 0;
            float x, y;
            float x0, y0;
            float ws, hs;
            float p;
            // The loops start at -1, adding a row and a column of dots along the top and left
            // edges. m0 and n0 clamp those to cell 0, while m1 and n1 keep the neighbour inside
            // the last cell.
            for (int j = -1; j < len0; j++)
            {
                for (int l = -1; l < len1; l++)
                {
                    try
                    {
                        x0 = j * size;
                        y0 = l * size;

                        m0 = Math.Max(0, j);
                        m1 = Math.Min(len0 - 1, j + 1);
                        n0 = Math.Max(0, l);
                        n1 = Math.Min(len1 - 1, l + 1);

                        r = mean[m0, n0, 0];
                        g = mean[m0, n0, 1];
                        b = mean[m0, n0, 2];

                        // Magenta diameter: green 255 gives no dot and green 0 gives 1.8 times the
                        // cell size.
                        hs = ws = (255f - g) * size * f / 255f;
                        p = (size - hs) / 2;

                        gp1.FillEllipse(Brushes.Magenta, x0 + p, y0 + p, ws, hs);

                        // Yellow dots sit half a cell to the right and use the mean of this cell
                        // and the one to its right. Cyan dots below sit a quarter right and half
                        // down, using this cell and the one below.
                        r = (mean[m0, n0, 0] + mean[m1, n0, 0]) / 2;
                        g = (mean[m0, n0, 1] + mean[m1, n0, 1]) / 2;
                        b = (mean[m0, n0, 2] + mean[m1, n0, 2]) / 2;

                        hs = ws = (255f - b) * size * f / 255f;
                        p = (size - hs) / 2;

                        gp2.FillEllipse(Brushes.Yellow, x0 + w2 + p, y0 + p, ws, hs);

                        r = (mean[m0, n0, 0] + mean[m0, n1, 0]) / 2;
                        g = (mean[m0, n0, 1] + mean[m0, n1, 1]) / 2;
                        b = (mean[m0, n0, 2] + mean[m0, n1, 2]) / 2;

                        hs = ws = (255f - r) * size * f / 255f;
                        p = (size - hs) / 2;

                        gp3.FillEllipse(Brushes.Cyan, x0 + w4 + p, y0 + w2 + p, ws, hs);
                    }
                    catch (Exception ex)
                    {
                        MyMsgBox.ErrorBoxDev(ex);
                    }
                }
            }

            gp1.Dispose();
            gp1 = null;

            gp2.Dispose();
            gp2 = null;

            gp3.Dispose();
            gp3 = null;

            Bitmap bm0 = MyImage.NewImage(srcImg, srcWidth, srcHeight, Color.White);

            BitmapData bmData1 = Utility.LockBits(bm1, srcWidth, srcHeight, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData bmData2 = Utility.LockBits(bm2, srcWidth, srcHeight, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData bmData3 = Utility.LockBits(bm3, srcWidth, srcHeight, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData bmData0 = Utility.LockBits(bm0, srcWidth, srcHeight);

            // One offset serves all four bitmaps, relying on them sharing the same width and
            // 32-bit lock.
            int offset = bmData0.Stride - srcWidth * 4;

            byte* p0 = (byte*)bmData1.Scan0.ToPointer();
            byte* p1 = (byte*)bmData2.Scan0.ToPointer();
            byte* p2 = (byte*)bmData3.Scan0.ToPointer();
            byte* p3 = (byte*)bmData0.Scan0.ToPointer();

            for (y = 0; y < srcHeight; y++)
            {
                for (x = 0; x < srcWidth; x++)
                {
                    (p3)[2] = (byte)Math.Max(0, p0[2] + p1[2] + p2[2] - 510);
                    (p3)[1] = (byte)Math.Max(0, p0[1] + p1[1] + p2[1] - 510);
                    (p3)[0] = (byte)Math.Max(0, p0[0] + p1[0] + p2[0] - 510);

                    p0 += 4;
                    p1 += 4;
                    p2 += 4;
                    p3 += 4;
                }

                p0 += offset;
                p1 += offset;
                p2 += offset;
                p3 += offset;
            }

            Utility.UnlockBits(bm1, bmData1);
            Utility.UnlockBits(bm2, bmData2);
            Utility.UnlockBits(bm3, bmData3);
            Utility.UnlockBits(bm0, bmData0);

            // The three layers are released once merged; only bm0 leaves the method.
            Utility.DisposeImage(ref bm1);
            Utility.DisposeImage(ref bm2);
            Utility.DisposeImage(ref bm3);

            return bm0;
        }
    }
}
