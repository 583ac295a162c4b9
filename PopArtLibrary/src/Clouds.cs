using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Clouds: fractal noise rendered as clouds in the cloud colour over a sky that runs from the
    /// sky colour at the top to the sky bottom colour (Clouds, Clouds1), or over the image (Clouds2).
    /// </summary>
    public class Clouds : Filter
    {
        public override void Init()
        {
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_CloudsSize, 250, 2, 2000, LanguageItem.Size, "px"),
                new IntParameter(LanguageItem.DESC_CloudsRoughness, 50, 0, 100, LanguageItem.Roughness),
                new ColorParameter(LanguageItem.DESC_CloudsColor1, Color.FromArgb(57, 93, 158), LanguageItem.Sky),
                new ColorParameter(LanguageItem.DESC_CloudsColor2, Color.FromArgb(103, 173, 240), LanguageItem.Color2),
                new ColorParameter(LanguageItem.DESC_CloudsColor3, Color.FromArgb(0xEB, 0xF5, 0xFA), LanguageItem.Clouds));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Clouds(effectType));
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 100 + 25 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Clouds(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            float[] n = Pixels.Fractal(w, h, info.Int1, 0.3 + 0.4 * info.Int2 / 100, rand);
            float min = float.MaxValue, max = float.MinValue;
            foreach (float v in n) { min = Math.Min(min, v); max = Math.Max(max, v); }
            int[] px = effectType == EffectType.Clouds2 ? Pixels.Read(srcImg) : new int[w * h];
            for (int y = 0; y < h; y++)
            {
                Color sky = Color.FromArgb(Pixels.Mix(info.Color1, info.Color2, h > 1 ? y / (h - 1.0) : 0));
                for (int x = 0; x < w; x++)
                {
                    int i = y * w + x;
                    if (effectType == EffectType.Clouds2) sky = Color.FromArgb(255, Color.FromArgb(px[i]));
                    // The noise stretched to 0..1; the upper part of it becomes cloud, with soft edges.
                    double t = max > min ? (n[i] - min) / (max - min) : 0;
                    t = Math.Max(0, Math.Min(1, (t - 0.35) / 0.5));
                    px[i] = Pixels.Mix(sky, info.Color3, t * t * (3 - 2 * t));
                }
            }
            return ApplyBrush(srcImg, Pixels.ToBitmap(px, w, h));
        }
    }
}
