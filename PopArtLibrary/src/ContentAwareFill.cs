using System;
using System.Collections.Generic;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Content-aware fill: the transparent (masked) area is filled from its surroundings, layer by
    /// layer from its rim inwards. Each pixel copies the image pixel whose neighbourhood best matches
    /// its own already known neighbourhood, searched at random and along the sources of its neighbours.
    /// </summary>
    public class ContentAwareFill : Filter
    {
        public override void Init()
        {
            effectType = EffectType.ContentAwareFill;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_FillContentAwareFill, 3, 1, 10, LanguageItem.Size, "px"));
        }

        public override IFilter Clone()
        {
            return base.Clone(new ContentAwareFill());
        }

        public ContentAwareFill()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, r = info.Int1;
            int[] px = Pixels.Read(srcImg), source = new int[px.Length];
            bool[] orig = new bool[px.Length], known = new bool[px.Length];
            var pool = new List<int>();
            for (int i = 0; i < px.Length; i++)
            {
                known[i] = orig[i] = (px[i] >> 24 & 255) >= 128;
                source[i] = i;
                if (orig[i]) pool.Add(i);
            }
            if (pool.Count == 0 || pool.Count == px.Length) return (Bitmap)srcImg.Clone();

            bool[] queued = new bool[px.Length];
            var front = new List<int>();
            for (int i = 0; i < px.Length; i++)
                if (!known[i] && Neighbours(i, w, h).Exists(n => known[n])) { front.Add(i); queued[i] = true; }
            while (front.Count > 0)
            {
                foreach (int p in front)
                {
                    int best = -1, x = p % w, y = p / w;
                    double bestScore = double.MaxValue;
                    var candidates = new List<int>();
                    // A known neighbour's source, moved by the step from that neighbour to p.
                    foreach (int n in Neighbours(p, w, h))
                    {
                        int sx = source[n] % w + x - n % w, sy = source[n] / w + y - n / w;
                        if (known[n] && sx >= 0 && sy >= 0 && sx < w && sy < h) candidates.Add(sy * w + sx);
                    }
                    // Random points of the image, and nearby ones.
                    for (int k = 0; k < 30; k++)
                    {
                        candidates.Add(pool[rand.Next(pool.Count)]);
                        int nx = x + rand.Next(-50, 51), ny = y + rand.Next(-50, 51);
                        if (nx >= 0 && ny >= 0 && nx < w && ny < h) candidates.Add(ny * w + nx);
                    }
                    foreach (int q in candidates)
                    {
                        if (!orig[q]) continue;
                        double score = Distance(px, known, orig, w, h, p, q, r);
                        if (score < bestScore) { bestScore = score; best = q; }
                    }
                    if (best < 0) best = pool[rand.Next(pool.Count)];
                    px[p] = px[best] | unchecked((int)0xFF000000);
                    source[p] = best;
                }
                // A layer becomes known only when it is done, so the fill grows evenly inwards.
                foreach (int p in front) known[p] = true;
                var next = new List<int>();
                foreach (int p in front)
                    foreach (int n in Neighbours(p, w, h))
                        if (!known[n] && !queued[n]) { queued[n] = true; next.Add(n); }
                front = next;
            }
            return ApplyBrush(srcImg, Pixels.ToBitmap(px, w, h));
        }

        private static List<int> Neighbours(int i, int w, int h)
        {
            var list = new List<int>(8);
            int x = i % w, y = i / w;
            for (int dy = -1; dy <= 1; dy++)
                for (int dx = -1; dx <= 1; dx++)
                    if ((dx != 0 || dy != 0) && x + dx >= 0 && x + dx < w && y + dy >= 0 && y + dy < h) list.Add(i + dy * w + dx);
            return list;
        }

        /// <summary>
        /// Mean squared colour difference between the known pixels round p and the original pixels
        /// at the same offsets round q.
        /// </summary>
        private static double Distance(int[] px, bool[] known, bool[] orig, int w, int h, int p, int q, int r)
        {
            int px0 = p % w, py0 = p / w, qx0 = q % w, qy0 = q / w, count = 0;
            double sum = 0;
            for (int dy = -r; dy <= r; dy++)
                for (int dx = -r; dx <= r; dx++)
                {
                    int ax = px0 + dx, ay = py0 + dy, bx = qx0 + dx, by = qy0 + dy;
                    if (ax < 0 || ay < 0 || ax >= w || ay >= h || bx < 0 || by < 0 || bx >= w || by >= h) continue;
                    int a = ay * w + ax, b = by * w + bx;
                    if (!known[a] || !orig[b]) continue;
                    for (int s = 0; s <= 16; s += 8)
                    {
                        int d = ((px[a] >> s) & 255) - ((px[b] >> s) & 255);
                        sum += d * d;
                    }
                    count++;
                }
            return count == 0 ? double.MaxValue : sum / count;
        }
    }
}
