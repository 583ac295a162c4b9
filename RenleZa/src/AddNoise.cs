/*
 * Adds random per-pixel noise to a copy of a bitmap, either as separate offsets on each colour
 * channel or, in monochromatic mode, as one shared lighten-or-darken step per pixel. Init
 * registers one integer amount (default 40, range 0 to 400) and one monochromatic flag in info.
 * SetParam and GetParamName map a preset index onto those two values, and Apply reads them when it
 * walks the locked pixel data.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
    public class AddNoise : Filter
    {
        public override void Init()
        {
            effectType = EffectType.AddNoise;
            info.Initialize(effectType, true, false, true,
                new IntParameter[] { new IntParameter(LanguageItem.DESC_AmountNoise, 40, 0, 400, LanguageItem.Amount, "%")},
                new BoolParameter[] { new BoolParameter(LanguageItem.DESC_Monochromatic, false, LanguageItem.Monochromatic)});
        }

        public override IFilter Clone()
        {
            return Clone(new AddNoise());
        }

        public override int GetParamCount()
        {
            return 40;
        }

        public override int GetParamMainIndex()
        {
            return 4;
        }

        /// <summary>
        /// Maps indices 0 to 39 onto presets. index % 20 gives amounts 10 to 200 in steps of 10,
        /// and indices 20 and up turn on monochromatic mode, so index 25 gives amount 60,
        /// monochromatic. The 4 from GetParamMainIndex maps to amount 50 with colour noise.
        /// </summary>
        public override void SetParam(int index)
        {
            info.Int1 = 10 + 10 * (index % 20);
            info.Bool1 = (index >= 20);
        }

        public override string GetParamName(int language, int index)
        {
            // SetParam overwrites info's current values as a side effect before the name is built
            // from them.
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }

        public AddNoise()
        {
            Init();
        }

        /// <summary>
        /// Init runs first so its defaults exist, then the given values replace them.
        /// </summary>
        public AddNoise(int amount, bool monochromatic)
        {
            Init();
            info.Int1 = amount;
            info.Bool1 = monochromatic;
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap bm = (Bitmap)srcImg.Clone();
            BitmapData bmData = Utility.LockBits(bm, width, height);

            // The loop treats each pixel as 4 bytes and adds this row padding after finishing each
            // row.
            int offset = bmData.Stride - width * 4;
            // With amount 40, norm is 512 · 40 / 400 = 51 by integer division, so each channel
            // below gets Rand(rand, 51) minus 25.
            int norm = 512 * info.Int1 / 400;

            byte* p = (byte*)bmData.Scan0.ToPointer();
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    if (info.Bool1)
                    {
                        // One s is shared by all three channels, so they move together. With s =
                        // 0.1, a channel of 200 either darkens to 180 or lightens to 200 + 0.1 ·
                        // 55, about 205.
                        float s = Utility.Rand(rand, info.Int1) / 400.0f;
                        float s1 = 1 - s;
                        if (Utility.Rand(rand, 100) > 50)
                        {
                            p[2] = Utility.ClampToByte(s1 * p[2]);
                            p[1] = Utility.ClampToByte(s1 * p[1]);
                            p[0] = Utility.ClampToByte(s1 * p[0]);
                        }
                        else
                        {
                            p[2] = Utility.ClampToByte(p[2] + s * (255 - p[2]));
                            p[1] = Utility.ClampToByte(p[1] + s * (255 - p[1]));
                            p[0] = Utility.ClampToByte(p[0] + s * (255 - p[0]));
                        }
                    }
                    else
                    {
                        p[2] = Utility.ClampToByte(p[2] + (Utility.Rand(rand, norm) - norm / 2));
                        p[1] = Utility.ClampToByte(p[1] + (Utility.Rand(rand, norm) - norm / 2));
                        p[0] = Utility.ClampToByte(p[0] + (Utility.Rand(rand, norm) - norm / 2));
                    }

                    p += 4;
                }
                p += offset;
            }

            Utility.UnlockBits(bm, bmData);

            // The noise is built on the clone only; ApplyBrush receives both the untouched source
            // and the noisy copy, and its result is what Apply returns.
            return ApplyBrush(srcImg, bm);
        }
    }
}
