/*
 * Applies a radial ripple: each output pixel is sampled from a point on its own line to the
 * centre, at a distance that oscillates with a sine of the radius. info.Int1 sets the wavelength
 * in tenths, and the presets step it from 1 to 20. Apply walks the locked destination and has
 * ClampBicubic read the source at the computed coordinates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using RenleZa;

namespace PopArtLibrary
{
    public class Ripple : Filter
    {
        public override void Init()
        {
            effectType = EffectType.特殊_波紋;
            info.Initialize(effectType, false, false, true, new IntParameter(Lang.設定_波長, 50, 1, 200, Lang.単位_f, ""));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Ripple());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Twenty presets, Int1 = 1..20, meaning wavelengths 0.1 to 2.0, all below the default
            // of 50 (5.0).
            info.Int1 = 1 + index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Ripple()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;
            double xCoor, yCoor;
            double cx = w / 2F, cy = h / 2F, wl = info.Int1 / 10.0;

            //  Lock the output bitmap data
            Bitmap result = (Bitmap)srcImg.Clone();
            BitmapData dstData = Utility.LockBits(result, w, h);

            //  Get the source image data
            BitmapData srcData = Utility.LockBits(srcImg, w, h, ImageLockMode.ReadOnly);

            int srcOffset = srcData.Stride - w * 4;

            unsafe
            {
                //  Do the processing
                byte* src = (byte*)srcData.Scan0.ToPointer();
                byte* srcxy = src;
                byte* dst = (byte*)dstData.Scan0.ToPointer();

                for (int y = 0; y < h; y++)
                {
                    double ty = y - cy;

                    for (int x = 0; x < w; x++)
                    {
                        double tx = x - cx;
                        // The radius is offset by 1 and raised to at least wl, which keeps r / wl
                        // and a / r away from division by zero.
                        double r = 1 + MyMath.Pythagoras(tx, ty);
                        if (r < wl) r = wl;
                        // With wl = 5 and r = 20, sin(4) is about -0.757, so a is about 16.2 and c
                        // about 0.81: the sample is taken 81% of the way out.
                        double a = r + wl * Math.Sin(r / wl);
                        // Capped at 1, so each sample comes from the same point or closer to the
                        // centre, never farther out.
                        double c = Math.Min(1, Math.Abs(a / r));

                        xCoor = cx + tx * c;
                        // A coordinate outside the image falls back to the pixel's own position on
                        // that axis.
                        if (xCoor < 0 || xCoor >= w) xCoor = x;
                        yCoor = cy + ty * c;
                        if (yCoor < 0 || yCoor >= h) yCoor = y;

                        // ClampBicubic receives the current destination pointer together with the
                        // source base pointer and stride.
                        ClampBicubic(w, h, xCoor, yCoor, dst, src, srcData.Stride);

                        srcxy += 4 + srcOffset;
                        dst += 4 + srcOffset;
                    }
                }
            }

            Utility.UnlockBits(result, dstData);
            Utility.UnlockBits(srcImg, srcData);

            return ApplyBrush(srcImg, result);
        }
    }
}
