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
            this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.Patches, 0x10, 2, 50, LanguageItem.Count, ""), new IntParameter(LanguageItem.Distance, 60, 0, 100, LanguageItem.Percent, "px"), null, null, new BoolParameter(LanguageItem.BreakPatches, true, LanguageItem.BreakPatchesToolTip), new BoolParameter(LanguageItem.Shadow, true, LanguageItem.ShadowToolTip), new BoolParameter(LanguageItem.WhiteSpace, false, LanguageItem.WhiteSpaceToolTip), null, new ColorParameter(LanguageItem.BackColor, Color.White, LanguageItem.BackColorToolTip), new ColorParameter(LanguageItem.BorderColor, Color.White, LanguageItem.BorderColorToolTip), null, null, null);
            this.info.ExportAsLayers = true;
        }

        /// <summary>
        /// RandomValues Method
        /// </summary>
        public override void RandomValues()
        {
            base.RandomValues();
            this.info.Int1 = Utility.Rand(this.rand, 5, 0x15);
            this.info.Int2 = Utility.Rand(this.rand, 20, 0x51);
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
            this.info.Int1 = 5 + index;
        }

        /// <summary>
        /// GetParamName Method
        /// </summary>
        public override string GetParamName(int language, int index)
        {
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
            this.layerInfo.Clear();
            int num = this.info.Int1;
            int num2 = this.info.Int2;
            // Cell size of the num-by-num grid each shard is taken from.
            float num3 = ((float)srcImg.Width) / ((float)num);
            float num4 = ((float)srcImg.Height) / ((float)num);
            // Shard size scales with Int2: Distance 0 gives one sixth of a cell, 100 gives a full
            // cell. Example: cell 120 and Int2 60 gives 80.
            float num5 = (num3 * (20 + num2)) / 120f;
            float num6 = (num4 * (20 + num2)) / 120f;
            // Shadow offset, a tenth of the smaller shard side but at least 4 pixels; the border
            // pen is a third of it, at least 1.
            int num7 = (int)Math.Max((float)4f, (Math.Min(num5, num6) / 10f));
            Bitmap image = info.Bool3 ? MyImage.NewImage(srcImg) : MyImage.NewImage(srcImg, info.Color1);
            Graphics graphics = Graphics.FromImage(image);
            graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            float x = 0f;
            float y = 0f;
            float num12 = 0f;
            // Margin that centres a shard inside its cell before the random jitter.
            float num13 = (num3 - num5) / 2f;
            float num14 = (num4 - num6) / 2f;
            SolidBrush brush = new SolidBrush(Color.FromArgb(50, Color.Black));
            Pen pen = new Pen(this.info.Color2, (float)Math.Max(1, (int)(num7 / 3)));
            Matrix matrix = new Matrix();
            for (int i = 0; i < num; i++)
            {
                x = i * num3;
                num12 = (i * num3) + num13;
                for (int j = 0; j < num; j++)
                {
                    try
                    {
                        y = j * num4;
                        float num16 = (j * num4) + num14;
                        // Distance of this cell from the grid centre, in cells; it drives both
                        // enlargement and rotation.
                        float num17 = Math.Abs((int)(num / 2) - i);
                        float num18 = Math.Abs((int)(num / 2) - j);
                        // Normaliser equal to (num/2)^4, so a corner cell at most doubles the base
                        // size before the random part.
                        float num19 = (num * num) * num * num / 16f;
                        // Shards grow towards the corners plus a random amount up to the base
                        // size; height keeps the cell aspect ratio.
                        float num20 = num5 + ((((num5 * num17) * num17) * num18) * num18 / num19) + Utility.Rand(this.rand, (int)num5);
                        float num21 = (num20 * num6) / num5;
                        int num22 = (int)((num12 - (num20 / 4f)) + Utility.Rand(this.rand, (int)(num20 / 2f)));
                        int num23 = (int)((num16 - (num21 / 2f)) + Utility.Rand(this.rand, (int)(num21 / 2f)));
                        // Rotation in degrees is random within plus or minus the product of the
                        // two distances, so centre row and column never rotate.
                        float num24 = ((-num17 * num18) + Utility.Rand(this.rand, (int)((2f * num17) * num18)));
                        // When exporting, each shard becomes its own layer with position and
                        // angle, and nothing is drawn into the flattened image.
                        if (this.info.ExportAsLayers && (exportLayers && !isPreview))
                        {
                            Bitmap bitmap = null;
                            if (this.info.Bool2)
                            {
                                // With shadow on, the layer is enlarged by the shadow offset so
                                // the shadow has room.
                                bitmap = MyImage.NewImage(srcImg, (int)((num20 + (2f * pen.Width)) + num7), (int)((num21 + (2f * pen.Width)) + num7));
                            }
                            else
                            {
                                bitmap = MyImage.NewImage(srcImg, (int)(num20 + (2f * pen.Width)), (int)(num21 + (2f * pen.Width)), this.info.Color2);
                            }
                            Graphics graphics2 = Graphics.FromImage(bitmap);
                            if (this.info.Bool2)
                            {
                                brush.Color = Color.FromArgb(50, Color.Black);
                                graphics2.Clear(brush.Color);
                                brush.Color = this.info.Color2;
                                graphics2.FillRectangle(brush, 0.0f, 0.0f, num20 + (2f * pen.Width), num21 + (2f * pen.Width));
                            }
                            graphics2.DrawImage(srcImg, new Rectangle((int)pen.Width, (int)pen.Width, (int)num20, (int)num21), x, y, num3, num4, GraphicsUnit.Pixel);
                            graphics2.Dispose();
                            graphics2 = null;
                            List<LayerInfo> list = this.layerInfo;
                            Bitmap img = bitmap;
                            string name = LP.Text((int)language, LanguageItem.Shard) + (this.layerInfo.Count + 1);
                            list.Add(new LayerInfo(img, name, num22, num23, num24, 100));
                        }
                        else
                        {
                            // Only about half the shards are rotated when BreakPatches is set; the
                            // transform is reset after each drawn shard.
                            if (this.info.Bool1 && (Utility.Rand(this.rand, 2) == 0))
                            {
                                matrix.Reset();
                                matrix.RotateAt(num24, new PointF(num22 + (num20 / 2f), num23 + (num21 / 2f)));
                                graphics.Transform = matrix;
                                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                            }
                            else
                            {
                                graphics.SmoothingMode = SmoothingMode.None;
                            }
                            if (this.info.Bool2)
                            {
                                // Shadow is drawn first, offset down and right, so the shard
                                // covers most of it.
                                graphics.FillRectangle(brush, new Rectangle(num22 + num7, num23 + num7, (int)num20, (int)num21));
                            }
                            graphics.DrawImage(srcImg, new Rectangle(num22, num23, (int)num20, (int)num21), x, y, num3, num4, GraphicsUnit.Pixel);
                            graphics.DrawRectangle(pen, new Rectangle(num22, num23, (int)num20, (int)num21));
                            if (this.info.Bool1)
                            {
                                graphics.ResetTransform();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MyMsgBox.ErrorBoxDev(ex);
                    }
                }
            }
            brush.Dispose();
            brush = null;
            pen.Dispose();
            pen = null;
            matrix.Dispose();
            matrix = null;
            graphics.Dispose();
            graphics = null;
            int num25 = srcImg.Width;
            int num26 = srcImg.Height;
            BitmapData dstData = Utility.LockBits(image, num25, num26);
            BitmapData srcData = Utility.LockBits(srcImg, num25, num26, ImageLockMode.ReadOnly);
            int num27 = srcData.Stride - (num25 * 4);
            byte* numPtr = (byte*)srcData.Scan0.ToPointer();
            byte* numPtr2 = (byte*)dstData.Scan0.ToPointer();
            // Where the result is mostly opaque, restore the source alpha so transparent areas of
            // the original stay transparent in the shards.
            for (int k = 0; k < num26; k++)
            {
                for (int m = 0; m < num25; m++)
                {
                    if (numPtr2[3] > 0x80)
                    {
                        numPtr2[3] = numPtr[3];
                    }
                    numPtr += 4;
                    numPtr2 += 4;
                }
                numPtr += num27;
                // Both bitmaps share size and 32-bit format, so the source row padding is used for
                // the destination too.
                numPtr2 += num27;
            }
            Utility.UnlockBits(image, dstData);
            Utility.UnlockBits(srcImg, srcData);
            return base.ApplyBrush(srcImg, image);
        }
    }
}
