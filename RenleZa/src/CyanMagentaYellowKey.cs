/*
 * Shifts each pixel's cyan, magenta, yellow and key components by signed percentages, converting
 * every pixel from RGB to CMYK and back. The four percentages sit in Int1 to Int4 of info, each
 * limited to -100 to 100 by Init. SetParam builds 36 presets that each move one of the first three
 * components, and GetParamName names a preset by applying it to info, so it overwrites the current
 * settings. Apply works on a locked copy of the source and hands the source and the copy to
 * ApplyBrush.
 */
using ColorSpace;
using System.Drawing;
using System.Drawing.Imaging;
namespace RenleZa
{
    public class CyanMagentaYellowKey : Filter
    {
        public override void Init()
        {
            effectType = EffectType.CyanMagentaYellowKey;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_RGBCMYK, 0, -100, 100, LanguageItem.Cyan, "%", false, Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 255)),
                new IntParameter(LanguageItem.DESC_RGBCMYK, 0, -100, 100, LanguageItem.Magenta, "%", false, Color.FromArgb(0, 255, 0), Color.FromArgb(255, 0, 255)),
                new IntParameter(LanguageItem.DESC_RGBCMYK, 0, -100, 100, LanguageItem.Yellow, "%", false, Color.FromArgb(0, 0, 255), Color.FromArgb(255, 255, 0)),
                new IntParameter(LanguageItem.DESC_RGBCMYK, 0, -100, 100, LanguageItem.CmykKey, "%", false, Color.White, Color.Black)
            );
        }

        public override void RandomValues()
        {
            // Only the first three components are randomized; Int4 keeps its value.
            info.Int1 = -100 + Utility.Rand(rand, 201);
            info.Int2 = -100 + Utility.Rand(rand, 201);
            info.Int3 = -100 + Utility.Rand(rand, 201);
        }

        public override IFilter Clone()
        {
            return Clone(new CyanMagentaYellowKey());
        }

        public override int GetParamCount()
        {
            return 36;
        }

        public override void SetParam(int index)
        {
            // Each block of 12 presets steps one component from -60 to 50 in steps of 10; index 7
            // gives cyan 10, index 19 gives magenta 10.
            if (index < 12)
            {
                info.Int1 = -60 + 10 * index;
                info.Int2 = 0;
                info.Int3 = 0;
            }
            else if (index < 24)
            {
                info.Int1 = 0;
                info.Int2 = -60 + 10 * (index - 12);
                info.Int3 = 0;
            }
            else
            {
                info.Int1 = 0;
                info.Int2 = 0;
                info.Int3 = -60 + 10 * (index - 24);
            }
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt123(language);
        }

        public CyanMagentaYellowKey()
        {
            Init();
        }

        /// <summary>
        /// The four arguments go into Int1 to Int4 in order.
        /// </summary>
        public CyanMagentaYellowKey(int r, int g, int b, int a)
        {
            Init();
            info.Int1 = r;
            info.Int2 = g;
            info.Int3 = b;
            info.Int4 = a;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width, height = srcImg.Height;
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            BitmapData dstData = Utility.LockBits(dstImg, width, height);
            // The bytes left over at the end of each row after four bytes per pixel, skipped
            // before the next row starts.
            int dstOffset = dstData.Stride - width * 4;

            unsafe
            {
                byte* dst = (byte*)dstData.Scan0.ToPointer();

                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        ColorSpace.CMYK cmyk = ColorSpaceConverter.RGB2CMYK(dst[R], dst[G], dst[B]);

                        // A negative percentage scales the component toward 0 and a positive one
                        // moves it toward 1 by that share of the remaining room, so with C = 0.4,
                        // +50 gives 0.7 and -50 gives 0.2; inside -100 to 100 the result stays
                        // between 0 and 1.
                        if (info.Int1 < 0) cmyk.C += cmyk.C * info.Int1 / 100.0;
                        else if (info.Int1 > 0) cmyk.C += ((1 - cmyk.C) * info.Int1) / 100.0;

                        if (info.Int2 < 0) cmyk.M += cmyk.M * info.Int2 / 100.0;
                        else if (info.Int2 > 0) cmyk.M += ((1 - cmyk.M) * info.Int2) / 100.0;

                        if (info.Int3 < 0) cmyk.Y += cmyk.Y * info.Int3 / 100.0;
                        else if (info.Int3 > 0) cmyk.Y += ((1 - cmyk.Y) * info.Int3) / 100.0;

                        if (info.Int4 < 0) cmyk.K += cmyk.K * info.Int4 / 100.0;
                        else if (info.Int4 > 0) cmyk.K += ((1 - cmyk.K) * info.Int4) / 100.0;

                        Color rgb = ColorSpaceConverter.CMYK2RGB(cmyk);
                        dst[R] = rgb.R;
                        dst[G] = rgb.G;
                        dst[B] = rgb.B;

                        dst += 4;
                    }
                    dst += dstOffset;
                }
            }

            Utility.UnlockBits(dstImg, dstData);

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
