/*
 * Renders a grid of copies of one image, each passed through a shared UnsharpMask glow filter with
 * its own colour from a per-cell colour grid. The image can be inverted first. The input is scaled
 * down when the full grid would exceed a pixel budget. With layer export, each cell becomes its
 * own positioned layer instead of being drawn into the result.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
    public class NeonGlow2 : Filter
    {
        /// <summary>
        /// This limits columns and rows offline, sizes the per-cell colour grid, and sets the
        /// default glow radius.
        /// </summary>
        const int MAX_SIZE = 20;

        public override void Init()
        {
            effectType = EffectType._NeonGlow2;

            neonglow.Init();
            // Online use caps columns and rows at 5 instead of 20; the third integer, the radius,
            // is copied into the glow filter on each Apply.
            info.Initialize(effectType, false, false, true,
                            new IntParameter[] {
                                new IntParameter(LanguageItem._Columns, 2, 1, isOnline ? 5 : MAX_SIZE, LanguageItem._Width),
                                new IntParameter(LanguageItem._Rows, 2, 1, isOnline ? 5 : MAX_SIZE, LanguageItem._Height),
                                new IntParameter(LanguageItem._Radius, MAX_SIZE, 0, 100, LanguageItem._Radius_Info)
                            },
                            new BoolParameter[] { new BoolParameter(LanguageItem._Invert, false, LanguageItem._BlackAndWhiteImage) });

            // The colour grid is always 20 by 20, so any allowed column and row count has a colour
            // per cell.
            info.SetColors(ref info.colors1, MAX_SIZE);
            info.RandomColors(rand, false);
            info.ExportAsLayers = true;
        }
        public override IFilter Clone()
        {
            return Clone(new NeonGlow2());
        }
        /// <summary>
        /// Field initializers run before any constructor body, so neonglow already exists when Init
        /// calls neonglow.Init.
        /// </summary>
        readonly UnsharpMask neonglow = new UnsharpMask(EffectType._NeonGlow1);
        public NeonGlow2()
        {
            Init();
            info.RandomColors(new System.Random(), true);
        }
        public override void RandomValues()
        {
            base.RandomValues();
            // Random columns and rows are kept between 1 and 4.
            info.Int1 = 1 + rand.Next(4);
            info.Int2 = 1 + rand.Next(4);
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Language 0 is used for layer names when no language is given.
            return Apply(srcImg, 0);
        }
        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            layerInfo.Clear();

            Bitmap filteredImg, resizedImg;

            bool isInverted = false, isResized = false;

            neonglow.info.Int1 = info.Int3;
            if (info.Bool1)
            {
                filteredImg = ((Invert)new Invert()).Apply(srcImg);
                isInverted = true;
            }
            else
                filteredImg = srcImg;

            int cellX = info.Int1;
            int cellY = info.Int2;

            int maxSize = 100000000;

            // This is the pixel count of the whole output grid, computed in long so that large
            // images times cell counts do not overflow.
            long totalSize = (long)cellX * filteredImg.Width * cellY * filteredImg.Height;
            if (totalSize > maxSize)
            {
                // Both sides are scaled by the square root of the ratio so the area drops to the
                // budget. For example, a 4 by 4 grid of a 4000 by 3000 image is 192,000,000
                // pixels; a scale of about 0.7217 gives 2886 by 2165 per cell, about 99,971,040
                // pixels in all.
                double scale = (float)Math.Sqrt((double)maxSize / totalSize);
                resizedImg = ((Resize)new Resize((int)(scale * filteredImg.Width), (int)(scale * filteredImg.Height), InterpolationMode.Bilinear)).Apply(filteredImg);
                isResized = true;
            }
            else
                resizedImg = filteredImg;
            // The canvas is exactly one resized image per cell.
            Bitmap resultImg = MyImage.NewImage(resizedImg, resizedImg.Width * cellX, resizedImg.Height * cellY);
            Graphics resultGraphics = Graphics.FromImage(resultImg);

            for (int x = 0; x < cellX; ++x)
                for (int y = 0; y < cellY; ++y)
                {
                    neonglow.info.Color1 = info.GetColor1(x, y);
                    // Each cell runs the glow again on the same resized image and differs only in
                    // colour.
                    Bitmap subImg = neonglow.Apply(resizedImg);

                    Rectangle rect = new Rectangle(x * subImg.Width, y * subImg.Height, subImg.Width, subImg.Height);

                    if (exportLayers && !isPreview)
                    {
                        // With layer export the layer takes ownership of subImg, so it is not
                        // disposed, and resultImg stays blank.
                        layerInfo.Add(new LayerInfo(subImg, LP.Text((int)language, LanguageItem._Round) + " " + (layerInfo.Count + 1).ToString(), rect));
                    }
                    else
                    {
                        resultGraphics.DrawImage(subImg,
                                                 rect,
                                                 0, 0,
                                                 subImg.Width, subImg.Height,
                                                 GraphicsUnit.Pixel);
                        Utility.DisposeImage(ref subImg);
                    }
                }
            resultGraphics.Dispose();
            resultGraphics = null;

            // Only bitmaps created in this method are disposed; when neither step ran, these
            // variables refer to srcImg, which belongs to the caller.
            if (isInverted)
                Utility.DisposeImage(ref filteredImg);
            if (isResized)
                Utility.DisposeImage(ref resizedImg);

            return resultImg;
        }
    }
}
