/*
 * Reduces a 32bpp image to an 8bpp indexed one. Quantize copies the pixels into an int array and
 * adds each pixel with non-zero alpha to an octree, merging nodes whenever the leaf count passes
 * maxColors. MakePalette then numbers the leaves depth first and averages their colours, and one
 * more entry is appended for alpha 0. Map turns each pixel into a palette index, optionally
 * spreading the rounding error with Floyd-Steinberg weights. Each Quantize call rebuilds the tree,
 * the reducible lists and leafCount, which Index and Map then read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Quantize
{
    /// <summary>
    /// Octree colour reduction: an 8bpp image whose palette holds at most maxColors colours of the opaque pixels,
    /// plus one transparent entry for pixels with alpha 0.
    /// </summary>
    public class OctreeQuantizer
    {
        /// <summary>
        /// r, g, b and count sum the pixels that reached this node, so a leaf's colour is their
        /// average. Inner nodes have eight child slots and leaves have none. index is the palette
        /// slot MakePalette gives a leaf.
        /// </summary>
        private class Node
        {
            public long r, g, b, count;
            public Node[] children;
            public bool leaf;
            public int index;
        }

        private readonly int maxColors;
        private readonly int maxColorBits;
        private Node root;
        /// <summary>
        /// reducible[level] lists the inner nodes created at that depth, in creation order; slot 0
        /// stays empty because the root is never listed.
        /// </summary>
        private List<Node>[] reducible;
        private int leafCount;

        /// <summary>Error diffusion strength: 0 none, 8 full Floyd-Steinberg.</summary>
        public int DitherLevel { get; set; }

        public OctreeQuantizer(int maxColors, int maxColorBits)
        {
            // The cap of 255 leaves room for the extra transparent entry in the 256-entry 8bpp
            // palette; maxColorBits is the tree depth, one level per colour bit.
            this.maxColors = Math.Max(1, Math.Min(255, maxColors));
            this.maxColorBits = Math.Max(1, Math.Min(8, maxColorBits));
        }

        public Bitmap Quantize(Bitmap src)
        {
            int width = src.Width, height = src.Height;
            int[] pixels = new int[width * height];
            // Rows are copied one at a time because Stride may be wider than width * 4.
            BitmapData data = src.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
                Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * width, width);
            src.UnlockBits(data);

            root = new Node { children = new Node[8] };
            reducible = new List<Node>[maxColorBits];
            for (int i = 0; i < maxColorBits; i++) reducible[i] = new List<Node>();
            leafCount = 0;
            foreach (int p in pixels)
            {
                // Only alpha 0 is skipped; any other alpha counts as an opaque colour, and the
                // output drops it.
                if ((p >> 24) == 0) continue;
                Add(p);
                while (leafCount > maxColors) Reduce();
            }

            List<Color> palette = new List<Color>();
            MakePalette(root, palette);
            // The transparent entry sits right after the leaf colours, so its index equals the
            // leaf count, or 0 when the image has no visible pixel.
            int transparent = palette.Count;
            palette.Add(Color.FromArgb(0, 0, 0, 0));

            Bitmap dst = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            if (src.HorizontalResolution > 0 && src.VerticalResolution > 0) dst.SetResolution(src.HorizontalResolution, src.VerticalResolution);
            ColorPalette cp = dst.Palette;
            // Unused slots of the 256-entry palette are filled with black.
            for (int i = 0; i < cp.Entries.Length; i++)
                cp.Entries[i] = i < palette.Count ? palette[i] : Color.Black;
            dst.Palette = cp;

            byte[] indices = Map(pixels, width, height, palette, transparent);
            data = dst.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            for (int y = 0; y < height; y++)
                Marshal.Copy(indices, y * width, data.Scan0 + y * data.Stride, width);
            dst.UnlockBits(data);
            return dst;
        }

        private static int Child(int r, int g, int b, int level)
        {
            // Level 0 uses the top bit of each channel. For example, r=200, g=100, b=50 give bits
            // 1, 0, 0 at level 0 (child 4) and 1, 1, 0 at level 1 (child 6).
            int shift = 7 - level;
            return ((r >> shift) & 1) << 2 | ((g >> shift) & 1) << 1 | ((b >> shift) & 1);
        }

        private void Add(int p)
        {
            int r = (p >> 16) & 255, g = (p >> 8) & 255, b = p & 255;
            Node node = root;
            for (int level = 0; !node.leaf; level++)
            {
                int i = Child(r, g, b, level);
                if (node.children[i] == null)
                {
                    Node child = new Node();
                    // A node at depth maxColorBits is a leaf, so with 8 bits a leaf holds one
                    // exact colour until a reduction merges it.
                    if (level + 1 == maxColorBits) { child.leaf = true; leafCount++; }
                    else { child.children = new Node[8]; reducible[level + 1].Add(child); }
                    node.children[i] = child;
                }
                node = node.children[i];
            }
            // The walk stops at the first leaf, which may be a merged node higher up, so later
            // pixels in that colour range add to the merged sums.
            node.r += r; node.g += g; node.b += b; node.count++;
        }

        /// <summary>Merges the children of the most recent deepest inner node into it.</summary>
        private void Reduce()
        {
            // The children of the deepest listed node are all leaves, because any inner child
            // would be listed one level deeper. When levels 1 and up are all empty, the root
            // itself is merged.
            int level = maxColorBits - 1;
            while (level > 0 && reducible[level].Count == 0) level--;
            Node node = level > 0 ? reducible[level][reducible[level].Count - 1] : root;
            if (level > 0) reducible[level].RemoveAt(reducible[level].Count - 1);
            int merged = 0;
            foreach (Node c in node.children)
            {
                if (c == null) continue;
                node.r += c.r; node.g += c.g; node.b += c.b; node.count += c.count;
                merged++;
            }
            node.children = null;
            node.leaf = true;
            // The merged children become one leaf; for example, 3 children take leafCount from 256
            // to 254.
            leafCount -= merged - 1;
        }

        private static void MakePalette(Node node, List<Color> palette)
        {
            if (node.leaf)
            {
                node.index = palette.Count;
                // Integer division of the sums gives the average. count is at least 1, because
                // each leaf was either reached by an Add or took its children's counts.
                palette.Add(Color.FromArgb((int)(node.r / node.count), (int)(node.g / node.count), (int)(node.b / node.count)));
                return;
            }
            foreach (Node c in node.children)
                if (c != null) MakePalette(c, palette);
        }

        /// <summary>Palette index of a colour: its octree leaf, else the nearest palette colour.</summary>
        private int Index(int r, int g, int b, List<Color> palette, Dictionary<int, int> nearest)
        {
            Node node = root;
            // Dithering can move a colour into a branch the tree never built, so a null child ends
            // the walk.
            for (int level = 0; node != null && !node.leaf; level++)
                node = node.children[Child(r, g, b, level)];
            if (node != null) return node.index;

            int key = r << 16 | g << 8 | b, best;
            if (nearest.TryGetValue(key, out best)) return best;
            int bestDist = int.MaxValue;
            // The last entry is the transparent one and is left out of the nearest search; results
            // are cached per RGB key.
            for (int i = 0; i < palette.Count - 1; i++)
            {
                int dr = palette[i].R - r, dg = palette[i].G - g, db = palette[i].B - b;
                int dist = dr * dr + dg * dg + db * db;
                if (dist < bestDist) { bestDist = dist; best = i; }
            }
            nearest[key] = best;
            return best;
        }

        private byte[] Map(int[] pixels, int width, int height, List<Color> palette, int transparent)
        {
            byte[] indices = new byte[pixels.Length];
            Dictionary<int, int> nearest = new Dictionary<int, int>();
            // DitherLevel is clamped to 0..8; for example, 4 diffuses half of the error.
            float strength = Math.Max(0, Math.Min(8, DitherLevel)) / 8f;
            // Error rows for the current and the next line, 3 channels, with one spare pixel at each end.
            float[] cur = new float[(width + 2) * 3], next = new float[(width + 2) * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int p = pixels[y * width + x];
                    // Transparent pixels neither take in nor pass on error.
                    if ((p >> 24) == 0) { indices[y * width + x] = (byte)transparent; continue; }
                    // The offset of one pixel keeps x - 1 and x + 1 inside the padded rows.
                    int e = (x + 1) * 3;
                    int r = Clamp(((p >> 16) & 255) + cur[e]), g = Clamp(((p >> 8) & 255) + cur[e + 1]), b = Clamp((p & 255) + cur[e + 2]);
                    int i = Index(r, g, b, palette, nearest);
                    indices[y * width + x] = (byte)i;
                    if (strength == 0) continue;
                    // The error comes from the colour after earlier error was added and clamped,
                    // so it carries forward. For example, at strength 0.5, red 100 mapped to 90
                    // gives an error of 5, and the right neighbour gets 5 * 7 / 16, about 2.19.
                    float[] err = { (r - palette[i].R) * strength, (g - palette[i].G) * strength, (b - palette[i].B) * strength };
                    for (int c = 0; c < 3; c++)
                    {
                        cur[e + 3 + c] += err[c] * 7 / 16;
                        next[e - 3 + c] += err[c] * 3 / 16;
                        next[e + c] += err[c] * 5 / 16;
                        next[e + 3 + c] += err[c] / 16;
                    }
                }
                // The next line's accumulated error becomes current, and the old row is cleared to
                // collect the following line.
                float[] t = cur; cur = next; next = t;
                Array.Clear(next, 0, next.Length);
            }
            return indices;
        }

        /// <summary>
        /// Rounds to the nearest integer and clamps the result to 0..255.
        /// </summary>
        private static int Clamp(float v) { return v < 0 ? 0 : v > 255 ? 255 : (int)(v + 0.5f); }
    }
}
