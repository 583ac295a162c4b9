/*
 * Magnifies or pinches the centre of the image by building a per-pixel table of source coordinates
 * and handing it to Deform.OffsetFilterAntiAlias with bicubic interpolation. The effect stays
 * inside a circle whose radius is half the shorter side, and its strength is set by Int1. The
 * presets and labels come from SetParam and GetParamName, which write Int1 on the shared info.
 */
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
            // Preset 16 is the main one and corresponds to Int1 = -200 + 15*16 = 40.
            return 0x10;
        }

        /// <summary>
        /// SetParam Method
        /// </summary>
        public override void SetParam(int index)
        {
            // The 20 presets span Int1 from -200 (index 0) to 85 (index 19) in steps of 15.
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
            double centreX = ((double)width) / 2.0;
            double centreY = ((double)height) / 2.0;
            double radius = Math.Min(centreX, centreY);
            double factor = info.Int1 / 100.0;
            for (int i = 0; i < width; i++)
            {
                double dx = i - centreX;
                for (int j = 0; j < height; j++)
                {
                    double srcX;
                    double srcY;
                    double dy = j - centreY;
                    double distance = MyMath.Pythagoras(dx, dy);
                    // falloff is 1 at the centre and drops to 0 at the circle's edge. Pixels at or
                    // beyond the edge map to themselves.
                    double falloff = 1.0 - (distance / radius);
                    if (falloff > 0.0)
                    {
                        // A positive factor samples closer to the centre (magnify), and a negative
                        // one samples farther out (pinch). For example, Int1 50 at half the radius
                        // gives falloff 0.5 and scale 1 - 0.5*0.25 = 0.875.
                        double scale = 1.0 - ((factor * falloff) * falloff);
                        srcX = centreX + (dx * scale);
                        srcY = centreY + (dy * scale);
                    }
                    else
                    {
                        srcX = i;
                        srcY = j;
                    }
                    // Source coordinates are clamped into the bitmap, so strong negative factors
                    // repeat the edge pixels instead of reading outside the image.
                    if (srcX < 0.0)
                    {
                        srcX = 0.0;
                    }
                    if (srcY < 0.0)
                    {
                        srcY = 0.0;
                    }
                    if (srcX >= width)
                    {
                        srcX = width - 1;
                    }
                    if (srcY >= height)
                    {
                        srcY = height - 1;
                    }
                    // Entries 0 and 1 hold the source x and y for output pixel (i, j).
                    offset[i, j, 0] = srcX;
                    offset[i, j, 1] = srcY;
                }
            }
            return base.ApplyBrush(srcImg, Deform.OffsetFilterAntiAlias(srcImg, offset, InterpolationMode.Bicubic, false));
        }
    }
}
