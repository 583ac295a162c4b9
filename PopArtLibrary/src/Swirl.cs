/*
 * Twists the image about its centre inside a circle whose radius is half the smaller dimension.
 * Each pixel's position is rotated by an angle that fades to zero at the rim, and pixels outside
 * the circle keep their own position. Apply builds the map and resamples with
 * Deform.OffsetFilterAntiAlias.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using RenleZa;

namespace PopArtLibrary
{
    public class Swirl : Filter
    {
        public override void Init()
        {
            effectType = EffectType.特殊_渦;
            info.Initialize(effectType, false, false, true,
                new IntParameter(Lang.設定_ねじれ, 90, 0, 360, Lang.単位_d, ""));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Swirl());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Presets run from 5 to 81 degrees in steps of 4.
            info.Int1 = 5 + 4 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Swirl()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // A zero twist returns a plain copy without ApplyBrush.
            if (info.Int1 == 0) return (Bitmap)srcImg.Clone();

            int width = srcImg.Width;
            int height = srcImg.Height;
            double[,,] dstPos = new double[width, height, 2];
            double dstX, dstY;
            double centerX = width / 2.0, centerY = height / 2.0;
            double halfSize = Math.Min(centerX, centerY);
            // Degrees converted to radians.
            double angle = info.Int1 * 2.0 * Math.PI / 360;

            for (int x = 0; x < width; x++)
            {
                double dx = x - centerX;

                for (int y = 0; y < height; y++)
                {
                    double dy = y - centerY;
                    double distance = MyMath.Pythagoras(dx, dy);
                    double a = Math.Atan2(dy, dx);
                    // s falls from 1 at the centre to 0 at the rim, and the rotation is angle *
                    // s². At 90 degrees a pixel halfway out turns by 22.5 degrees, and the twist
                    // meets the untouched area without a jump.
                    double s = 1 - distance / halfSize;

                    if (s > 0)
                    {
                        double sAngle = angle * s * s;
                        dstX = centerX + distance * Math.Cos(a + sAngle);
                        dstY = centerY + distance * Math.Sin(a + sAngle);
                    }
                    else
                    {
                        dstX = x;
                        dstY = y;
                    }

                    // Clamping keeps every map entry inside the image.
                    if (dstX < 0) dstX = 0;
                    if (dstY < 0) dstY = 0;
                    if (dstX >= width) dstX = width - 1;
                    if (dstY >= height) dstY = height - 1;

                    dstPos[x, y, 0] = dstX;
                    dstPos[x, y, 1] = dstY;
                }
            }

            Bitmap dest = Deform.OffsetFilterAntiAlias(srcImg, dstPos, false);
            return ApplyBrush(srcImg, dest);
        }
    }
}
