/*
 * Handles the blue, green and red planes of the packed pixels one after another. Each plane is
 * blurred, then a central difference over ±Int1 pixels gives a gradient length. That length is
 * scaled by the brightness gain and ORed into an opaque black output at the plane's bit position.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Glowing edges: the colour gradient of the smoothed image, measured over the edge width and
    /// amplified by the brightness, shines in its own colours on black.
    /// </summary>
    public class GlowingEdges : Filter
    {
        public override void Init()
        {
            effectType = EffectType.GlowingEdges;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_Width, 2, 1, 14, LanguageItem.Width, "px"),
                new IntParameter(LanguageItem.DESC_Brightness, 6, 0, 20, LanguageItem.Brightness),
                new IntParameter(LanguageItem.Smoothing, 5, 1, 15, LanguageItem.Smooth));
        }

        public override IFilter Clone()
        {
            return base.Clone(new GlowingEdges());
        }

        public override int GetParamCount()
        {
            return 14;
        }

        public override void SetParam(int index)
        {
            // Presets give widths 1 to 14.
            info.Int1 = 1 + index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public GlowingEdges()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, d = info.Int1;
            int[] px = Pixels.Read(srcImg), dst = new int[px.Length];
            // Output starts opaque black with empty colour bytes, so each plane can be ORed into
            // its own byte.
            for (int i = 0; i < dst.Length; i++) dst[i] = unchecked((int)0xFF000000);
            // Brightness 6 doubles the gradient, 0 keeps a third of it.
            float gain = (1 + info.Int2) / 3.5f;
            // Shifts 0, 8 and 16 select blue, green and red from the packed value.
            for (int shift = 0; shift <= 16; shift += 8)
            {
                float[] v = new float[px.Length];
                for (int i = 0; i < v.Length; i++) v[i] = (px[i] >> shift) & 255;
                // Blur strength is Int3 / 5, so the default of 5 gives 1.0.
                Canny.Blur(v, w, h, info.Int3 / 5.0);
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        // Indices clamp at the edges: at x = 0 with d = 2 the difference is v[2] -
                        // v[0].
                        float gx = v[y * w + Math.Min(w - 1, x + d)] - v[y * w + Math.Max(0, x - d)];
                        float gy = v[Math.Min(h - 1, y + d) * w + x] - v[Math.Max(0, y - d) * w + x];
                        // With gx = 30 and gy = 40 the length is 50; at gain 2 that writes 100
                        // into this channel.
                        dst[y * w + x] |= Utility.ClampToByte((float)Math.Sqrt(gx * gx + gy * gy) * gain) << shift;
                    }
            }
            return ApplyBrush(srcImg, Pixels.ToBitmap(dst, w, h));
        }
    }
}
