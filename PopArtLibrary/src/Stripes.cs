/*
 * Draws a striped frame on a canvas 2 × Int2 pixels wider and taller than the source. The canvas
 * is cleared to Color2 and Color1 stripes are filled over all of it. The inner rectangle is then
 * cleared to transparent, and the source is drawn there unscaled. The effect type passed to the
 * constructor chooses between fan-shaped rays and slanted bands.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Striped frame: the image on a larger canvas whose border shows stripes in two colours,
    /// rays from the middle (Stripes1) or diagonal bands (Stripes2).
    /// </summary>
    public class Stripes : Filter
    {
        public override void Init()
        {
            info.Initialize(effectType, true, true, true,
                new IntParameter(LanguageItem.Count, 24, 2, 200, LanguageItem.pieces),
                new IntParameter(LanguageItem.DESC_BorderWidth, 40, 1, 1000, LanguageItem.BorderWidth, "px"),
                new ColorParameter(Color.Black, LanguageItem.Color1),
                new ColorParameter(Color.White, LanguageItem.Color2));
        }

        public override IFilter Clone()
        {
            // Passing effectType on makes the copy draw the same kind of stripes.
            return base.Clone(new Stripes(effectType));
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 8 + 4 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Stripes(EffectType effectType)
        {
            // effectType must be set before Init, since Init hands it to info.Initialize.
            this.effectType = effectType;
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, b = info.Int2, n = info.Int1;
            int nw = w + 2 * b, nh = h + 2 * b;
            Bitmap dst = new Bitmap(nw, nh, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(dst))
            using (SolidBrush brush = new SolidBrush(info.Color1))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(info.Color2);
                if (effectType == EffectType.Stripes1)
                {
                    // Every second of n rays round the middle, long enough to reach the corners.
                    float cx = nw / 2f, cy = nh / 2f, r = (float)Math.Sqrt(cx * cx + cy * cy) + 1;
                    // Only even k are filled, so n = 24 gives 12 Color1 wedges of 15 degrees with
                    // Color2 gaps between them.
                    for (int k = 0; k < n; k += 2)
                        g.FillPie(brush, cx - r, cy - r, 2 * r, 2 * r, k * 360f / n, 360f / n);
                }
                else
                {
                    // n bands along the top edge, slanting down to the left at 45 degrees.
                    float sw = (float)nw / n;
                    // Each band's bottom edge is shifted left by nh, so bands must start up to nw
                    // + nh along the top to reach the bottom-right corner. With nw 480, nh 380 and
                    // n 24, sw is 20 and k runs over the even values 0 to 42.
                    for (int k = 0; k * sw < nw + nh; k += 2)
                        g.FillPolygon(brush, new PointF[] { new PointF(k * sw, 0), new PointF((k + 1) * sw, 0),
                            new PointF((k + 1) * sw - nh, nh), new PointF(k * sw - nh, nh) });
                }
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                g.SetClip(new Rectangle(b, b, w, h));
                // Clearing first stops the stripes showing through transparent source pixels when
                // the image is drawn over them.
                g.Clear(Color.Transparent);
                g.ResetClip();
                g.DrawImage(srcImg, b, b, w, h);
            }
            return ApplyBrush(srcImg, dst);
        }
    }
}
