using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Curls: every pixel is fetched from a point reached by following a smooth random flow field
    /// for a number of 1-pixel steps, which curls the image along the flow lines.
    /// </summary>
    public class Curls : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Curls;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.Size, 10, 1, 100, LanguageItem.Size),
                new IntParameter(LanguageItem.Strength, 10, 0, 100, LanguageItem.Strength, "px"));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Curls());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 5 + index;
            info.Int2 = 5 + index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        public Curls()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, steps = info.Int2;
            // Flow direction: two full turns over the noise range, with features of 5 x size pixels.
            float[] angle = Pixels.Noise(w, h, info.Int1 * 5, rand);
            float[] dx = new float[w * h], dy = new float[w * h];
            for (int i = 0; i < angle.Length; i++)
            {
                dx[i] = (float)Math.Cos(angle[i] * 4 * Math.PI);
                dy[i] = (float)Math.Sin(angle[i] * 4 * Math.PI);
            }
            Bitmap result = Pixels.Map(srcImg, w, h, true, (x, y) =>
            {
                float px = x, py = y;
                for (int k = 0; k < steps; k++)
                {
                    int i = Utility.Clamp((int)(py + 0.5f), 0, h - 1) * w + Utility.Clamp((int)(px + 0.5f), 0, w - 1);
                    px += dx[i];
                    py += dy[i];
                }
                return new PointF(px, py);
            });
            return ApplyBrush(srcImg, result);
        }
    }
}
