using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Twist: the circle round the centre turns by the number of turns at its middle, falling off
    /// to none at its rim; a negative number turns the other way.
    /// </summary>
    public class Twist : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Twist;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_NumberOfTurns, 2, -10, 10, LanguageItem.NumberOfTurns),
                new IntParameter(LanguageItem.Radius, 100, 1, 200, LanguageItem.Radius, "%"));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Twist());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Turns -10..-1 and 1..10.
            info.Int1 = index < 10 ? index - 10 : index - 9;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Twist()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            double cx = w / 2.0, cy = h / 2.0, turns = info.Int1 * 2 * Math.PI;
            // Radius in percent of half the shorter side.
            double radius = Math.Min(cx, cy) * info.Int2 / 100.0;
            Bitmap result = Pixels.Map(srcImg, w, h, true, (x, y) =>
            {
                double dx = x - cx, dy = y - cy, d = Math.Sqrt(dx * dx + dy * dy), s = 1 - d / radius;
                if (s <= 0) return new PointF(x, y);
                double a = Math.Atan2(dy, dx) + turns * s * s;
                return new PointF((float)(cx + d * Math.Cos(a)), (float)(cy + d * Math.Sin(a)));
            });
            return ApplyBrush(srcImg, result);
        }
    }
}
