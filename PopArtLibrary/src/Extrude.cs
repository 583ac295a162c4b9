/*
 * Cuts the image into a grid of square blocks, draws the original underneath, then paints each
 * block pushed out from the image middle. The blocks are sorted from far to near by the distance
 * of their centres, so the inner ones are painted last. Each block's offset grows with its
 * distance from the middle and with the depth. Four side polygons join the block's base corners to
 * its shifted front face, or to one apex for pyramids. Boxes then get a front face that is either
 * the block's own pixels or its average colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Extrude: the image is cut into square blocks that rise towards the viewer above the middle of
    /// the image, as boxes or as pyramids, with shaded sides in the block's average colour.
    /// </summary>
    public class Extrude : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Extrude;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_ExtrudeSize, 30, 2, 255, LanguageItem.BlockSize, "px"),
                new IntParameter(LanguageItem.DESC_ExtrudeDepth, 30, 1, 255, LanguageItem.Depth),
                new BoolParameter(LanguageItem.DESC_RandomDepth, false, LanguageItem.RandomDepth),
                new BoolParameter(LanguageItem.DESC_SolidFrontFaces, false, LanguageItem.SolidFrontFaces),
                new ListParameter(LanguageItem.Type, 0, LanguageItem.Style, "", new EffectType[] { EffectType.Cube, EffectType.MapPyramid }));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Extrude());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Boxes then pyramids, sizes 10 to 55.
            info.List1 = index / 10;
            info.Int1 = 10 + 5 * (index % 10);
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextList1(language) + ", " + info.TextInt1(language, 1);
        }

        public Extrude()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, s = info.Int1;
            // Packed pixels; Average takes red from bits 16 to 23, green from 8 to 15 and blue
            // from 0 to 7.
            int[] px = Pixels.Read(srcImg);
            float cx = w / 2f, cy = h / 2f;
            var blocks = new List<Rectangle>();
            for (int y = 0; y < h; y += s)
                for (int x = 0; x < w; x += s) blocks.Add(new Rectangle(x, y, Math.Min(s, w - x), Math.Min(s, h - y)));
            // Outer blocks first: the blocks nearer the middle hide the sides of their neighbours.
            Func<Rectangle, double> distance = b => Math.Abs(b.X + b.Width / 2f - cx) + Math.Abs(b.Y + b.Height / 2f - cy);
            // Comparing b against a sorts by falling distance, so the farthest block is drawn
            // first.
            blocks.Sort((a, b) => distance(b).CompareTo(distance(a)));

            Bitmap dst = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(dst))
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                // The source goes down first, so wherever no side or face is painted the original
                // shows through.
                g.DrawImage(srcImg, 0, 0, w, h);
                foreach (Rectangle b in blocks)
                {
                    Color avg = Average(px, w, b);
                    // rand.Next(Int2) gives 0 to Int2 - 1, so a random depth lies in 1..Int2.
                    int depth = info.Bool1 ? 1 + rand.Next(info.Int2) : info.Int2;
                    // A block centred 100 px right of the middle with depth 30 gets ox = 100 * 30
                    // / 200 = 15.
                    float ox = (b.X + b.Width / 2f - cx) * depth / 200f, oy = (b.Y + b.Height / 2f - cy) * depth / 200f;
                    PointF[] baseC = { new PointF(b.Left, b.Top), new PointF(b.Right, b.Top), new PointF(b.Right, b.Bottom), new PointF(b.Left, b.Bottom) };
                    PointF[] front = Array.ConvertAll(baseC, p => new PointF(p.X + ox, p.Y + oy));
                    // For pyramids the front shrinks to a single apex over the shifted block
                    // centre.
                    if (info.List1 == 1) front = new PointF[] { new PointF(b.X + b.Width / 2f + ox, b.Y + b.Height / 2f + oy) };
                    // Sides top, right, bottom, left with their shades.
                    float[] shade = { 1.2f, 0.6f, 0.45f, 0.85f };
                    for (int k = 0; k < 4; k++)
                    {
                        // Boxes show only the sides that face the middle of the image.
                        if (info.List1 == 0 && !(k == 0 && oy > 0 || k == 1 && ox < 0 || k == 2 && oy < 0 || k == 3 && ox > 0)) continue;
                        // With a pyramid both front points are the apex, so each side becomes a
                        // triangle.
                        PointF f1 = front[info.List1 == 1 ? 0 : k], f2 = front[info.List1 == 1 ? 0 : (k + 1) % 4];
                        brush.Color = Scale(avg, shade[k]);
                        g.FillPolygon(brush, new PointF[] { baseC[k], baseC[(k + 1) % 4], f2, f1 });
                    }
                    if (info.List1 == 1) continue;
                    RectangleF face = new RectangleF(b.X + ox, b.Y + oy, b.Width, b.Height);
                    brush.Color = avg;
                    // The face has the block's size, so DrawImage copies its pixels one to one at
                    // the shifted spot.
                    if (info.Bool2) g.FillRectangle(brush, face);
                    else g.DrawImage(srcImg, face, b, GraphicsUnit.Pixel);
                }
            }
            return ApplyBrush(srcImg, dst);
        }

        private static Color Average(int[] px, int w, Rectangle b)
        {
            // n is the trimmed block's area and is at least 1, since every block starts inside the
            // image.
            long r = 0, g = 0, bl = 0, n = b.Width * b.Height;
            for (int y = b.Top; y < b.Bottom; y++)
                for (int x = b.Left; x < b.Right; x++)
                {
                    int c = px[y * w + x];
                    r += (c >> 16) & 255; g += (c >> 8) & 255; bl += c & 255;
                }
            return Color.FromArgb((int)(r / n), (int)(g / n), (int)(bl / n));
        }

        private static Color Scale(Color c, float f)
        {
            // Shades scale every channel alike: with factor 0.6, a channel of 200 becomes 120.
            return Color.FromArgb(Utility.ClampToByte(c.R * f), Utility.ClampToByte(c.G * f), Utility.ClampToByte(c.B * f));
        }
    }
}
