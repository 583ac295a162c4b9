/*
 * Erases a dab directly in the canvas bitmap by lowering pixel alpha; colour channels are left
 * unchanged. A one-pixel brush goes through GetPixel and SetPixel. Larger circle, calligraphy and
 * square tips lock the bitmap and compute a target alpha per pixel, which replaces the current
 * alpha only when it is lower. The magic-eraser type limits erasing to pixels near a chosen
 * colour.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
    public class Eraser : BasicBrush
    {
        /// <summary>
        /// Initialize the parameters to default value
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// Clone this filter
        /// </summary>
        /// <returns>a clone of this filter</returns>
        public override IFilter Clone()
        {
            // The clone copies brush tip, hardness, tolerance, colour, fill size and the
            // calligraphy factor table.
            return new Eraser(effectType, BrushTip, Hardness, Tolerance, StartColor, FillSize, brushFactors);
        }

        public Eraser(EffectType effectType, BrushTipType b, int h, int t, Color c, Rectangle fillSize, int[,] brushFactors)
            : base(b, h, t, c, brushFactors)
        {
            Init();
            this.effectType = effectType;
            FillSize = fillSize;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            return (Bitmap)srcImg.Clone(); // not doing anything
        }

        /// <summary>
        /// Only srcImg is edited; the original image is not used by erasing.
        /// </summary>
        public override unsafe void Apply(Bitmap srcImg, Bitmap orgImg)
        {
            if (!start)
            {
                return;
            }
            int newSize = size.Width;
            int dx = size.X;
            int dy = size.Y;
            // A one-pixel eraser only caps alpha at (100 - hardness)% of 255. For example, hardness 40
            // caps it at 153.
            if (newSize == 1)
            {
                Color c = Utility.GetPixel(srcImg, dx, dy);
                Utility.SetPixel(srcImg, dx, dy, Color.FromArgb(Math.Min((int)c.A, (100 - this.hardness) * 255 / 100), c.R, c.G, c.B));
                return;
            }
            // A circle's square area grows by one pixel, so its diameter covers the full brush
            // width.
            if (brushTip == BrushTipType.CircleBrush)
            {
                newSize += 1;
            }
            double radius = newSize / 2.0;
            double diffRadiusSquare = radius * radius;

            // for the calligraphy brush
            if (brushTip == BrushTipType.CalligraphySquareBrush && brushFactors != null)
            {
                // As with the effect brush, a calligraphy table twice the brush width doubles the
                // area and shifts it back by half the brush size.
                if (brushFactors.GetLength(0) == 2 * size.Width)
                {
                    dx = size.X - size.Width / 2;
                    dy = size.Y - size.Height / 2;
                    newSize = 2 * size.Width;
                }
            }

            BitmapData fromImgData = Utility.LockBits(srcImg, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte* fromPix = (byte*)fromImgData.Scan0.ToPointer();

            // eraser will do nothing if outside area
            for (int y = 0; y < newSize; y++)
            {
                if (dy + y < 0 || dy + y >= srcImg.Height)
                {
                    continue;
                }

                // x - x0 = x - radius
                double tempy = y - radius;
                tempy *= tempy;

                for (int x = 0; x < newSize; x++)
                {
                    if (dx + x < 0 || dx + x >= srcImg.Width)
                    {
                        continue;
                    }
                    byte* tempPix = fromPix + fromImgData.Stride * (dy + y) + (dx + x) * 4;
                    if (tempPix[3] == 0) // fully transparent already
                    {
                        continue;
                    }

                    // The magic eraser skips any pixel whose red, green or blue value lies outside
                    // the colour plus or minus the tolerance. For example, red 200 with tolerance
                    // 10 accepts red values from 190 to 210.
                    if (effectType == EffectType.MagicEraserBrush)
                    {
                        if (!(tempPix[2] >= color.R - tolerance && tempPix[2] <= color.R + tolerance && tempPix[1] >= color.G - tolerance && tempPix[1] <= color.G + tolerance && tempPix[0] >= color.B - tolerance && tempPix[0] <= color.B + tolerance))
                        {
                            continue;
                        }
                    }
                    if (brushTip == BrushTipType.CalligraphySquareBrush && brushFactors != null)
                    {
                        if (x >= 0 && x < brushFactors.GetLength(0) && y >= 0 && y < brushFactors.GetLength(1))
                        {
                            if (brushFactors[x, y] > 0)
                            {
                                // Example: hardness 50 with a table value of 200 gives a target
                                // alpha of 255 - 100 = 155.
                                byte a = (byte)(255 - this.hardness * brushFactors[x, y] / 100);
                                if (a < tempPix[3]) // only diminish alpha
                                {
                                    tempPix[3] = a;
                                }
                            }
                        }
                    }
                    else if (brushTip == BrushTipType.CircleBrush || brushFactors == null)
                    {
                        // Inside the circle, pixels within hardness percent of the squared radius
                        // get alpha 1; beyond that, alpha ramps back up toward 255 at the rim,
                        // never below 1.
                        double tempx = (x - radius) * (x - radius) + tempy;
                        if (tempx < diffRadiusSquare)
                        {
                            byte a = 1;
                            // Example: radius 10 and hardness 50 give match 50; a pixel at squared
                            // distance 75 gets 255 * 25 / 50 = 127.
                            int match = (int)(diffRadiusSquare * this.hardness / 100.0);
                            if (tempx >= match)
                            {
                                a = (byte)Math.Max(1, 255.0 * (tempx - match) / (diffRadiusSquare - match));
                            }
                            if (a < tempPix[3]) // only diminish alpha
                            {
                                tempPix[3] = a;
                            }
                        }
                    }
                    else
                    {
                        // At hardness 100 the whole square is set to alpha 1, whatever its current
                        // alpha was.
                        if (hardness == 100)
                        {
                            tempPix[3] = 1;
                        }
                        else
                        {
                            // Alpha grows with the larger of the x and y distances from the
                            // centre. With radius 10 and hardness 0, a pixel 5 away gets 5 * 255 /
                            // 10 = 127.
                            byte a = (byte)(Math.Max(Math.Abs(x - radius), Math.Abs(y - radius)) * 255 * (100 - this.hardness) / 100.0 / radius);
                            if (a < tempPix[3]) // only diminish alpha
                            {
                                tempPix[3] = a;
                            }
                        }
                    }
                }
            }
            // Unlocking writes the changed alpha values back to srcImg.
            Utility.UnlockBits(srcImg, fromImgData);
        }
    }
}
