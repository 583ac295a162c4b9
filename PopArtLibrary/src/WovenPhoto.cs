/*
 * Builds a woven-strip frame over a photo: the picture is split into a grid of cells, and each
 * cell is shown as a strip of the source image lying either over or under its neighbours. Each
 * cell is blockWidth by blockHeight, and its top-left colorWidth by colorHeight part holds the
 * strip. The gaps where no strip lies are either filled with Color1 or made transparent, depending
 * on Bool1. Next, the cells of one checkerboard colour are redrawn as vertical strips together
 * with the gap source above and below them. Finally, the other checkerboard colour is redrawn as
 * horizontal strips. Before each redraw, a blurred black shadow made by GetShadowBitmap is drawn
 * underneath, so strips painted later appear to lie on top.
 */
using System;
using System.Drawing;

namespace PopArtLibrary
{
    public class WovenPhoto : RenleZa.Filter
    {
        public WovenPhoto() { Init(); }

        public override void Init()
        {
            effectType = RenleZa.EffectType.PhotoFrame_WovenPhotoBG;
            // Int1 and Int2 set the number of cells across and down (default 5, range 2 to 100),
            // Int3 sets the strip's share of each cell in percent (default 66), Bool1 chooses
            // transparent gaps, and Color1 (default black) is the gap fill.
            info.Initialize(effectType, false, false, true,
                new RenleZa.IntParameter((RenleZa.LanguageItem)1588, 5, 2, 100, (RenleZa.LanguageItem)346),
                new RenleZa.IntParameter((RenleZa.LanguageItem)1589, 5, 2, 100, (RenleZa.LanguageItem)658),
                new RenleZa.IntParameter((RenleZa.LanguageItem)1590, 66, 5, 100, (RenleZa.LanguageItem)555, "%"),
                null,  // Int4
                new RenleZa.BoolParameter((RenleZa.LanguageItem)1006, false, (RenleZa.LanguageItem)645),
                null,  // Bool2
                null, // Bool3
                null, // Bool4
                new RenleZa.ColorParameter((RenleZa.LanguageItem)713, Color.Black, (RenleZa.LanguageItem)150),
                null,  // Color2
                null,  // Color3
                null,  // Color4
                null); // Color5
        }

        public override void RandomValues()
        {
            base.RandomValues();

            // Uses the same cell count for both axes and makes the strip share smaller as the
            // count grows; for example, Int1 = 10 gives Int3 = 68.
            info.Int1 = RenleZa.Utility.Rand(rand, 5, 21);
            info.Int2 = info.Int1;
            info.Int3 = 78 - info.Int1;

        }

        public override RenleZa.IFilter Clone() { return base.Clone(new WovenPhoto()); }

        public override int GetParamCount() { return 20; }

        public override int GetParamMainIndex() { return 4; }

        public override void SetParam(int index)
        {
            // Preset index 0–19 gives 2–21 cells per axis, with 80 percent strips and black gaps.
            info.Int1 = 2 + index;
            info.Int2 = 2 + index;
            info.Int3 = 80;
            info.Bool1 = false;
            info.Color1 = Color.Black;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt2(language, 1, 2);
        }

        /// <summary>
        /// Shared by every GetShadowBitmap call; its Int1 is overwritten before each blur.
        /// </summary>
        RenleZa.GaussianBlur gaussianBlur = new RenleZa.GaussianBlur(40);

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Passes a fixed language value; the overload does not read it.
            return Apply(srcImg, LanguageType.Turkish);
        }

        /// <summary>
        /// Draws a black rectangle 3 pixels larger on each side than a w by h strip, with d pixels
        /// of margin all round, and blurs it more for larger strips; for example, w = h = 132 gives
        /// a blur setting of 64, and the setting is capped at 200. Clearing the top and bottom
        /// margins (vertical) or the left and right margins (horizontal) leaves shadow only along
        /// the strip's long sides. The caller draws the result at (x - d, y - d) so that the
        /// rectangle lines up with the strip.
        /// </summary>
        private Bitmap GetShadowBitmap(Bitmap srcImg, int w, int h, int d, bool vertical)
        {
            Bitmap shadowColor = RenleZa.MyImage.NewImage(srcImg, w + 2 * d, h + 2 * d);
            Graphics g = Graphics.FromImage(shadowColor);
            g.FillRectangle(Brushes.Black, d - 3, d - 3, w + 6, h + 6);
            g.Dispose();
            gaussianBlur.info.Int1 = Math.Min(200, 20 + (w + h) / 6);
            gaussianBlur.Apply(ref shadowColor);

            if (vertical)
            {
                RenleZa.MyImage.MakeTransparent(shadowColor, new Rectangle(0, 0, shadowColor.Width, d));
                RenleZa.MyImage.MakeTransparent(shadowColor, new Rectangle(0, shadowColor.Height - d, shadowColor.Width, d));
            }
            else
            {
                RenleZa.MyImage.MakeTransparent(shadowColor, new Rectangle(0, 0, d, shadowColor.Height));
                RenleZa.MyImage.MakeTransparent(shadowColor, new Rectangle(shadowColor.Width - d, 0, d, shadowColor.Height));
            }
            return shadowColor;
        }

        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            Bitmap returnBmp = (Bitmap)srcImg.Clone();

            SolidBrush colorBrush = new SolidBrush(info.Color1);
            bool transparent = info.Bool1;
            int blockCountX = 2 * info.Int1;
            int blockCountY = 2 * info.Int2;

