/*
 * Fills an image with a four-corner gradient: Color1 at top-left, Color2 at top-right, Color3 at
 * bottom-left and Color4 at bottom-right, blended by each pixel's position. RandomValues and
 * SetParam pick light and dark corner colors. Apply writes the gradient into a copy of the source
 * through locked bitmap data and passes both images to ApplyBrush. In GrammyArt mode only pixels
 * whose luminance is at or below the threshold get the gradient, and the rest become Color5.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenleZa
{
    public class FourColorGradient : Filter
    {
        public override void Init()
        {
            info.Initialize(effectType, false, false, true,
                new IntParameter[]
                {
                    new IntParameter(LanguageItem.DESC_Threshold, LanguageItem.Threshold, true)
                },
                new ColorParameter[]
                {
                    new ColorParameter(Color.FromArgb(255, 255, 0), LanguageItem.Color1),
                    new ColorParameter(Color.FromArgb(255, 0, 0), LanguageItem.Color2),
                    new ColorParameter(Color.FromArgb(0, 255, 255), LanguageItem.Color3),
                    new ColorParameter(Color.FromArgb(0, 0, 255), LanguageItem.Color4),
                    new ColorParameter(Color.White, LanguageItem.Color5, effectType == EffectType.FourColorGradient)
                });
        }

        public override void RandomValues()
        {
            // A coin flip decides the tones. In either branch Color1 and Color3 (the left corners)
            // share one tone and Color2 and Color4 (the right corners) share the other, so the
            // image runs dark to light horizontally or the reverse.
            if (Utility.Rand(rand, 2) == 0)
            {
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
                info.Color3 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color4 = ColorSpace.PMS.GetLightColor(rand);
            }
            else
            {
                info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                info.Color2 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color3 = ColorSpace.PMS.GetLightColor(rand);
                info.Color4 = ColorSpace.PMS.GetDarkColor(rand);
            }
        }

        public override IFilter Clone()
        {
            return Clone(new FourColorGradient(effectType));
        }

        public override int GetParamCount()
        {
            // Reports 60 presets, but SetParam ignores the index and re-randomizes, so every index
            // gives a fresh random gradient.
            return 15 * 4;
        }

        public override void SetParam(int index)
        {
            RandomValues();
        }

        public FourColorGradient(EffectType effectType)
        {
            this.effectType = effectType;
            // Init has to run after effectType is stored, because the Color5 parameter is built
            // from effectType.
            Init();
        }

        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            int threshold = info.Int1;
            // The result starts as a copy of the source so size and format match. Only bytes 0 to
            // 2 of each pixel are written later, so alpha keeps its copied value.
            Bitmap result = (Bitmap)srcImg.Clone();

            /* fast */
            System.Drawing.Imaging.BitmapData resultData = Utility.LockBits(result, width, height);
            System.Drawing.Imaging.BitmapData sourceData = Utility.LockBits(srcImg, width, height, System.Drawing.Imaging.ImageLockMode.ReadOnly);
            // Both pointers move four bytes per pixel, so offset is the padding at the end of each
            // stride row. It is taken from the source stride and applied to both buffers.
            int offset = sourceData.Stride - (width * 4);
            byte* sourcePointer = (byte*)sourceData.Scan0.ToPointer();
            byte* resultPointer = (byte*)resultData.Scan0.ToPointer();
            for (int y = 0; y < height; ++y)
            {
                // Vertical weights yy1 and yy2 always sum to hh, so row 0 gives Color1 and Color2
                // and the last row gives Color3 and Color4. For example, with height 3 and y = 1
                // both weights are 1 over 2, so a red of 255 on top and 0 below gives 127.5.
                float hh = height - 1;
                float yy1 = height - 1 - y;
                float yy2 = y;
                float left1 = (info.Color1.R * yy1 + info.Color3.R * yy2) / hh;
                float left2 = (info.Color1.G * yy1 + info.Color3.G * yy2) / hh;
                float left3 = (info.Color1.B * yy1 + info.Color3.B * yy2) / hh;
                float right1 = (info.Color2.R * yy1 + info.Color4.R * yy2) / hh;
                float right2 = (info.Color2.G * yy1 + info.Color4.G * yy2) / hh;
                float right3 = (info.Color2.B * yy1 + info.Color4.B * yy2) / hh;
                for (int x = 0; x < width; ++x)
                {
                    // The same weighting across x blends the row's left and right values, which
                    // makes the result bilinear over the four corners. Math.Min caps each channel
                    // at 255 before the byte cast.
                    float ww = width - 1;
                    float xx1 = width - 1 - x;
                    float xx2 = x;

                    if (effectType == EffectType.GrammyArt)
                    {
                        // Computes luminance from the source pixel, whose bytes are in B, G, R
                        // order, so index 2 is red.
                        int val = (int)(0.2125f * sourcePointer[2] + 0.7154f * sourcePointer[1] + 0.0721f * sourcePointer[0]);
                        resultPointer[2] = (byte)(val <= threshold ? Math.Min(255, (left1 * xx1 + right1 * xx2) / ww) : info.Color5.R);
                        resultPointer[1] = (byte)(val <= threshold ? Math.Min(255, (left2 * xx1 + right2 * xx2) / ww) : info.Color5.G);
                        resultPointer[0] = (byte)(val <= threshold ? Math.Min(255, (left3 * xx1 + right3 * xx2) / ww) : info.Color5.B);
                    }
                    else
                    {
                        resultPointer[2] = (byte)Math.Min(255, (left1 * xx1 + right1 * xx2) / ww);
                        resultPointer[1] = (byte)Math.Min(255, (left2 * xx1 + right2 * xx2) / ww);
                        resultPointer[0] = (byte)Math.Min(255, (left3 * xx1 + right3 * xx2) / ww);
                    }
                    sourcePointer += 4;
                    resultPointer += 4;
                }
                sourcePointer += offset;
                resultPointer += offset;
            }

            Utility.UnlockBits(result, resultData);
            Utility.UnlockBits(srcImg, sourceData);

            // Both locks are released before ApplyBrush receives the original and the generated
            // image.
            return ApplyBrush(srcImg, result);
        }
    }
}
