/*
 * Turns an image into a dot painting: a Canny edge map decides where dots go, and an occupancy
 * mask plus a list of placed centres keep the dots from overlapping. A first scan places dots of
 * the chosen size on edge pixels in Color1, optionally with a small inner marker in Color2. A
 * second scan fills the remaining non-edge area with dots coloured from a colour-reduced copy of
 * the source. Both scans apply the same mask and distance test, so the second scan can only use
 * space the first left free. Preset index 0 turns the inner markers on and index 1 turns them off.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
    public class AboriginalArt : Filter
    {
        /// <summary>
        /// The filter keeps one Canny instance and reconfigures it at the start of every Apply
        /// call.
        /// </summary>
        private Canny canny = new Canny();

        public override void Init()
        {
            base.effectType = EffectType.AboriginalArt;
            // As Apply uses them, Int1 is the dot diameter (default 12, range 2 to 100) and Bool2
            // enables the inner markers. Bool1 picks a canvas without a fill colour instead of one
            // filled with Color3. Color1 paints the edge dots and Color2 the markers.
            this.info.Initialize(base.effectType, false, false, true, new IntParameter[] { new IntParameter(LanguageItem.Size, 12, 2, 100, LanguageItem._2_100Pixel, "px") }, new BoolParameter[] { new BoolParameter(LanguageItem.Translucency, false, LanguageItem.OpacityOfPrintedShapesImproves), new BoolParameter(LanguageItem.InnerPointOnTop, true, LanguageItem.MoveInnerPointToTop) }, new ColorParameter[] { new ColorParameter(LanguageItem.Background, Color.White, LanguageItem.BackgroundColor), new ColorParameter(LanguageItem.MarkerColor, Color.Black, LanguageItem.InnerColor), new ColorParameter(LanguageItem.CannyEdgesColor, Color.Black, LanguageItem.TheCannyEdgesColor) }, (ListParameter[])null);
        }

        public override IFilter Clone()
        {
            return base.Clone(new AboriginalArt());
        }

        public override int GetParamCount()
        {
            return 2;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            // Only Bool2 changes between the two presets; every other setting keeps its current
            // value.
            this.info.Bool2 = index == 0;
        }

        public override string GetParamName(int language, int index)
        {
            // Applies the preset before building the label, so asking for a name also changes the
            // filter's settings.
            this.SetParam(index);
            return this.info.TextInt1Bool1(language, 1, 2);
        }

        public AboriginalArt()
        {
            this.Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            return this.Apply(srcImg, LanguageType.English);
        }

        public unsafe override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            // Sets the Canny filter's Int1 to 15 on every call, so the edge map never depends on
            // an earlier setting of that instance.
            this.canny.info.Int1 = 15;
            Bitmap bitmap = this.canny.Apply(srcImg);
            List<Point> list = new List<Point>();
            int dotSize = this.info.Int1;
            int halfSize = dotSize / 2;
            // This is the squared minimum distance between dot centres, just under the diameter
            // squared. For dotSize 12 it is 144 - 3 = 141, so centres must be at least about 11.9
            // px apart.
            int minDistSq = dotSize * dotSize - dotSize / 4;
            Rectangle clipRect = new Rectangle(0, 0, dotSize, dotSize);
            // The mask ellipse is one pixel larger than the visible dot on every side, so the mask
            // also blocks a thin ring around each dot.
            Rectangle maskRect = new Rectangle(0, 0, dotSize + 2, dotSize + 2);
            ReduceColors reduceColors = new ReduceColors();
            Bitmap dstImg = this.info.Bool1 ? MyImage.NewImage(srcImg) : MyImage.NewImage(srcImg, this.info.Color3);
            // The reduced-colour copy supplies the fill colour of each dot in the second scan.
            Bitmap image = reduceColors.Apply(srcImg);
            Graphics graphics = Graphics.FromImage(dstImg);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // maskImg is an occupancy mask: white is free and black is already covered by a dot.
            Bitmap maskImg = MyImage.NewImage(srcImg, Color.White);
            Graphics maskGraphics = Graphics.FromImage(maskImg);
            maskGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            int width = bitmap.Width;
            int height = bitmap.Height;
            BitmapData bitmapData = Utility.LockBits(bitmap, width, height);
            // The pointer steps 4 bytes per pixel, so after each row it must skip the stride bytes
            // beyond width * 4.
            int rowPadding = bitmapData.Stride - width * 4;
            SolidBrush solidBrush = new SolidBrush(this.info.Color1);
            SolidBrush innerBrush = new SolidBrush(this.info.Color2);
            byte* ptr = (byte*)(void*)bitmapData.Scan0;
            for (int i = 0; i < height; i++)
            {
                int j = 0;
                while (j < width)
                {
                    Color pixel = maskImg.GetPixel(j, i);
                    // ptr[2] is byte 2 of the current 4-byte pixel, which is red in GDI+'s 32-bit
                    // BGRA layout. The first scan places dots only where this byte is 255 in the
                    // edge map and the mask is still white there.
                    if (pixel.R == 255 && ptr[2] == 255)
                    {
                        bool tooClose = false;
                        // The centre is rejected if any earlier centre, from either scan, lies
                        // closer than sqrt(minDistSq). The search is linear in the number of dots
                        // placed so far.
                        foreach (Point item in list)
                        {
                            int dx = item.X - j;
                            int dy = item.Y - i;
                            if (dx * dx + dy * dy < minDistSq)
                            {
                                tooClose = true;
                                break;
                            }
                        }
                        if (!tooClose)
                        {
                            // The dot is centred on the current pixel. For dotSize 12 at (50, 40)
                            // it fills the rectangle (44, 34, 12, 12).
                            clipRect.X = j - halfSize;
                            clipRect.Y = i - halfSize;
                            maskRect.X = j - halfSize - 1;
                            maskRect.Y = i - halfSize - 1;
                            graphics.FillEllipse(solidBrush, clipRect);
                            if (this.info.Bool2)
                            {
                                // The marker has half the diameter and is offset by a quarter of
                                // it, so it is centred: dotSize 12 gives a 6 px marker at +3.
                                // Otherwise rand.Next(3) - 1 shifts it by -1, 0 or +1 px on each
                                // axis.
                                if (Utility.Rand(this.rand, 100) < 50)
                                {
                                    graphics.FillEllipse(innerBrush, new Rectangle(clipRect.X + dotSize / 4, clipRect.Y + dotSize / 4, halfSize, halfSize));
                                }
                                else
                                {
                                    graphics.FillEllipse(innerBrush, new Rectangle(clipRect.X + dotSize / 4 - 1 + this.rand.Next(3), clipRect.Y + dotSize / 4 - 1 + this.rand.Next(3), halfSize, halfSize));
                                }
                            }
                            // The dot is marked in the mask straight after drawing, so later
                            // candidates in this scan and in the next one see it as taken.
                            maskGraphics.FillEllipse(Brushes.Black, maskRect);
                            list.Add(new Point(j, i));
                        }
                    }
                    j++;
                    ptr += 4;
                }
                ptr += rowPadding;
            }
            // The second scan walks the edge map again from its first byte.
            ptr = (byte*)(void*)bitmapData.Scan0;
            for (int k = 0; k < height; k++)
            {
                int j = 0;
                while (j < width)
                {
                    // Half the time one extra pixel is skipped to break up a regular grid. The
                    // guard keeps j inside the row, because the loop still adds one more step
                    // after this.
                    if (j < width - 1 && this.rand.Next(2) == 1)
                    {
                        j++;
                        ptr += 4;
                    }
                    Color pixel = maskImg.GetPixel(j, k);
                    // ptr advances one pixel per loop and also moves with the skip, so this edge
                    // test reads the same pixel as j.
                    if (pixel.R == 255 && ptr[2] != 255)
                    {
                        bool tooClose = false;
                        foreach (Point item in list)
                        {
                            int dx = item.X - j;
                            int dy = item.Y - k;
                            if (dx * dx + dy * dy < minDistSq)
                            {
                                tooClose = true;
                                break;
                            }
                        }
                        if (!tooClose)
                        {
                            // innerBrush is reused here and recoloured for each dot; the markers
                            // were all drawn in the first scan.
                            innerBrush.Color = image.GetPixel(j, k);
                            clipRect.X = j - halfSize;
                            clipRect.Y = k - halfSize;
                            maskRect.X = j - halfSize - 1;
                            maskRect.Y = k - halfSize - 1;
                            graphics.FillEllipse(innerBrush, clipRect);
                            maskGraphics.FillEllipse(Brushes.Black, maskRect);
                            list.Add(new Point(j, k));
                        }
                    }
                    j++;
                    ptr += 4;
                }
                ptr += rowPadding;
            }
            // The edge map is unlocked before it is disposed, and the source and destination
            // bitmaps stay alive.
            Utility.UnlockBits(bitmap, bitmapData);
            Utility.DisposeImage(ref bitmap);
            Utility.DisposeImage(ref maskImg);
            Utility.DisposeImage(ref image);
            graphics.Dispose();
            graphics = null;
            maskGraphics.Dispose();
            maskGraphics = null;
            solidBrush.Dispose();
            solidBrush = null;
            innerBrush.Dispose();
            innerBrush = null;
            return base.ApplyBrush(srcImg, dstImg);
        }
    }
}
