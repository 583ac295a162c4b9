namespace PopArtLibrary
{
    using RenleZa;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Bulge Class
    /// </summary>
    public class Bulge : Filter
    {
        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            base.effectType = EffectType.Bulge;
            this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.Scale, 50, -200, 100, LanguageItem.Index, ""));
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override IFilter Clone()
        {
            return this.Clone(new Bulge());
        }

        /// <summary>
        /// GetEffectBrushType
        /// </summary>
        public override EffectBrushType GetEffectBrushType()
        {
            return EffectBrushType.Centered;
        }

        /// <summary>
        /// GetParamCount method
        /// </summary>
        public override int GetParamCount()
        {
            return 20;
        }

        /// <summary>
        /// GetParamMainIndex Method
        /// </summary>
        public override int GetParamMainIndex()
        {
            return 0x10;
        }

        /// <summary>
        /// SetParam Method
        /// </summary>
        public override void SetParam(int index)
        {
            this.info.Int1 = -200 + (15 * index);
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
        /// Bulge
        /// </summary>
        public Bulge()
        {
            this.Init();
        }

        /// <summary>
        /// Apply Method
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            double[,,] offset = new double[width, height, 2];
            double num3 = ((double)width) / 2.0;
            double num4 = ((double)height) / 2.0;
            // Effect radius is the inscribed circle; pixels outside it map to themselves.
            double v = Math.Min(num3, num4);
            // Scale runs from -200 to 100 percent, so the factor is -2 to 1; positive values pull
            // samples from the centre to bulge, negative values push out to pinch.
            double num6 = info.Int1 / 100.0;
            for (int i = 0; i < width; i++)
            {
                double num8 = i - num3;
                for (int j = 0; j < height; j++)
                {
                    double num10;
                    double num11;
                    double num12 = j - num4;
                    double a = MyMath.Pythagoras(num8, num12);
                    // One at the centre, zero at the radius; squared below so the distortion fades
                    // smoothly to nothing at the edge.
                    double num14 = 1.0 - (a / v);
                    if (num14 > 0.0)
                    {
                        // Example: factor 0.5 at the centre samples at half distance, doubling the
                        // centre.
                        double num15 = 1.0 - ((num6 * num14) * num14);
                        num10 = num3 + (num8 * num15);
                        num11 = num4 + (num12 * num15);
                    }
                    else
                    {
                        num10 = i;
                        num11 = j;
                    }
                    // Source coordinates are clamped into the image, since a strong pinch can
                    // reach outside it.
                    if (num10 < 0.0)
                    {
                        num10 = 0.0;
                    }
                    if (num11 < 0.0)
                    {
                        num11 = 0.0;
                    }
                    if (num10 >= width)
                    {
                        num10 = width - 1;
                    }
                    if (num11 >= height)
                    {
                        num11 = height - 1;
                    }
                    offset[i, j, 0] = num10;
                    offset[i, j, 1] = num11;
                }
            }
            return base.ApplyBrush(srcImg, Deform.OffsetFilterAntiAlias(srcImg, offset, InterpolationMode.Bicubic, false));
        }
    }
}
