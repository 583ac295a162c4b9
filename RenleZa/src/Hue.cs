/*
 * Replaces the hue of every pixel of a clone with the single value in Int1, keeping the S and L
 * that RGB2HSL found for that pixel, then lets ApplyBrush combine the clone with the original.
 * Presets step the hue in tens.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ColorSpace;

namespace RenleZa
{
    public class Hue : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Hue;
            info.Initialize(effectType, false, false, true, new IntParameter(LanguageItem.DESC_HueShift, 0, 0, 360, LanguageItem.Hue, ""));
        }

        public override IFilter Clone()
        {
            return Clone(new Hue());
        }

        public override int GetParamCount()
        {
            return 37;
        }

        public override void SetParam(int index)
        {
            // Indexes 0..36 give hues 0, 10, ..., 360.
            info.Int1 = 10 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Hue()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap img = (Bitmap)srcImg.Clone();
            BitmapData imgData = Utility.LockBits(img, width, height);
            // Bytes of row padding to skip after each row of four-byte pixels.
            int offset = imgData.Stride - width * 4;
            unsafe
            {
                byte* scan0 = (byte*)imgData.Scan0.ToPointer();
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Pixels are read as blue, green, red at offsets 0, 1, 2; the fourth byte
                        // is never written.
                        HSL hsl = ColorSpaceConverter.RGB2HSL(scan0[2], scan0[1], scan0[0]);
                        // Assigns rather than adds, so with Int1 = 120 a reddish and a bluish
                        // pixel both come out with hue 120.
                        hsl.H = info.Int1;
                        RGB rgb = ColorSpaceConverter.HSL2RGB(hsl);
                        scan0[2] = rgb.Red;
                        scan0[1] = rgb.Green;
                        scan0[0] = rgb.Blue;
                        scan0 += 4;
                    }
                    scan0 += offset;
                }
            }
            Utility.UnlockBits(img, imgData);
            return ApplyBrush(srcImg, img);
        }
    }
}
