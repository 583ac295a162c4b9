/*
 * Edge-detects an image with a per-channel Laplacian and keeps each pixel's alpha. The inverted
 * variant is on by default, so a plain new Laplace() draws dark edges on white, and the result
 * then goes through ApplyBrush.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Laplacian edge filter per colour channel (3x3, all 8 neighbours): bright edges on black, or
    /// dark edges on white when inverted.
    /// </summary>
    public class Laplace : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Laplace;
            info.Initialize(effectType, false, false, true,
                new BoolParameter(LanguageItem.DESC_Invert1, true, LanguageItem.Invert));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Laplace());
        }

        public Laplace()
        {
            Init();
        }

        public Laplace(bool invert)
        {
            Init();
            info.Bool1 = invert;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            int[] px = Pixels.Read(srcImg), dst = new int[px.Length];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    // Alpha is copied unchanged; shifts 0, 8 and 16 pick blue, green and red out
                    // of the ARGB int.
                    int c = px[y * w + x], argb = c & unchecked((int)0xFF000000);
                    for (int shift = 0; shift <= 16; shift += 8)
                    {
                        int sum = 0;
                        // Rows and columns are clamped to the image, so border pixels reuse their
                        // nearest edge neighbour.
                        for (int dy = -1; dy <= 1; dy++)
                            for (int dx = -1; dx <= 1; dx++)
                                sum += (px[Math.Max(0, Math.Min(h - 1, y + dy)) * w + Math.Max(0, Math.Min(w - 1, x + dx))] >> shift) & 255;
                        // Nine times the centre minus the nine-pixel sum, so a flat area gives 0,
                        // or 255 when inverted.
                        int v = Math.Min(255, Math.Abs(9 * ((c >> shift) & 255) - sum));
                        argb |= (info.Bool1 ? 255 - v : v) << shift;
                    }
                    dst[y * w + x] = argb;
                }
            return ApplyBrush(srcImg, Pixels.ToBitmap(dst, w, h));
        }
    }
}
