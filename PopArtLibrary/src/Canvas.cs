using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Canvas: a linen weave of round threads, over and under in turn, shaded from the dark colour
    /// (Color1) in the gaps to the light colour (Color2) on the threads.
    /// </summary>
    public class Canvas : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Canvas;
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_Thickness, 4, 2, 50, LanguageItem.Thickness, "px"),
                new ColorParameter(LanguageItem.DESC_CanvasColor, Color.FromArgb(200, 190, 170), LanguageItem.Color1),
                new ColorParameter(LanguageItem.DESC_CanvasColor, Color.FromArgb(240, 235, 220), LanguageItem.Color2));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Canvas());
        }

        public override int GetParamCount()
        {
            return 10;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 2 + index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Canvas()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, s = info.Int1;
            // Slow variation along the threads, so the weave is not mechanical.
            float[] noise = Pixels.Noise(w, h, 3 * s, rand);
            int[] px = new int[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    // Where the vertical thread lies on top, the shading runs across x, else across y.
                    bool vertical = (x / s + y / s) % 2 == 0;
                    double u = ((vertical ? x : y) % s + 0.5) / s;
                    double v = Math.Sin(Math.PI * u) * (0.8 + 0.2 * noise[y * w + x]);
                    px[y * w + x] = Pixels.Mix(info.Color1, info.Color2, v);
                }
            return ApplyBrush(srcImg, Pixels.ToBitmap(px, w, h));
        }
    }
}
