/*
 * Warps the image radially about its centre, keeping each pixel's angle and raising its relative
 * distance to a power set by info.Int1. Apply fills a fractional source-coordinate map for every
 * pixel and resamples with Deform.OffsetFilterAntiAlias.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using RenleZa;

namespace PopArtLibrary
{
    public class Sphere : Filter		// 球面
    {
        public override void Init()
        {
            effectType = EffectType.特殊_球面;
            info.Initialize(effectType, false, false, true,
                new IntParameter(Lang.設定_ゆがみ, 1, 0, 100, Lang.単位_p, ""));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Sphere());
        }

        public Sphere()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            double[,,] dstPos = new double[width, height, 2];
            double srcXDbl, srcYDbl;
            Point center = new Point();
            int distX, distY;
            double pX, pY, distSqrd;

            center.X = width / 2;
            center.Y = height / 2;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    distX = x - center.X;
                    distY = y - center.Y;
                    // The centre is rounded down for odd sizes: an image 101 pixels wide has
                    // center.X = 50.
                    pX = Math.Atan2(distY, distX);
                    distSqrd = MyMath.Pythagoras(distX, distY);
                    // The source radius is the distance, relative to the larger half-size, raised to
                    // the power 1 + distortion (the square at the default 1, the distance itself at
                    // 0). At distance equal to that half-size the pixel maps to itself, points
                    // inside are pulled toward the centre and points outside are pushed out.
                    pY = Math.Pow(distSqrd / Math.Max(center.X, center.Y), 1 + info.Int1) * Math.Max(center.X, center.Y);
                    // With a centre of (100, 100), Int1 = 1 and a Pythagoras value of 50, pY = (50
                    // / 100)^2 * 100 = 25.
                    srcXDbl = center.X + pY * Math.Cos(pX);
                    if (srcXDbl >= 0 && srcXDbl < width)
                    {
                        dstPos[x, y, 0] = srcXDbl;
                    }
                    else
                    {
                        // A coordinate off the image on either axis sets both map entries to 0,
                        // the top-left corner, and skips the rest of the pixel.
                        dstPos[x, y, 0] = dstPos[x, y, 1] = 0;
                        continue;
                    }
                    srcYDbl = center.Y + pY * Math.Sin(pX);
                    if (srcYDbl >= 0 && srcYDbl < height && srcXDbl >= 0 && srcXDbl < width)
                    {
                        dstPos[x, y, 1] = srcYDbl;
                    }
                    else
                    {
                        dstPos[x, y, 0] = dstPos[x, y, 1] = 0;
                        continue;
                    }
                }
            }

            Bitmap dest = Deform.OffsetFilterAntiAlias(srcImg, dstPos, false);
            return ApplyBrush(srcImg, dest);
        }
    }
}
