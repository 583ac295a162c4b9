/*
 * Folds an image like a zigzag of panels. The source is placed on a canvas taller by the fold
 * depth, and each column is shifted down along a linear ramp whose direction alternates from panel
 * to panel. Deform.OffsetFilterAntiAlias samples the shifted coordinates. Optional shading then
 * darkens each panel towards one side, and an optional flattening step places the result on the
 * background colour. Panel width and fold depth are worked out once and shared by the offset and
 * shading passes.
 */
namespace PopArtLibrary
{
    using RenleZa;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    /// <summary>
    /// Fold Class
    /// </summary>
    public class Fold : Filter
    {
        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            base.effectType = EffectType.Fold;
            // Int1 is the number of panels, Int2 the fold depth as a percentage of the height,
            // Bool1 keeps transparency, Bool2 shades the panels and Color1 is the background.
            this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.FoldCount, 0x4, 0, 100, LanguageItem.Count, ""), new IntParameter(LanguageItem.FoldSize, 10, 0, 100, LanguageItem.Percent, "%"), new BoolParameter(LanguageItem.WhiteSpace, false, LanguageItem.WhiteSpaceToolTip), new BoolParameter(LanguageItem.FoldShadow, true, LanguageItem.ShadowToolTip), new ColorParameter(LanguageItem.BackColor, Color.White, LanguageItem.BackColorToolTip), null);
        }

        /// <summary>
        /// Random
        /// </summary>
        public override void RandomValues()
        {
            // This override does not call the base randomisation. It sets counts and depths in
            // Utility.Rand's 1 to 0x19 range, turns shading off on roughly one roll in four, and
            // picks a random PMS colour.
            this.info.Int1 = Utility.Rand(this.rand, 1, 0x19);
            this.info.Int2 = Utility.Rand(this.rand, 1, 0x19);
            this.info.Bool2 = Utility.Rand(this.rand, 4) != 0;
            this.info.Color1 = ColorSpace.PMS.RandomColor(this.rand, false);
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override IFilter Clone()
        {
            return this.Clone(new Fold());
        }

        /// <summary>
        /// GetParamCount Method
        /// </summary>
        public override int GetParamCount()
        {
            return 12;
        }

        /// <summary>
        /// SetParam Method
        /// </summary>
        public override void SetParam(int index)
        {
            // The 12 presets give 4 to 15 panels at a fixed 10 percent depth.
            this.info.Int1 = 0x4 + index;
            this.info.Int2 = 10;
        }

        /// <summary>
        /// GetParamName Method
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            this.SetParam(index);
            return this.info.TextInt12(language);
        }

        /// <summary>
        /// Fold
        /// </summary>
        public Fold()
        {
            this.Init();
        }

        /// <summary>
        /// Fold
        /// </summary>
        public Fold(int count, int size, bool transparent)
        {
            Init();
            info.Int1 = count;
            info.Int2 = size;
            // The third argument goes into Bool1, which Apply checks to skip flattening onto
            // Color1.
            info.Bool1 = transparent;
        }

        /// <summary>
        /// Apply Filter
        /// </summary>
        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            if ((info.Int1 == 0) || (info.Int2 == 0))
            {
                return (Bitmap)srcImg.Clone();
            }
            int width = srcImg.Width;
            int height = srcImg.Height;
            // For example, height 300 and Int2 10 give a fold depth of 30 pixels, so the canvas
            // becomes 330 pixels tall.
            double foldDepth = height * info.Int2 / 100.0;
            // Width of one fold panel, at least one pixel so the modulo below never divides by
            // zero.
            int panelWidth = Math.Max(1, width / info.Int1);
            Bitmap img = MyImage.NewImage(srcImg, width, height + (int)foldDepth);
            Graphics graphics = Graphics.FromImage(img);
            // The source is drawn at the top of the taller canvas. The extra rows below give the
            // shifted columns room.
            graphics.DrawImage(srcImg, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
            graphics.Dispose();
            // From here on, height is the canvas height, and both the offset table and the shading
            // loop cover the added rows.
            height = img.Height;
            double[,,] offset = new double[width, height, 2];
            for (int i = 0; i < width; i++)
            {
                for (int k = 0; k < height; k++)
                {
                    offset[i, k, 0] = i;
                    int panelX = i % panelWidth;
                    // Odd panels ramp the shift from 0 up to foldDepth across the panel, and even
                    // panels ramp it from foldDepth down towards 0, so neighbouring edges meet.
                    // With panelWidth 100 and depth 30, an even panel shifts by 30 at its left
                    // edge and by 15 in the middle.
                    if ((i / panelWidth) % 2 == 1)
                    {
                        offset[i, k, 1] = k - ((panelX * foldDepth) / panelWidth);
                    }
                    else
                    {
                        offset[i, k, 1] = k - (((panelWidth - panelX) * foldDepth) / panelWidth);
                    }
                }
            }
            Bitmap image = Deform.OffsetFilterAntiAlias(img, offset, true);
            // The temporary canvas is released once the deformed copy exists.
            Utility.DisposeImage(ref img);
            if (info.Bool2)
            {
                BitmapData dstData = Utility.LockBits(image, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                int rowPadding = dstData.Stride - (width * 4);
                byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
                for (int j = 0; j < height; j++)
                {
                    for (int m = 0; m < width; m++)
                    {
                        int panelX = m % panelWidth;
                        double shade = 0.0;
                        // Even panels brighten from half intensity at the left to nearly full at
                        // the right, and odd panels do the reverse. For example, panelX 25 of 100
                        // in an even panel gives shade (1 + 0.25)/2 = 0.625.
                        if (((m / panelWidth) % 2) == 0)
                        {
                            shade = ((double)panelX) / ((double)panelWidth);
                        }
                        else
                        {
                            shade = ((double)(panelWidth - panelX)) / ((double)panelWidth);
                        }
                        shade = (1.0 + shade) / 2.0;
                        // Only blue, green and red are scaled, so the alpha from the deformation
                        // is kept.
                        dstPtr[2] = (byte)(shade * (dstPtr[2]));
                        dstPtr[1] = (byte)(shade * (dstPtr[1]));
                        *dstPtr = (byte)(shade * (*dstPtr));
                        dstPtr += 4;
                    }
                    dstPtr += rowPadding;
                }
                Utility.UnlockBits(image, dstData);
            }
            // Unless Bool1 is set, the result is drawn over a Color1-filled image of the same
            // size, and the unflattened bitmap is disposed.
            if (!info.Bool1)
            {
                img = MyImage.NewImage(image, info.Color1);
                Graphics flatGraphics = Graphics.FromImage(img);
                flatGraphics.DrawImage(image, new Rectangle(0, 0, img.Width, img.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
                flatGraphics.Dispose();
                Utility.DisposeImage(ref image);
                image = img;
            }
            return base.ApplyBrush(srcImg, image);
        }
    }
}
