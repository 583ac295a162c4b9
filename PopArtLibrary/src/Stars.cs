/*
 * Copies the source onto a new 32-bit ARGB bitmap and scatters stars over it at positions from
 * rand. Their number grows with the area and Int1. Each star is an ellipse filled by a path
 * gradient from Color1 at the centre to fully transparent Color1 at the rim. Stars of radius 2 or
 * more also get a half-transparent cross, and the result goes through ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Stars: glowing dots of random size scattered over the image; the larger ones get a
    /// four-pointed sparkle.
    /// </summary>
    public class Stars : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Stars;
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_StarsDensity, 20, 1, 100, LanguageItem.Density),
                new IntParameter(LanguageItem.DESC_StarsSize, 4, 1, 20, LanguageItem.Size, "px"),
                new ColorParameter(LanguageItem.DESC_Color, Color.White, LanguageItem.Color));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Stars());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Presets 0..19 give densities 5 to 100.
            info.Int1 = 5 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Stars()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            Bitmap dst = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Color c = info.Color1;
            using (Graphics g = Graphics.FromImage(dst))
            {
                g.DrawImage(srcImg, 0, 0, w, h);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // Density 20 gives one star per 1000 pixels.
                int count = (int)((long)w * h * info.Int1 / 20000);
                // A 1000 by 1000 image at density 100 gives 5000 stars; the long cast keeps the
                // product from overflowing int, and at density 100 an image under 200 pixels gets
                // none.
                for (int k = 0; k < count; k++)
                {
                    float x = rand.Next(w), y = rand.Next(h);
                    // Most stars are small: the size is the product of two random fractions.
                    float r = 0.5f + (float)(rand.NextDouble() * rand.NextDouble()) * info.Int2;
                    // r runs from 0.5 to 0.5 + Int2; the glow disc is 4r across, so r = 3 gives a
                    // 12-pixel disc centred on (x, y).
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        path.AddEllipse(x - 2 * r, y - 2 * r, 4 * r, 4 * r);
                        using (PathGradientBrush glow = new PathGradientBrush(path))
                        {
                            glow.CenterColor = c;
                            glow.SurroundColors = new Color[] { Color.FromArgb(0, c) };
                            // The centre colour holds over the inner quarter of the path before
                            // the fade to transparent begins.
                            glow.FocusScales = new PointF(0.25f, 0.25f);
                            g.FillPath(glow, path);
                        }
                    }
                    // Stars under radius 2 get only the glow; with Int2 = 4 the random product
                    // must be at least 0.375 to pass.
                    if (r < 2) continue;
                    // The cross uses alpha 160 and width r/4 but at least 1; each arm reaches 4r
                    // out, twice the glow's radius.
                    using (Pen pen = new Pen(Color.FromArgb(160, c), Math.Max(1, r / 4)))
                    {
                        g.DrawLine(pen, x - 4 * r, y, x + 4 * r, y);
                        g.DrawLine(pen, x, y - 4 * r, x, y + 4 * r);
                    }
                }
            }
            return ApplyBrush(srcImg, dst);
        }
    }
}
