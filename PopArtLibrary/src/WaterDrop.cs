using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Water drops: lenses that magnify the image behind them, darker towards the rim and with an
    /// optional highlight; round, or oval and tilted by the angle.
    /// </summary>
    public class WaterDrop : Filter
    {
        public override void Init()
        {
            effectType = EffectType.WaterDrop;
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_WaterDropSize, 60, 10, 500, LanguageItem.Size, "px"),
                new IntParameter(LanguageItem.Angle, 0, -180, 180, LanguageItem.Angle, "°"),
                new IntParameter(LanguageItem.DESC_WaterDropDensity, 30, 1, 100, LanguageItem.Density),
                new BoolParameter(LanguageItem.DESC_AddHighlight, true, LanguageItem.AddHighlight),
                new BoolParameter(LanguageItem.DESC_WaterDropRound, true, LanguageItem.Round));
        }

        public override IFilter Clone()
        {
            return base.Clone(new WaterDrop());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 20 + 10 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public WaterDrop()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, max = info.Int1;
            Bitmap dst = Pixels.ToBitmap(Pixels.Read(srcImg), w, h);
            // Density 50 covers about the image area once with drops.
            int count = (int)((long)w * h * info.Int3 / 50 / ((long)max * max));
            for (int k = 0; k < count; k++)
            {
                int size = max / 2 + rand.Next(max / 2 + 1);
                ApplyDrop(srcImg, dst, rand.Next(w) - size / 2, rand.Next(h) - size / 2, size);
            }
            return ApplyBrush(srcImg, dst);
        }

        /// <summary>
        /// The drop that covers the square at (x, y) of the given size, as a layer of that size
        /// (transparent round it), made from src.
        /// </summary>
        public Bitmap GetDropImage(Bitmap src, Bitmap dst, int x, int y, int size)
        {
            double c = size / 2.0, a = info.Int2 * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
            // Oval drops are three quarters as high as wide before the tilt.
            double ry = info.Bool2 ? c : c * 0.75;
            Func<int, int, double> radius = (i, j) =>
            {
                double u = i + 0.5 - c, v = j + 0.5 - c;
                double pu = (u * cos + v * sin) / c, pv = (-u * sin + v * cos) / ry;
                return Math.Sqrt(pu * pu + pv * pv);
            };
            // Magnifies the middle: a point at radius r shows the image from 0.4 + 0.6 r^2 of the way out.
            Bitmap drop = Pixels.Map(src, size, size, true, (i, j) =>
            {
                double r = radius(i, j), k = 0.4 + 0.6 * r * r;
                return new PointF((float)(x + c + (i + 0.5 - c) * k - 0.5), (float)(y + c + (j + 0.5 - c) * k - 0.5));
            });
            int[] px = Pixels.Read(drop);
            for (int j = 0; j < size; j++)
                for (int i = 0; i < size; i++)
                {
                    double r = radius(i, j);
                    // Edge alpha over about one pixel; the rim darkens, more so at the bottom right.
                    int alpha = Utility.ClampToByte((1 - r) * c * 255);
                    double shade = 1 - 0.45 * Math.Pow(Math.Min(1, r), 4) * (1.2 + 0.5 * (i + j - size) / size);
                    Color col = Color.FromArgb(px[j * size + i]);
                    col = Color.FromArgb(alpha, Utility.ClampToByte(col.R * shade), Utility.ClampToByte(col.G * shade), Utility.ClampToByte(col.B * shade));
                    if (info.Bool1)
                    {
                        // Highlight: a soft white spot up and to the left of the middle.
                        double hx = (i + 0.5) / size - 0.32, hy = (j + 0.5) / size - 0.32;
                        col = Color.FromArgb(Pixels.Mix(col, Color.FromArgb(alpha, Color.White), 0.9 * Math.Exp(-(hx * hx + hy * hy) / 0.006)));
                    }
                    px[j * size + i] = col.ToArgb();
                }
            drop.Dispose();
            return Pixels.ToBitmap(px, size, size);
        }

        /// <summary>
        /// Draws the drop of GetDropImage onto dst at (x, y).
        /// </summary>
        public void ApplyDrop(Bitmap src, Bitmap dst, int x, int y, int size)
        {
            using (Bitmap drop = GetDropImage(src, dst, x, y, size))
            using (Graphics g = Graphics.FromImage(dst))
                g.DrawImage(drop, x, y, size, size);
        }
    }
}
