using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Blood splatters: random splats, each a blob of overlapping circles with droplets and thin
    /// streaks flung outwards and a few drips running down.
    /// </summary>
    public class BloodSplatters : Filter
    {
        public override void Init()
        {
            effectType = EffectType.BloodSplatters;
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_BloodSplatterDensity, 10, 1, 100, LanguageItem.Density),
                new IntParameter(LanguageItem.DESC_BloodSplatterSize, 60, 5, 500, LanguageItem.Size, "px"),
                new ColorParameter(LanguageItem.DESC_Color, Color.FromArgb(130, 0, 0), LanguageItem.Color));
        }

        public override IFilter Clone()
        {
            return base.Clone(new BloodSplatters());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 2 + 2 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public BloodSplatters()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, size = info.Int2;
            Bitmap dst = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(dst))
            using (SolidBrush brush = new SolidBrush(info.Color1))
            using (Pen pen = new Pen(info.Color1))
            {
                g.DrawImage(srcImg, 0, 0, w, h);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // Density 10 gives one splat per area of 10 splat sizes squared.
                int count = Math.Max(1, (int)((long)w * h * info.Int1 / 100 / ((long)size * size)));
                for (int k = 0; k < count; k++)
                {
                    float cx = rand.Next(w), cy = rand.Next(h), r = size * (0.15f + 0.15f * (float)rand.NextDouble());
                    // Each splat is a little lighter or darker than the blood colour.
                    float f = 0.8f + 0.4f * (float)rand.NextDouble();
                    brush.Color = pen.Color = Color.FromArgb(info.Color1.A, Utility.ClampToByte(info.Color1.R * f), Utility.ClampToByte(info.Color1.G * f), Utility.ClampToByte(info.Color1.B * f));
                    for (int i = 0; i < 6; i++)
                    {
                        float br = r * (0.5f + 0.5f * (float)rand.NextDouble());
                        float bx = cx + (float)(rand.NextDouble() - 0.5) * r, by = cy + (float)(rand.NextDouble() - 0.5) * r;
                        g.FillEllipse(brush, bx - br, by - br, 2 * br, 2 * br);
                    }
                    int drops = 8 + rand.Next(16);
                    for (int i = 0; i < drops; i++)
                    {
                        double a = rand.NextDouble() * 2 * Math.PI, d = r + rand.NextDouble() * size;
                        float dx = cx + (float)(Math.Cos(a) * d), dy = cy + (float)(Math.Sin(a) * d);
                        float dr = (float)(r / 4 * (1 - (d - r) / size) * (0.3 + rand.NextDouble()));
                        g.FillEllipse(brush, dx - dr, dy - dr, 2 * dr, 2 * dr);
                        if (rand.Next(3) == 0)
                        {
                            pen.Width = Math.Max(1, dr / 2);
                            g.DrawLine(pen, cx + (float)Math.Cos(a) * r * 0.8f, cy + (float)Math.Sin(a) * r * 0.8f, dx, dy);
                        }
                    }
                    int drips = rand.Next(4);
                    for (int i = 0; i < drips; i++)
                    {
                        float dx = cx + (float)(rand.NextDouble() - 0.5) * r, dw = Math.Max(2, r / 5), len = r * (1 + 2 * (float)rand.NextDouble());
                        g.FillRectangle(brush, dx - dw / 2, cy, dw, len);
                        g.FillEllipse(brush, dx - dw * 0.75f, cy + len - dw * 0.75f, dw * 1.5f, dw * 1.5f);
                    }
                }
            }
            return ApplyBrush(srcImg, dst);
        }
    }
}
