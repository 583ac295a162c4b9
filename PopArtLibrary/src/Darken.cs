/*
 * Scales the colour channels of a copy of the image in place through locked bitmap memory, so the
 * source stays untouched and the alpha byte is never written.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Darkens every colour channel by Int1 of 255: 60 keeps 195/255 of each channel.
    /// </summary>
    public class Darken : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Darken;
            info.Initialize(effectType, true, false, true, new IntParameter(LanguageItem.Amount, 64, 0, 255, LanguageItem.Amount));
        }

        public override IFilter Clone() { return base.Clone(new Darken()); }

        public Darken() { Init(); }

        public Darken(int amount)
        {
            Init();
            info.Int1 = amount;
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            // keep is what each channel retains out of 255: amount 0 leaves the image as it is,
            // 255 turns every pixel black.
            int width = srcImg.Width, height = srcImg.Height, keep = 255 - info.Int1;
            Bitmap dstImg = MyImage.Clone(srcImg);
            BitmapData data = Utility.LockBits(dstImg, width, height);
            for (int y = 0; y < height; y++)
            {
                // Rows start Stride bytes apart, so each row's pointer is computed from Scan0
                // rather than carried on from the last row.
                byte* p = (byte*)data.Scan0 + y * data.Stride;
                for (int x = 0; x < width; x++, p += 4)
                {
                    // Multiplying before dividing in integers truncates: with keep 195, a channel
                    // of 200 becomes 39000 / 255 = 152.
                    p[B] = (byte)(p[B] * keep / 255);
                    p[G] = (byte)(p[G] * keep / 255);
                    p[R] = (byte)(p[R] * keep / 255);
                }
            }
            Utility.UnlockBits(dstImg, data);
            return dstImg;
        }
    }
}
