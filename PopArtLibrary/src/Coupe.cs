/*
 * Turns an image into a tinted monochrome. Each pixel's red channel, optionally stepped down to a
 * multiple of the level, scales the three chosen color components. The tinted image then passes
 * through ApplyBrush together with the source. Parameters come either from the Init defaults or
 * from the four-value constructor.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RenleZa;

namespace PopArtLibrary
{
    public class Coupe : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Coupe;
            info.Initialize(effectType, false, false, true, 
                new IntParameter(LanguageItem.COMMON, 0, 0, 255, LanguageItem.RED, ""),
                new IntParameter(LanguageItem.COMMON, 0, 0, 255, LanguageItem.GREEN, ""),
                new IntParameter(LanguageItem.COMMON, 0, 0, 255, LanguageItem.BLUE, ""),
                new IntParameter(LanguageItem.COMMON, 0, 0, 255, LanguageItem.LEVEL, ""));
        }

        public override IFilter Clone()
        {
            return Clone(new Coupe());
        }

        public Coupe()
        {
            Init();
        }

        public Coupe(int r, int g, int b, int level)
        {
            Init();
            info.Int1 = r;
            info.Int2 = g;
            info.Int3 = b;
            info.Int4 = level;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;

            Bitmap resultImg = (Bitmap)srcImg.Clone();
            BitmapData resultData = Utility.LockBits(resultImg, w, h);
            BitmapData srcData = Utility.LockBits(srcImg, w, h, ImageLockMode.ReadOnly);
            int widthOffset = srcData.Stride - w * 4;

            int level, lv = info.Int4;

            unsafe
            {
                byte* srcPixel = (byte*)srcData.Scan0.ToPointer();
                byte* resultPixel = (byte*)resultData.Scan0.ToPointer();
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        // A level of 0 means no stepping and also avoids a division by zero.
                        // Otherwise red is floored to a multiple of the level; for example, red
                        // 200 with level 64 gives 192. Only red is read, so the source's green and
                        // blue have no effect.
                        if (lv == 0)
                            level = srcPixel[2];
                        else
                            level = srcPixel[2] / lv * lv;
                        // Each output channel is the chosen value scaled by level/255, so it never
                        // exceeds 255 and fits in a byte. With color (255,128,0) and level 192 the
                        // pixel becomes (192,96,0). Alpha keeps the value from the cloned source.
                        resultPixel[2] = (byte)(info.Int1 * level / 255);
                        resultPixel[1] = (byte)(info.Int2 * level / 255);
                        resultPixel[0] = (byte)(info.Int3 * level / 255);
                        srcPixel += 4;
                        resultPixel += 4;
                    }
                    srcPixel += widthOffset;
                    // The source padding is reused for the result, which relies on the clone
                    // having the same width and row stride.
                    resultPixel += widthOffset;
                }
            }

            Utility.UnlockBits(resultImg, resultData);
            Utility.UnlockBits(srcImg, srcData);

            return ApplyBrush(srcImg, resultImg);
        }
    }
}
