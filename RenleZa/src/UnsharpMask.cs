/*
 * Serves three effect types that share one pipeline. The source is blurred by GaussianBlur with
 * radius Int2, and each pixel is rebuilt from the source and blurred bytes: UnsharpMask subtracts
 * the blur, while Glow and NeonGlow add it. NeonGlow first replaces the source with a
 * colour-tinted negative from FilterNeonGlow, so every later step works on that image. With Bool1
 * set, only the brightness of the result is kept and the source's hue and saturation are restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ColorSpace;

namespace RenleZa
{
    public class UnsharpMask : Filter
    {
        private GaussianBlur gaussianBlur = new GaussianBlur();

        public override void Init()
        {
            // Depends on effectType being set before Init, as the constructor does; the two glow
            // types get a larger default radius and a colour parameter.
            if (effectType == EffectType.Glow || effectType == EffectType.NeonGlow)
            {
                info.Initialize(effectType, false, false, true,
                    new IntParameter[] {
                    new IntParameter(LanguageItem.DESC_StrengthFilter, 20, 0, 100, LanguageItem.Amount, ""),
                    new IntParameter(LanguageItem.DESC_USMRadius, 140, 5, 200, LanguageItem.Radius, "px", true),
                    new IntParameter(LanguageItem.DESC_USMThreshold, 0, 0, 100, LanguageItem.Threshold2, "", true) },
                    new BoolParameter[] { new BoolParameter(LanguageItem.DESC_LuminanceOnly, false, LanguageItem.LuminanceOnly, true) },
                    new ColorParameter[] { new ColorParameter(Color.BlueViolet, LanguageItem.Color, !(effectType == EffectType.NeonGlow)) });
            }
            else
            {
                info.Initialize(effectType, false, false, true,
                    new IntParameter[] {
                    new IntParameter(LanguageItem.DESC_USMAmount, 20, 0, 100, LanguageItem.Amount, ""),
                    new IntParameter(LanguageItem.DESC_USMRadius, 60, 5, 200, LanguageItem.Radius, "px"),
                    new IntParameter(LanguageItem.DESC_USMThreshold, 0, 0, 100, LanguageItem.Threshold2, "") },
                    new BoolParameter[] { new BoolParameter(LanguageItem.DESC_LuminanceOnly, false, LanguageItem.LuminanceOnly) });
            }
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);
            info.Int1 = Utility.Rand(rand, 101);
            info.Int2 = Utility.Rand(rand, 5, 196);
            info.Int3 = ((Utility.Rand(rand, 100) < 25) ? Utility.Rand(rand, 51) : 0);
            // Luminance-only can come out true only for the UnsharpMask type; both glow types
            // always get false.
            info.Bool1 = effectType == EffectType.UnsharpMask && Utility.Rand(rand, 2) == 0;
        }

        public override IFilter Clone()
        {
            return Clone(new UnsharpMask(effectType));
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Presets 0..19 set the amount to 5..100 in steps of 5.
            info.Int1 = 5 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public UnsharpMask(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        private unsafe Bitmap FilterNeonGlow(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap img = (Bitmap)srcImg.Clone();
            BitmapData imgData = Utility.LockBits(img, width, height);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            int offset = srcData.Stride - width * 4;
            byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
            byte* imgPtr = (byte*)imgData.Scan0.ToPointer();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Each channel is the colour's channel scaled by the inverse of the source:
                    // colour 200 on source 55 gives 200 * 200 / 255 = 156, so bright areas turn
                    // dark and dark areas take on the colour.
                    imgPtr[2] = (byte)((info.Color1.R * (255 - srcPtr[2])) / 255);
                    imgPtr[1] = (byte)((info.Color1.G * (255 - srcPtr[1])) / 255);
                    imgPtr[0] = (byte)((info.Color1.B * (255 - srcPtr[0])) / 255);
                    srcPtr += 4; imgPtr += 4;
                }
                srcPtr += offset;
                imgPtr += offset;
            }
            Utility.UnlockBits(img, imgData);
            Utility.UnlockBits(srcImg, srcData);
            return ApplyBrush(srcImg, img);
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int amount = info.Int1;
            int radius = info.Int2;
            int threshold = info.Int3;
            int width = srcImg.Width;
            int height = srcImg.Height;

            // The output clone is taken from the original source before the NeonGlow replacement
            // below, so its alpha comes from the original.
            Bitmap img = (Bitmap)srcImg.Clone();
            // get workspace
            BitmapData imgData = Utility.LockBits(img, width, height);
            // For NeonGlow, srcImg is reassigned to the tinted image, so the blur, the mixing and
            // the final ApplyBrush all use it.
            if (effectType == EffectType.NeonGlow) srcImg = FilterNeonGlow(srcImg);
            // do gaussian
            Bitmap tmpImg = new GaussianBlur(radius).Apply(srcImg);

            // Locked as 32bpp ARGB, whose bytes lie in memory as blue, green, red, alpha, matching
            // the offsets used for the other two images; the row padding computed from the source
            // is used for all three.
            BitmapData gaussData = tmpImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            int offset = srcData.Stride - width * 4;

            byte newR, newG, newB;
            byte* gaussPtr = (byte*)gaussData.Scan0.ToPointer();
            byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
            byte* imgPtr = (byte*)imgData.Scan0.ToPointer();

            // each pixel
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (effectType == EffectType.Glow || effectType == EffectType.NeonGlow)
                    {
                        // Glow adds the blur on top of a boosted source: with amount 20, source
                        // 100 and blur 150, (120 * 100 + 20 * 150) / 100 = 150; results are
                        // clamped to 0..255.
                        newR = (byte)Math.Max(0, Math.Min(255, (((amount + 100) * srcPtr[2]) + (amount * gaussPtr[2])) / 100));
                        newG = (byte)Math.Max(0, Math.Min(255, (((amount + 100) * srcPtr[1]) + (amount * gaussPtr[1])) / 100));
                        newB = (byte)Math.Max(0, Math.Min(255, (((amount + 100) * srcPtr[0]) + (amount * gaussPtr[0])) / 100));
                    }
                    else
                    {
                        // Unsharp masking pushes the source away from its blur by amount / 10:
                        // with amount 20, source 100 and blur 90, (30 * 100 - 20 * 90) / 10 = 120.
                        // A channel whose difference from the blur is under the threshold keeps
                        // its source value; with threshold 0 no difference qualifies, so every
                        // channel is sharpened.
                        newR = (Math.Abs((int)srcPtr[2] - (int)gaussPtr[2]) < threshold) ? srcPtr[2] : ((byte)Math.Max(0, Math.Min(255, (((amount + 10) * srcPtr[2]) - (amount * gaussPtr[2])) / 10)));
                        newG = (Math.Abs((int)srcPtr[1] - (int)gaussPtr[1]) < threshold) ? srcPtr[1] : ((byte)Math.Max(0, Math.Min(255, (((amount + 10) * srcPtr[1]) - (amount * gaussPtr[1])) / 10)));
                        newB = (Math.Abs((int)srcPtr[0] - (int)gaussPtr[0]) < threshold) ? srcPtr[0] : ((byte)Math.Max(0, Math.Min(255, (((amount + 10) * srcPtr[0]) - (amount * gaussPtr[0])) / 10)));
                    }

                    if (info.Bool1)
                    {
                        // Takes hue and saturation from the source pixel and brightness from the
                        // new one, then converts back to RGB.
                        HSB hsbOrg = ColorSpaceConverter.RGB2HSB(srcPtr[2], srcPtr[1], srcPtr[0]);
                        HSB hsbNew = ColorSpaceConverter.RGB2HSB(newR, newG, newB);
                        hsbOrg.B = hsbNew.B;
                        Color newColor = ColorSpaceConverter.HSB2RGB(hsbOrg);
                        imgPtr[2] = newColor.R;
                        imgPtr[1] = newColor.G;
                        imgPtr[0] = newColor.B;
                    }
                    else
                    {
                        imgPtr[2] = newR;
                        imgPtr[1] = newG;
                        imgPtr[0] = newB;
                    }
                    srcPtr += 4; gaussPtr += 4; imgPtr += 4;
                }
                srcPtr += offset;
                gaussPtr += offset;
                imgPtr += offset;
            }

            tmpImg.UnlockBits(gaussData);
            // release workspace
            Utility.UnlockBits(img, imgData);
            Utility.UnlockBits(srcImg, srcData);
            // The blurred image is created in this method, so it is unlocked and disposed here
            // before returning.
            Utility.DisposeImage(ref tmpImg);
            return ApplyBrush(srcImg, img);
        }
    }
}
