/*
 * Shades a border band of width Int1 around the image. Pixels whose nearest edge is the left or
 * top edge are blended toward white, and the rest of the band is blended toward black. The blend
 * is constant, or tapers from strong at the edge to weak inward when the round option is set.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Bevelled edges: a border band of the given size, lit from the top left, so the top and
    /// left bands are lightened and the bottom and right bands darkened.
    /// </summary>
    public class BevelEdges : Filter
    {
        public override void Init()
        {
            effectType = EffectType.BevelEdges;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_BevelEdgesSize, 10, 1, 200, LanguageItem.Size, "px"),
                new IntParameter(LanguageItem.DESC_StrengthLight, 2, 1, 4, LanguageItem.StrengthLight),
                new BoolParameter(LanguageItem.DESC_BevelEdgesRound, false, LanguageItem.RoundEdges));
        }

        public override IFilter Clone()
        {
            return base.Clone(new BevelEdges());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Indices 0..9 give flat bevels of 5, 10, ... 50 px, and indices 10..19 give the same
            // sizes rounded.
            info.Int1 = 5 + 5 * (index % 10);
            info.Bool1 = index >= 10;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }

        public BevelEdges()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, size = info.Int1;
            int[] px = Pixels.Read(srcImg);
            // A light strength of 1..4 gives a blend factor of 0.15..0.6.
            double strength = 0.15 * info.Int2;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    // d is the distance to the nearest edge, and only pixels with d < size are
                    // shaded.
                    int d = Math.Min(Math.Min(x, y), Math.Min(w - 1 - x, h - 1 - y));
                    if (d >= size) continue;
                    // A round bevel is steepest, and so shaded most, at the outer edge.
                    double a = info.Bool1 ? 2 * strength * (1 - (d + 0.5) / size) : strength;
                    // Where the distances to two edges tie, as in the top right corner, a top or
                    // left match wins and the pixel is lightened.
                    bool lit = d == x || d == y;
                    // Alpha is kept, and each of the blue, green and red bytes is blended in turn.
                    int c = px[y * w + x], argb = c & unchecked((int)0xFF000000);
                    for (int shift = 0; shift <= 16; shift += 8)
                    {
                        int v = (c >> shift) & 255;
                        argb |= Utility.ClampToByte(lit ? v + (255 - v) * a : v * (1 - a)) << shift;
                    }
                    px[y * w + x] = argb;
                }
            return ApplyBrush(srcImg, Pixels.ToBitmap(px, w, h));
        }
    }
}