            // The + 1 makes Int1 cells cover the full width; for example, a width of 1000, Int1 =
            // 5 and Int3 = 66 give blockWidth 201, colorWidth 132 and a gap of 69.
            int blockWidth = returnBmp.Width / info.Int1 + 1;
            int colorWidth = Math.Max(1, blockWidth * info.Int3 / 100);
            int colorWidthTransparent = blockWidth - colorWidth;

            int blockHeight = returnBmp.Height / info.Int2 + 1;
            int colorHeight = Math.Max(1, blockHeight * info.Int3 / 100);
            int colorHeightTransparent = blockHeight - colorHeight;

            // Shadow bitmaps are padded by this many pixels on each side and drawn offset by the
            // same amount.
            int margin = 50;
            Bitmap shadowColorV = GetShadowBitmap(srcImg, colorWidth, colorHeight, margin, true);
            Bitmap shadowColorH = GetShadowBitmap(srcImg, colorWidth, colorHeight, margin, false);
            Bitmap shadowWidthTransparent = GetShadowBitmap(srcImg, colorWidth, colorHeightTransparent, margin, true);

            Graphics g = Graphics.FromImage(returnBmp);

            #region Fill transparent
            // Loop indices count half-cells, so an odd i and odd j pick the corner gap to the
            // right of and below a strip in each cell. In the last column or row, the gap is
            // stretched to the image edge.
            for (int i = 0; i < blockCountX; i++)
            {
                for (int j = 0; j <= blockCountY; j++)
                {
                    if (i % 2 == 1 && j % 2 == 1)
                    {
                        int x = (i - 1) * blockWidth / 2 + colorWidth;
                        int y = (j - 1) * blockHeight / 2 + colorHeight;

                        int width = i == blockCountX - 1 ? returnBmp.Width - x : colorWidthTransparent;
                        int height = j == blockCountY - 1 ? returnBmp.Height - y : colorHeightTransparent;

                        if (transparent)
                            RenleZa.MyImage.MakeTransparent(returnBmp, new Rectangle(x, y, width, height));
                        else
                            g.FillRectangle(colorBrush, x, y, width, height);
                    }
                }
            }
            #endregion

            #region Vertical
            for (int i = 0; i <= blockCountX; i++)
            {
                for (int j = 0; j <= blockCountY; j++)
                {
                    if (i % 2 == 0 && j % 2 == 0)
                    {
                        // Takes the even half-cell indices where the cell column and cell row have
                        // different parity, giving one colour of a checkerboard. Each such cell is
                        // redrawn from the source together with the gaps above and below it, so
                        // the strip reads as vertical and continuous.
                        if (((i % 4) == 0 && (j % 4) == 2) || ((i % 4) == 2 && (j % 4) == 0))
                        {
                            int x = i * blockWidth / 2;
                            int y = j * blockHeight / 2;

                            if (j > 0)
                                g.DrawImage(shadowWidthTransparent, x - margin, y - colorHeightTransparent - margin);

                            g.DrawImage(shadowColorV, x - margin, y - margin);

                            g.DrawImage(shadowWidthTransparent, x - margin, y + colorHeight - margin);

                            if (j > 0)
                                g.DrawImage(srcImg, new Rectangle(x, y - colorHeightTransparent, colorWidth, colorHeightTransparent),
                                                    x, y - colorHeightTransparent, colorWidth, colorHeightTransparent, GraphicsUnit.Pixel);

                            g.DrawImage(srcImg, new Rectangle(x, y, colorWidth, colorHeight), x, y, colorWidth, colorHeight, GraphicsUnit.Pixel);

                            // The lower gap is clipped to the image edge, and it is skipped when
                            // the strip already reaches the bottom.
                            int blockEndX = returnBmp.Width - x;
                            int blockEndY = returnBmp.Height - y - colorHeight;

                            if (colorWidth > 0 && blockEndY > 0)
                            {
                                blockEndX = Math.Min(blockEndX, colorWidth);
                                blockEndY = Math.Min(blockEndY, colorHeightTransparent);
                                g.DrawImage(srcImg, new Rectangle(x, y + colorHeight, blockEndX, blockEndY),
                                                    x, y + colorHeight, blockEndX, blockEndY, GraphicsUnit.Pixel);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Horizontal
            for (int i = 0; i <= blockCountX; i++)
            {
                for (int j = 0; j <= blockCountY; j++)
                {
                    if (i % 2 == 0)
                    {
                        // Takes the cells whose column and row have the same parity, the other
                        // checkerboard colour. Only the cell itself is redrawn over its horizontal
                        // shadow, and the neighbouring side gaps keep the cloned source pixels.
                        if (((i % 4) == 0 && (j % 4) == 0) || ((i % 4) == 2 && (j % 4) == 2))
                        {
                            int x = i * blockWidth / 2;
                            int y = j * blockHeight / 2;

                            g.DrawImage(shadowColorH, x - margin, y - margin);

                            g.DrawImage(srcImg, new Rectangle(x, y, colorWidth, colorHeight), x, y, colorWidth, colorHeight, GraphicsUnit.Pixel);
                        }
                    }
                }
            }
            #endregion

            // The brush, the three shadow bitmaps and the graphics object are released before the
            // result is handed to ApplyBrush with the original source.
            colorBrush.Dispose();
            colorBrush = null;

            RenleZa.Utility.DisposeImage(ref shadowColorV);
            RenleZa.Utility.DisposeImage(ref shadowColorH);
            RenleZa.Utility.DisposeImage(ref shadowWidthTransparent);

            g.Dispose();
            g = null;

            return ApplyBrush(srcImg, returnBmp);
        }
    }
}
