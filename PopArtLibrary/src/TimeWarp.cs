/*
 * Warps the image radially about its centre, keeping each pixel's angle and replacing its distance
 * with the square root of the MyMath.Pythagoras value times info.Int1. Apply fills a fractional
 * coordinate map and resamples with Deform.OffsetFilterAntiAlias.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using RenleZa;

namespace PopArtLibrary
{
    public class TimeWarp : Filter		// 時間歪曲
    {
        public override void Init()
        {
            effectType = EffectType.特殊_時間歪曲;
            info.Initialize(effectType, false, false, true,
                new IntParameter(Lang.設定_ゆがみ, 25, 0, 100, Lang.単位_o, ""));
        }

        public override IFilter Clone()
        {
            return base.Clone(new TimeWarp());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override int GetParamMainIndex()
        {
            return 10;
        }

        public override void SetParam(int index)
        {
            // Presets run from 2 to 40 in steps of 2; the main index 10 gives 22.
            info.Int1 = 2 + 2 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public TimeWarp()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int p = info.Int1;
            int width = srcImg.Width;
            int height = srcImg.Height;
            double[,,] dstPos = new double[width, height, 2];
            Point center = new Point();

            center.X = width / 2;
            center.Y = height / 2;

            for (int x = 0, xx, yy; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    xx = x - center.X;
                    yy = y - center.Y;

                    double a = Math.Atan2(yy, xx);
                    // With a Pythagoras value of 100 and p = 25, the source lies 10 * 25 = 250
                    // pixels from the centre at the same angle. With p = 0 every pixel maps to the
                    // centre.
                    double dist = Math.Sqrt(MyMath.Pythagoras(xx, yy)) * p;
                    double x0 = center.X + dist * Math.Cos(a);

                    // Each axis is checked on its own: an out-of-range x becomes 0 while a valid y
                    // is kept.
                    if (x0 >= 0 && x0 < width)
                    {
                        dstPos[x, y, 0] = x0;
                    }
                    else
                    {
                        dstPos[x, y, 0] = 0;
                    }

                    double y0 = center.Y + dist * Math.Sin(a);

                    if (y0 >= 0 && y0 < height)
                    {
                        dstPos[x, y, 1] = y0;
                    }
                    else
                    {
                        dstPos[x, y, 1] = 0;
                    }
                }
            }

            Bitmap dest = Deform.OffsetFilterAntiAlias(srcImg, dstPos, false);
            return ApplyBrush(srcImg, dest);
        }
    }
}
