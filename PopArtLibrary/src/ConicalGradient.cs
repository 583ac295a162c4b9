using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Conical gradient: the colour runs from Color1 to Color2 as the angle round the centre
    /// sweeps once, repeated the given number of times per turn.
    /// </summary>
    public class ConicalGradient : Filter
    {
        public override void Init()
        {
            effectType = EffectType.ConicalGradient;
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_ConicalGradientX, 50, 0, 100, LanguageItem.X, "%"),
                new IntParameter(LanguageItem.DESC_ConicalGradientY, 50, 0, 100, LanguageItem.Y, "%"),
                new IntParameter(LanguageItem.DESC_ConicalGradientRepeats, 1, 1, 50, LanguageItem.Repeats),
                new IntParameter(LanguageItem.DESC_StartAngle, 0, 0, 359, LanguageItem.StartAngle, "°"),
                new ColorParameter(LanguageItem.DESC_Color, Color.Black, LanguageItem.Color1),
                new ColorParameter(LanguageItem.DESC_Color, Color.White, LanguageItem.Color2));
        }

        public override IFilter Clone()
        {
            return base.Clone(new ConicalGradient());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int3 = 1 + index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 3);
        }

        public ConicalGradient()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            double cx = w * info.Int1 / 100.0, cy = h * info.Int2 / 100.0, start = info.Int4 * Math.PI / 180;
            int[] px = new int[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    // Fraction of the turn clockwise from the start angle, times the repeats.
                    double t = (Math.Atan2(y + 0.5 - cy, x + 0.5 - cx) - start) / (2 * Math.PI) * info.Int3;
                    px[y * w + x] = Pixels.Mix(info.Color1, info.Color2, t - Math.Floor(t));
                }
            return ApplyBrush(srcImg, Pixels.ToBitmap(px, w, h));
        }
    }
}
