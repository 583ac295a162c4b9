using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Dot painting: dots are first placed along Canny edges, then scattered over the rest, with no
    /// two dots closer than about their size.
    /// </summary>
    public class AboriginalArt : Filter
    {
        private Canny canny = new Canny();

        public override void Init()
        {
            base.effectType = EffectType.AboriginalArt;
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
            this.info.Bool2 = index == 0;
        }

        public override string GetParamName(int language, int index)
        {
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
            // Fixed Canny setting; the edge pass reads only the red byte of its result.
            this.canny.info.Int1 = 15;
            Bitmap bitmap = this.canny.Apply(srcImg);
            List<Point> list = new List<Point>();
            int num2 = this.info.Int1;
            int num3 = num2 / 2;
            // Squared minimum distance between dot centres, a little under the size squared, e.g.
            // size 12 gives 144 - 3 = 141.
            int num4 = num2 * num2 - num2 / 4;
            Rectangle clipRect = new Rectangle(0, 0, num2, num2);
            // The mask ellipse is 2 px larger than the dot, so each masked area slightly exceeds
            // the painted dot.
            Rectangle clipRect2 = new Rectangle(0, 0, num2 + 2, num2 + 2);
            ReduceColors reduceColors = new ReduceColors();
            Bitmap bitmap2 = this.info.Bool1 ? MyImage.NewImage(srcImg) : MyImage.NewImage(srcImg, this.info.Color3);
            Bitmap image = reduceColors.Apply(srcImg);
            Graphics graphics = Graphics.FromImage(bitmap2);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // bitmap3 is an occupancy mask: white is free and black is already covered by a dot.
            Bitmap bitmap3 = MyImage.NewImage(srcImg, Color.White);
            Graphics graphics2 = Graphics.FromImage(bitmap3);
            graphics2.SmoothingMode = SmoothingMode.AntiAlias;
            int width = bitmap.Width;
            int height = bitmap.Height;
            BitmapData bitmapData = Utility.LockBits(bitmap, width, height);
            // Bytes at the end of each row beyond width*4; skipping them keeps ptr aligned with
            // row i.
            int num5 = bitmapData.Stride - width * 4;
            SolidBrush solidBrush = new SolidBrush(this.info.Color1);
            SolidBrush solidBrush2 = new SolidBrush(this.info.Color2);
            byte* ptr = (byte*)(void*)bitmapData.Scan0;
            for (int i = 0; i < height; i++)
            {
                int j = 0;
                while (j < width)
                {
                    Color pixel = bitmap3.GetPixel(j, i);
                    // First pass: only free pixels where the edge image's red byte is 255 get a
                    // dot.
                    if (pixel.R == 255 && ptr[2] == 255)
                    {
                        bool flag = false;
                        // Checks every dot placed so far, so the cost grows with the number of
                        // dots.
                        foreach (Point item in list)
                        {
                            int num6 = item.X - j;
                            int num7 = item.Y - i;
                            if (num6 * num6 + num7 * num7 < num4)
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            clipRect.X = j - num3;
                            clipRect.Y = i - num3;
                            clipRect2.X = j - num3 - 1;
                            clipRect2.Y = i - num3 - 1;
                            graphics.FillEllipse(solidBrush, clipRect);
                            if (this.info.Bool2)
                            {
                                // Half the inner dots sit centred; the others move by -1..+1 px
                                // for a hand-made look.
                                if (Utility.Rand(this.rand, 100) < 50)
                                {
                                    graphics.FillEllipse(solidBrush2, new Rectangle(clipRect.X + num2 / 4, clipRect.Y + num2 / 4, num3, num3));
                                }
                                else
                                {
                                    graphics.FillEllipse(solidBrush2, new Rectangle(clipRect.X + num2 / 4 - 1 + this.rand.Next(3), clipRect.Y + num2 / 4 - 1 + this.rand.Next(3), num3, num3));
                                }
                            }
                            graphics2.FillEllipse(Brushes.Black, clipRect2);
                            list.Add(new Point(j, i));
                        }
                    }
                    j++;
                    ptr += 4;
                }
                ptr += num5;
            }
            // Second pass: fills the non-edge area with dots coloured from the reduced-colour
            // image.
            ptr = (byte*)(void*)bitmapData.Scan0;
            for (int k = 0; k < height; k++)
            {
                int num8 = 0;
                while (num8 < width)
                {
                    // Randomly skipping one column staggers the dots; the last column is never
                    // skipped, so GetPixel stays in range.
                    if (num8 < width - 1 && this.rand.Next(2) == 1)
                    {
                        num8++;
                        ptr += 4;
                    }
                    Color pixel2 = bitmap3.GetPixel(num8, k);
                    // ptr advances one pixel per loop and also moves with the skip, so this edge
                    // test reads the same pixel as num8.
                    if (pixel2.R == 255 && ptr[2] != 255)
                    {
                        bool flag2 = false;
                        foreach (Point item2 in list)
                        {
                            int num9 = item2.X - num8;
                            int num10 = item2.Y - k;
                            if (num9 * num9 + num10 * num10 < num4)
                            {
                                flag2 = true;
                                break;
                            }
                        }
                        if (!flag2)
                        {
                            // The inner brush is reused here and takes on the sampled colour for
                            // each fill dot.
                            solidBrush2.Color = image.GetPixel(num8, k);
                            clipRect.X = num8 - num3;
                            clipRect.Y = k - num3;
                            clipRect2.X = num8 - num3 - 1;
                            clipRect2.Y = k - num3 - 1;
                            graphics.FillEllipse(solidBrush2, clipRect);
                            graphics2.FillEllipse(Brushes.Black, clipRect2);
                            list.Add(new Point(num8, k));
                        }
                    }
                    num8++;
                    ptr += 4;
                }
                ptr += num5;
            }
            // The edge bitmap must be unlocked before it is disposed.
            Utility.UnlockBits(bitmap, bitmapData);
            Utility.DisposeImage(ref bitmap);
            Utility.DisposeImage(ref bitmap3);
            Utility.DisposeImage(ref image);
            graphics.Dispose();
            graphics = null;
            graphics2.Dispose();
            graphics2 = null;
            solidBrush.Dispose();
            solidBrush = null;
            solidBrush2.Dispose();
            solidBrush2 = null;
            // Blends the painted result with the source through the base filter's brush step.
            return base.ApplyBrush(srcImg, bitmap2);
        }
    }
}
