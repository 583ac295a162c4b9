/*
 * Tiles the input into a grid of cols by rows copies, posterizes each copy through one shared
 * lookup table, and recolors it by giving every pixel the hue of that tile's grid color while
 * keeping its posterized saturation and lightness. If the grid would be very large, the source is
 * first shrunk so the output stays under a fixed pixel budget. When layers are exported outside
 * preview, each tile becomes its own layer and the flattened image is cleared to transparent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
    public class BasicEffect : Filter
    {
        private const int MAX_SIZE = 20;

        public override void Init()
        {
            effectType = EffectType.BasicEffect;
            info.Initialize(effectType, false, false, true, 
                new IntParameter(LanguageItem.HORIZONTAL_COUNT, 2, 1, isOnline ? 5 : MAX_SIZE, LanguageItem.HORIZONTAL_COUNT_211, ""),
                new IntParameter(LanguageItem.VERTICAL_COUNT, 2, 1, isOnline ? 5 : MAX_SIZE, LanguageItem.VERTICAL_COUNT_211, ""),
                new IntParameter(LanguageItem.BRIGHTNESS, 180, 1, 255, LanguageItem.BRIGHTNESS_PERCENT, "%"));
            info.SetColors(ref info.colors1, MAX_SIZE);

            info.ExportAsLayers = true;
        }

        public override IFilter Clone()
        {
            return Clone(new BasicEffect());
        }

        public BasicEffect()
        {
            Init();
            info.RandomColors(new Random(), false);
        }

        public override void RandomValues()
        {
            base.RandomValues();
            // Each grid count is drawn from 1 to 4 after the base randomization, replacing
            // whatever the base chose for them.
            info.Int1 = 1 + rand.Next(4);
            info.Int2 = 1 + rand.Next(4);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            return Apply(srcImg, LanguageType.English);
        }

        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            layerInfo.Clear();

            // Posterizing table: step = 256 - brightness, so brightness 255 gives step 1 and an
            // identity table. Each value rounds to the nearer multiple of step, ties go down, and
            // the upward case is clamped to 255. Example with the default 180: step is 76; 100 has
            // remainder 24 (not above 38) and maps to 76, while 120 has remainder 44 and maps to
            // 152.
            int step = 256 - info.Int3;
            byte[] levels = new byte[256];
            for (int i = 0; i < 256; i++)
                if (i % step > step / 2)
                    levels[i] = (byte)Math.Min(255, step + i / step * step);
                else
                    levels[i] = (byte)(i / step * step);

            Bitmap newImg;
            bool isNewImgCreated = false;
            int cols = info.Int1;
            int rows = info.Int2;
            int pixelMax = 100000000;
            long pixelCount = (long)cols * srcImg.Width * rows * srcImg.Height;
            if (pixelCount > pixelMax)
            {
                // The square root spreads the reduction over both axes, so the area shrinks by
                // pixelMax/pixelCount. Example: a 5x5 grid of a 4000x3000 image is 300,000,000
                // pixels, giving a scale of about 0.577 and tiles of about 2309x1732.
                double scale = (float)Math.Sqrt((double)pixelMax / pixelCount);
                newImg = new Resize((int)(scale * srcImg.Width), (int)(scale * srcImg.Height), InterpolationMode.Bilinear).Apply(srcImg);
                isNewImgCreated = true;
            }
            else
                newImg = srcImg;

            int w = newImg.Width;
            int h = newImg.Height;

            Bitmap resultImg = MyImage.NewImage(newImg, w * cols, h * rows);
            BitmapData resultData = resultImg.LockBits(new Rectangle(0, 0, w * cols, h * rows), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = newImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int pixelOffsetSrc = 0;
            int rowOffsetSrc = 0;
            int widthOffsetSrc = srcData.Stride - w * 4;
            int widthOffsetResult = resultData.Stride - cols * w * 4;
            unsafe
            {
                for (int row = 0; row < rows; row++)
                    for (int col = 0; col < cols; col++)
                    {
                        Color c = info.GetColor1(col, row);
                        int hue = (int)c.GetHue();

                        ColorSpace.HSL hsl = new ColorSpace.HSL();
                        ColorSpace.ColorSpaceConverter.RGB2HSL(new RGB((byte)255, c.R, c.G, c.B), hsl);

                        // Both pointers restart for every tile. The whole source is read once per
                        // tile, and the output pointer jumps to the tile's top-left corner: row*h
                        // scan lines down (cols*w*4 + widthOffsetResult is the stride) and col*w*4
                        // bytes across.
                        byte* srcPixel = (byte*)srcData.Scan0.ToPointer();
                        byte* resultPixel = (byte*)resultData.Scan0.ToPointer();
                        resultPixel += (row * h + rowOffsetSrc) * (cols * w * 4 + widthOffsetResult);
                        resultPixel += pixelOffsetSrc * 4 + col * w * 4;
                            for (int y = 0; y < h; y++)
                            {
                                for (int x = 0; x < w; x++)
                                {
                                    // Bytes are stored in B, G, R, A order, so index 2 is red.
                                    // Each channel goes through the posterizing table before the
                                    // HSL conversion.
                                    RGB src = new RGB(levels[srcPixel[2]], levels[srcPixel[1]], levels[srcPixel[0]]);
                                    ColorSpace.HSL srcHsl = ColorSpace.ColorSpaceConverter.RGB2HSL(src);

                                    // Only the hue changes, so a pixel with zero saturation stays
                                    // gray whatever the tile color is.
                                    srcHsl.H = hue;

                                    ColorSpace.ColorSpaceConverter.HSL2RGB(srcHsl, src);

                                    resultPixel[2] = src.Red;
                                    resultPixel[1] = src.Green;
                                    resultPixel[0] = src.Blue;
                                    resultPixel[3] = srcPixel[3];

                                    srcPixel += 4;
                                    resultPixel += 4;
                                }
                                srcPixel += widthOffsetSrc;
                                // Skips the other tiles' bytes on this scan line plus the padding,
                                // landing at this tile's column on the next line.
                                resultPixel += widthOffsetResult + (cols - 1) * w * 4;
                            }
                    }
            }
            Utility.UnlockBits(resultImg, resultData);
            Utility.UnlockBits(newImg, srcData);

            if (isNewImgCreated)
                Utility.DisposeImage(ref newImg);

            if (exportLayers && !isPreview)
            {
                for (int col = 0; col < cols; col++)
                    for (int row = 0; row < rows; row++)
                    {
                        Rectangle rect = new Rectangle(w * col, h * row, w, h);
                        Bitmap layer = MyImage.Clone(resultImg, rect);
                        layerInfo.Add(new LayerInfo(layer, LP.Text((int)language, LanguageItem.LAYER) + " " + (layerInfo.Count + 1), rect, 0));
                    }

                // The tiles now live only in the layers, so the flattened result is cleared to the
                // transparent color.
                using (Graphics g = Graphics.FromImage(resultImg))
                    g.Clear(MyImage.TransparentColor);
            }

            return resultImg;
        }
    }
}
