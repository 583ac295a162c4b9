/*
 * Produces a curled-page distortion by computing, for each output pixel, a polar source position
 * whose radius is stretched most along one diagonal axis. The coordinates go into an offset table
 * that Deform.OffsetFilterAntiAlias samples before ApplyBrush. Int1 sets the strength, and zero
 * returns a plain copy.
 */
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
            // The 20 presets run Int1 from 10 to 86 in steps of 4.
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
            // A zero strength maps every pixel to itself, so a clone is returned without building
            // the table.
            if (info.Int1 == 0)
            {
                return (Bitmap)srcImg.Clone();
            }
            int width = srcImg.Width;
            int height = srcImg.Height;
            double[,,] offset = new double[width, height, 2];
            Point center = default(Point);
            center.X = width / 2;
            center.Y = height / 2;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    int dx = i - center.X;
                    int dy = j - center.Y;
                    double angle = Math.Atan2(dy, dx);
                    double distance = MyMath.Pythagoras(dx, dy);
                    // The weight is the cosine of the angle measured from π/4. Its square is 1
                    // along that diagonal and its opposite, and 0 along the perpendicular
                    // diagonal.
                    double weight = Math.Cos(angle - 0.78539816339744828);
                    // The source radius grows by Int1 percent times the squared weight. For
                    // example, Int1 50 on the π/4 diagonal samples at 1.5 times the distance, so
                    // content there is pulled in from farther out.
                    double radius = distance + (((info.Int1 * distance) * weight) * weight / 100.0);
                    double srcX = center.X + (radius * Math.Cos(angle));
                    if ((srcX >= 0.0) && (srcX < width))
                    {
                        offset[i, j, 0] = srcX;
                    }
                    else
                    {
                        // If either source coordinate falls outside the bitmap, both are set to 0,
                        // so that output pixel samples the top-left corner.
                        offset[i, j, 0] = offset[i, j, 1] = 0.0;
                    }
                    double srcY = center.Y + (radius * Math.Sin(angle));
                    if (((srcY >= 0.0) && (srcY < height)) && ((srcX >= 0.0) && (srcX < width)))
                    {
                        offset[i, j, 1] = srcY;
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
