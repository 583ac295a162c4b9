using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Water reflection: below the image, on a canvas that is taller by the reflection size, the
    /// image is mirrored in rippling water that is tinted with the water colour and may fade to
    /// transparent.
    /// </summary>
    public class WaterReflection : Filter
    {
        public override void Init()
        {
            effectType = EffectType.WaterReflection;
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_WRDistance, 50, 1, 100, LanguageItem.Distance, "%"),
                new IntParameter(LanguageItem.DESC_WRFrequency, 20, 1, 100, LanguageItem.Frequency),
                new IntParameter(LanguageItem.DESC_WRDistort, 5, 0, 50, LanguageItem.Distortion, "px"),
                new BoolParameter(LanguageItem.DESC_WRTransparent, false, LanguageItem.Transparent),
                new ColorParameter(LanguageItem.DESC_WRColor, Color.FromArgb(0, 60, 100), LanguageItem.Color));
        }

        public override IFilter Clone()
        {
            return base.Clone(new WaterReflection());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int2 = 5 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 2);
        }

        public WaterReflection()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, rh = Math.Max(1, h * info.Int1 / 100);
            double amp = info.Int3, freq = 2 * Math.PI * info.Int2 / rh;
            // Ripples grow towards the viewer (down): the phase runs faster and the shift wider.
            Bitmap water = Pixels.Map(srcImg, w, rh, true, (x, k) =>
            {
                double depth = (k + 1.0) / rh, phase = freq * k * (0.5 + depth) + x * 0.05;
                return new PointF((float)(x + amp * depth * Math.Sin(phase)), (float)(h - 1 - k + amp / 2 * depth * Math.Cos(phase)));
            });
            int[] src = Pixels.Read(srcImg), ref1 = Pixels.Read(water), dst = new int[w * (h + rh)];
            water.Dispose();
            Array.Copy(src, dst, src.Length);
            for (int k = 0; k < rh; k++)
                for (int x = 0; x < w; x++)
                {
                    // A third of the water colour, more in the distance below.
                    Color c = Color.FromArgb(Pixels.Mix(Color.FromArgb(ref1[k * w + x]), Color.FromArgb(255, info.Color1), 0.3 + 0.3 * k / rh));
                    if (info.Bool1) c = Color.FromArgb((int)(c.A * (1 - (double)k / rh)), c);
                    dst[(h + k) * w + x] = c.ToArgb();
                }
            return ApplyBrush(srcImg, Pixels.ToBitmap(dst, w, h + rh));
        }
    }
}
