/*
 * Two passes run over dstImg, a copy from MyImage.Clone, so srcImg is left as it was. The first
 * pass sums the integer lightness of every pixel to a mean. The second stretches each pixel's
 * lightness round that mean, adds brightness, and picks one of the equal-width tone bands. It
 * writes that tone's red, green and blue, leaving the fourth byte. The bits are unlocked before
 * the copy is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Posters an image in fixed tones by lightness: black, red, white (BasicWarhol.FILTER_CHE) or black,
    /// red, yellow, white (FILTER_MARILYN). Contrast (0..16) stretches the lightness round its mean, 8
    /// doubles it; brightness is added to it.
    /// </summary>
    public class Poster : Filter
    {
        private static readonly Color[] che = { Color.FromArgb(0, 0, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(255, 255, 255) };
        private static readonly Color[] marilyn = { Color.FromArgb(0, 0, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(255, 255, 255) };
        private int kind, contrast, brightness;

        public Poster(int kind, int contrast, int brightness)
        {
            effectType = EffectType.AndyWarhol;
            this.kind = kind;
            this.contrast = contrast;
            this.brightness = brightness;
        }

        /// <summary>The tones, dark to light.</summary>
        public static Color[] Tones(int kind) { return kind == BasicWarhol.FILTER_CHE ? che : marilyn; }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width, height = srcImg.Height;
            Color[] tones = Tones(kind);
            Bitmap dstImg = MyImage.Clone(srcImg);
            BitmapData data = Utility.LockBits(dstImg, width, height);
            long sum = 0;
            for (int y = 0; y < height; y++)
            {
                // Each row starts at Scan0 plus y times Stride, so padding at row ends is skipped;
                // p then steps 4 bytes per pixel.
                byte* p = (byte*)data.Scan0 + y * data.Stride;
                for (int x = 0; x < width; x++, p += 4) sum += (p[R] * 299 + p[G] * 587 + p[B] * 114) / 1000;
            }
            // Dividing by at least 1 keeps an empty image from dividing by zero; f is 1 at
            // contrast 0, 2 at 8 and 3 at 16.
            double mean = sum / Math.Max(1.0, (double)width * height), f = 1 + contrast / 8.0;
            for (int y = 0; y < height; y++)
            {
                byte* p = (byte*)data.Scan0 + y * data.Stride;
                for (int x = 0; x < width; x++, p += 4)
                {
                    // A pixel exactly at the mean lands at 128 plus brightness, whatever the
                    // contrast.
                    double l = 128 + ((p[R] * 299 + p[G] * 587 + p[B] * 114) / 1000.0 - mean) * f + brightness;
                    // With the four Marilyn tones, l = 200 gives 200*4/256 = 3.1, so index 3
                    // (white), and l = 100 gives 1.6, so index 1 (red); values below 0 or from 256
                    // up clamp to the first or last tone.
                    Color c = tones[Math.Max(0, Math.Min(tones.Length - 1, (int)(l * tones.Length / 256)))];
                    p[R] = c.R;
                    p[G] = c.G;
                    p[B] = c.B;
                }
            }
            Utility.UnlockBits(dstImg, data);
            return dstImg;
        }
    }
}
