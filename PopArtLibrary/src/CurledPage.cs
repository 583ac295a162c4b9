namespace PopArtLibrary
{
    using RenleZa;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// CurledPage Class
    /// </summary>
    public class CurledPage : Filter
    {
        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            base.effectType = EffectType.CurledPage;
            this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.Size, 50, 0, 100, LanguageItem.Amount, "%"));
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override IFilter Clone()
        {
            return this.Clone(new CurledPage());
        }

        /// <summary>
        /// GetParamCount
        /// </summary>
        public override int GetParamCount()
        {
            return 20;
        }

        /// <summary>
        /// SetParam Method
        /// </summary>
        public override void SetParam(int index)
        {
            this.info.Int1 = 10 + (4 * index);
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
        /// CurledPage Constructor
        /// </summary>
        public CurledPage()
        {
            this.Init();
        }

        /// <summary>
        /// Apply Filter
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Size 0 leaves the image unchanged, so a plain copy is returned.
            if (info.Int1 == 0)
            {
                return (Bitmap)srcImg.Clone();
            }
            int width = srcImg.Width;
            int height = srcImg.Height;
            double[,,] offset = new double[width, height, 2];
            Point point = default(Point);
            point.X = width / 2;
            point.Y = height / 2;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    int num3 = i - point.X;
                    int num4 = j - point.Y;
                    double num5 = Math.Atan2(num4, num3);
                    double a = MyMath.Pythagoras(num3, num4);
                    // Distortion is strongest along the 45-degree diagonal and zero at right
                    // angles to it, curling one corner pair.
                    double num7 = Math.Cos(num5 - 0.78539816339744828);
                    // Radius grows by up to Int1 percent. Example: size 50 on the diagonal samples
                    // at 1.5 times the distance.
                    double num8 = a + (((info.Int1 * a) * num7) * num7 / 100.0);
                    double num9 = point.X + (num8 * Math.Cos(num5));
                    // Samples outside the image map to the top-left pixel for both coordinates, so
                    // curled-away areas take that colour.
                    if ((num9 >= 0.0) && (num9 < width))
                    {
                        offset[i, j, 0] = num9;
                    }
                    else
                    {
                        offset[i, j, 0] = offset[i, j, 1] = 0.0;
                    }
                    double num10 = point.Y + (num8 * Math.Sin(num5));
                    if (((num10 >= 0.0) && (num10 < height)) && ((num9 >= 0.0) && (num9 < width)))
                    {
                        offset[i, j, 1] = num10;
                    }
                    else
                    {
                        offset[i, j, 0] = offset[i, j, 1] = 0.0;
                    }
                }
            }
            return base.ApplyBrush(srcImg, Deform.OffsetFilterAntiAlias(srcImg, offset, true));
        }
    }
}
