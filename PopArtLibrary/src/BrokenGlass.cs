/*
 * Shatters an image into a grid of rectangular shards that are enlarged, displaced and optionally
 * tilted, with a drop shadow and a border. Apply first works out cell and shard sizes from the
 * patch count and distance. It then either draws every shard onto one canvas or, when layer export
 * is active, builds a separate bitmap and LayerInfo entry for each shard. A final pixel pass
 * copies the source alpha onto strongly covered output pixels before the result goes to
 * ApplyBrush. RandomValues, SetParam and GetParamName all write into the shared info settings that
 * Apply reads.
 */
namespace PopArtLibrary
{
    using RenleZa;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    /// <summary>
    /// BrokenGlass Class
    /// </summary>
    public class BrokenGlass : Filter
    {
        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            base.effectType = EffectType.BrokenGlass;
            // Int1 is the grid size (default 16, range 2 to 50) and Int2 is the distance
            // percentage. Bool1 allows tilting, Bool2 draws shadows and Bool3 leaves the
            // background unfilled. Color1 is the background and Color2 the border colour.
            this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.Patches, 0x10, 2, 50, LanguageItem.Count, ""), new IntParameter(LanguageItem.Distance, 60, 0, 100, LanguageItem.Percent, "px"), null, null, new BoolParameter(LanguageItem.BreakPatches, true, LanguageItem.BreakPatchesToolTip), new BoolParameter(LanguageItem.Shadow, true, LanguageItem.ShadowToolTip), new BoolParameter(LanguageItem.WhiteSpace, false, LanguageItem.WhiteSpaceToolTip), null, new ColorParameter(LanguageItem.BackColor, Color.White, LanguageItem.BackColorToolTip), new ColorParameter(LanguageItem.BorderColor, Color.White, LanguageItem.BorderColorToolTip), null, null, null);
            this.info.ExportAsLayers = true;
        }

        /// <summary>
        /// RandomValues Method
        /// </summary>
        public override void RandomValues()
        {
            // The base randomisation runs first, and the grid size and distance are then
            // overridden with narrower ranges drawn from the same generator.
            base.RandomValues();
            this.info.Int1 = Utility.Rand(this.rand, 5, 0x15);
            this.info.Int2 = Utility.Rand(this.rand, 20, 0x51);
            // When the roll exceeds 0x4b, the border takes the background colour, so the borders
            // blend into the background.
            if (Utility.Rand(this.rand, 100) > 0x4b)
            {
                this.info.Color2 = this.info.Color1;
            }
        }

        /// <summary>
        /// Clone Method
        /// </summary>
        public override IFilter Clone()
        {
            return this.Clone(new BrokenGlass());
        }

        /// <summary>
        /// GetParamCount Method
        /// </summary>
        public override int GetParamCount()
        {
            return 16;
        }

        /// <summary>
        /// SetParam Method
        /// </summary>
        public override void SetParam(int index)
        {
            // The 16 presets map index 0 to 15 onto grid sizes 5 to 20.
            this.info.Int1 = 5 + index;
        }

        /// <summary>
        /// GetParamName Method
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            // SetParam overwrites Int1 on this filter, so the label reflects the preset and that
            // value remains set afterwards.
            this.SetParam(index);
            return this.info.TextInt1(language, 1);
        }

        /// <summary>
        /// BrokenGlass
        /// </summary>
        public BrokenGlass()
        {
            this.Init();
        }

        /// <summary>
        /// Apply Filter
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            return this.Apply(srcImg, LanguageType.English);
        }

        /// <summary>
        /// Apply Filter
        /// </summary>
        public override unsafe Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            // layerInfo is cleared on every run, so layers from an earlier call never mix with
            // this one.
            this.layerInfo.Clear();
            int gridSize = this.info.Int1;
            int distance = this.info.Int2;
            // Cell size of the gridSize-by-gridSize grid each shard is taken from.
            float cellWidth = ((float)srcImg.Width) / ((float)gridSize);
            float cellHeight = ((float)srcImg.Height) / ((float)gridSize);
            // Shard base size is (20 + distance)/120 of a cell. Distance 0 gives one sixth, 60
            // gives two thirds and 100 fills the cell. For example, an 800 pixel width with 16
            // cells gives cellWidth 50 and, at distance 60, baseWidth ≈ 33.3.
            float baseWidth = (cellWidth * (20 + distance)) / 120f;
            float baseHeight = (cellHeight * (20 + distance)) / 120f;
            // The shadow offset is a tenth of the smaller base side but never under 4 pixels. It
            // also sets the border width below through integer division, for example 4/3 = 1.
            int shadowOffset = (int)Math.Max(4f, (Math.Min(baseWidth, baseHeight) / 10f));
            // When Bool3 is set, the canvas is created without the Color1 fill, so gaps between
            // shards keep MyImage.NewImage's default content.
            Bitmap image = info.Bool3 ? MyImage.NewImage(srcImg) : MyImage.NewImage(srcImg, info.Color1);
            Graphics graphics = Graphics.FromImage(image);
            graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            float x = 0f;
            float y = 0f;
            float centredX = 0f;
            // These margins centre a base-sized shard inside its cell before the random offsets
            // are added.
            float marginX = (cellWidth - baseWidth) / 2f;
            float marginY = (cellHeight - baseHeight) / 2f;
            SolidBrush brush = new SolidBrush(Color.FromArgb(50, Color.Black));
            Pen pen = new Pen(this.info.Color2, (float)Math.Max(1, shadowOffset / 3));
            Matrix matrix = new Matrix();
            // The outer loop walks columns (i, x) and the inner loop walks rows (j, y). Each pass
            // handles one cell of the source.
            for (int i = 0; i < gridSize; i++)
            {
                x = i * cellWidth;
                centredX = (i * cellWidth) + marginX;
                for (int j = 0; j < gridSize; j++)
                {
                    try
                    {
                        y = j * cellHeight;
                        float centredY = (j * cellHeight) + marginY;
                        // Integer distances of the cell from the centre cell. They drive both
                        // shard growth and tilt, so cells near the middle row or column stay
                        // closest to their base size and angle.
                        float cellDistX = Math.Abs(gridSize / 2 - i);
                        float cellDistY = Math.Abs(gridSize / 2 - j);
                        // Normaliser equal to (gridSize/2)^4, so a corner cell at most doubles the base
                        // size before the random part.
                        float normaliser = (gridSize * gridSize) * gridSize * gridSize / 16f;
                        // On top of the distance-based growth, a random amount up to baseWidth is
                        // added. Height follows from width so every shard keeps the base aspect
                        // ratio.
                        float shardWidth = baseWidth + ((((baseWidth * cellDistX) * cellDistX) * cellDistY) * cellDistY / normaliser) + Utility.Rand(this.rand, (int)baseWidth);
                        float shardHeight = (shardWidth * baseHeight) / baseWidth;
                        // Horizontal jitter runs from a quarter shard left of the centred position
                        // to a quarter right. Vertical jitter runs from half a shard up to the
                        // centred position.
                        int shardX = (int)((centredX - (shardWidth / 4f)) + Utility.Rand(this.rand, (int)(shardWidth / 2f)));
                        int shardY = (int)((centredY - (shardHeight / 2f)) + Utility.Rand(this.rand, (int)(shardHeight / 2f)));
                        // The angle in degrees is spread around zero, and the spread widens with
                        // the product of the two centre distances, so corner shards tilt the most.
                        float angle = ((-cellDistX * cellDistY) + Utility.Rand(this.rand, (int)((2f * cellDistX) * cellDistY)));
                        // Layer mode depends on inherited exportLayers and isPreview as well as
                        // ExportAsLayers. In this mode nothing is drawn onto image, so it keeps
                        // only its background fill.
                        if (this.info.ExportAsLayers && (exportLayers && !isPreview))
                        {
                            Bitmap bitmap = null;
                            if (this.info.Bool2)
                            {
                                // With a shadow, the layer grows by shadowOffset on each axis. The
                                // shard and border area is painted in Color2 over a translucent
                                // black clear, leaving the shadow strip along the right and
                                // bottom.
                                bitmap = MyImage.NewImage(srcImg, (int)((shardWidth + (2f * pen.Width)) + shadowOffset), (int)((shardHeight + (2f * pen.Width)) + shadowOffset));
                            }
                            else
                            {
                                bitmap = MyImage.NewImage(srcImg, (int)(shardWidth + (2f * pen.Width)), (int)(shardHeight + (2f * pen.Width)), this.info.Color2);
                            }
                            Graphics layerGraphics = Graphics.FromImage(bitmap);
                            if (this.info.Bool2)
                            {
                                brush.Color = Color.FromArgb(50, Color.Black);
                                layerGraphics.Clear(brush.Color);
                                brush.Color = this.info.Color2;
                                layerGraphics.FillRectangle(brush, 0.0f, 0.0f, shardWidth + (2f * pen.Width), shardHeight + (2f * pen.Width));
                            }
                            // The source cell is scaled into the shard rectangle, inset by the pen
                            // width so the Color2 frame shows around it.
                            layerGraphics.DrawImage(srcImg, new Rectangle((int)pen.Width, (int)pen.Width, (int)shardWidth, (int)shardHeight), x, y, cellWidth, cellHeight, GraphicsUnit.Pixel);
                            layerGraphics.Dispose();
                            layerGraphics = null;
                            // Layer names number shards from 1 in the order they are added.
                            string name = LP.Text((int)language, LanguageItem.Shard) + (this.layerInfo.Count + 1);
                            this.layerInfo.Add(new LayerInfo(bitmap, name, shardX, shardY, angle, 100));
                        }
                        else
                        {
                            // When tilting is allowed, each shard has a fifty-fifty chance of
                            // rotating about its own centre. Only rotated shards are anti-aliased.
                            if (this.info.Bool1 && (Utility.Rand(this.rand, 2) == 0))
                            {
                                matrix.Reset();
                                matrix.RotateAt(angle, new PointF(shardX + (shardWidth / 2f), shardY + (shardHeight / 2f)));
                                graphics.Transform = matrix;
                                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                            }
                            else
                            {
                                graphics.SmoothingMode = SmoothingMode.None;
                            }
                            if (this.info.Bool2)
                            {
                                // The shadow is drawn first at the offset position, so the shard
                                // image and border painted afterwards cover its overlapping part.
                                graphics.FillRectangle(brush, new Rectangle(shardX + shadowOffset, shardY + shadowOffset, (int)shardWidth, (int)shardHeight));
                            }
                            graphics.DrawImage(srcImg, new Rectangle(shardX, shardY, (int)shardWidth, (int)shardHeight), x, y, cellWidth, cellHeight, GraphicsUnit.Pixel);
                            graphics.DrawRectangle(pen, new Rectangle(shardX, shardY, (int)shardWidth, (int)shardHeight));
                            // Resetting after each shard when tilting is allowed stops a rotation
                            // from carrying over to the next shard.
                            if (this.info.Bool1)
                            {
                                graphics.ResetTransform();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing shard is passed to MyMsgBox.ErrorBoxDev and the loop carries
                        // on with the next cell.
                        MyMsgBox.ErrorBoxDev(ex);
                    }
                }
            }
            // All drawing objects are released before the pixel pass locks the canvas.
            brush.Dispose();
            brush = null;
            pen.Dispose();
            pen = null;
            matrix.Dispose();
            matrix = null;
            graphics.Dispose();
            graphics = null;
            int width = srcImg.Width;
            int height = srcImg.Height;
            BitmapData dstData = Utility.LockBits(image, width, height);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            int rowPadding = srcData.Stride - (width * 4);
            byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
            byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
            for (int k = 0; k < height; k++)
            {
                for (int m = 0; m < width; m++)
                {
                    // Output pixels with alpha above 0x80 take the source pixel's alpha at the
                    // same position. Fainter pixels keep their own alpha.
                    if (dstPtr[3] > 0x80)
                    {
                        dstPtr[3] = srcPtr[3];
                    }
                    srcPtr += 4;
                    dstPtr += 4;
                }
                srcPtr += rowPadding;
                dstPtr += rowPadding;
            }
            Utility.UnlockBits(image, dstData);
            Utility.UnlockBits(srcImg, srcData);
            return base.ApplyBrush(srcImg, image);
        }
    }
}
