/*
 * Repaints an image as coloured ellipse strokes laid on a square grid, then blurs them and hands
 * them with the source to the inherited ApplyBrush. Int1 sets both the grid spacing and the stroke
 * size, and Int2 sets the colour jitter. SetParam maps the 24 preset indices onto these two
 * values. Each stroke takes its colour from the source pixel at its grid point and its angle from
 * the grayscale neighbour whose tone is nearest.
 */
using System;
using System.Drawing;
using System.Linq;
using RenleZa;
namespace PopArtLibrary
{
    public class Pointillism : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Pointillism;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.Test, 3, 1, 10, LanguageItem.Density, "px"),
                new IntParameter(LanguageItem.Randomize, 20, 0, 255, LanguageItem.Strength, "%")
               );
        }
        public override IFilter Clone()
        {
            return Clone(new Pointillism());
        }
        public override int GetParamCount()
        {
            return 24;
        }
        public override void SetParam(int index)
        {
            // Spacing cycles through 1..8 and jitter steps up in blocks of eight, e.g. index 13
            // gives Int1 6 and Int2 40.
            info.Int1 = 1 + index % 8;
            info.Int2 = (index < 8 ? 20 : (index < 16 ? 40 : 60));
        }
        public override string GetParamName(int language, int index)
        {
            // Naming a preset loads it into info, so this call also changes what the next Apply
            // uses.
            SetParam(index);
            return info.TextInt12(language);
        }
        public Pointillism()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            int density = info.Int1;
            int randomizeThreshold = info.Int2;

            Bitmap dstImg = (Bitmap)srcImg.Clone();
            Bitmap grayImage = new Grayscale().Apply(srcImg);

            int dx;
            int Nx = density;
            int Ny = Nx;

            int x, y;
            int radX, radY;
            int nx = dstImg.Width / Nx;
            int ny = dstImg.Height / Ny;
            Graphics g = System.Drawing.Graphics.FromImage(dstImg);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            SolidBrush sb = new SolidBrush(Color.White);
            Pen pen = new Pen(Color.Black, 1);

            // Pass 0 paints every grid point; pass 1 adds a sparse layer only where Rand(rand,
            // 100) is below 10, with radY drawn against density/2 so those strokes are smaller.
            for (int pass = 0; pass < 2; pass++)
                for (x = 0; x < nx + 1; x++)
                {
                    // Both loop bounds run one step past Width/Nx and Height/Ny, so a width of 10
                    // with spacing 3 gives points 0, 3, 6 and 9.
                    for (y = 0; y < ny + 1; y++)
                    {
                        if (pass == 0 || Utility.Rand(rand, 100) < 10)
                        {
                            Color c = Utility.GetPixel(srcImg, x * Nx, y * Ny);

                            // Each channel is lowered by the jitter, raised by a draw bounded by
                            // 2*jitter+1, and clamped to 0..255.
                            sb.Color = Color.FromArgb(
                                Math.Min(255, Math.Max(0, c.R - randomizeThreshold + Utility.Rand(rand, 2 * randomizeThreshold + 1))),
                                Math.Min(255, Math.Max(0, c.G - randomizeThreshold + Utility.Rand(rand, 2 * randomizeThreshold + 1))),
                                Math.Min(255, Math.Max(0, c.B - randomizeThreshold + Utility.Rand(rand, 2 * randomizeThreshold + 1))));

                            // Height dx is at least 2*density and width radX at least density, and
                            // both grow with radY, so strokes are elongated.
                            radY = (pass == 0 ? Utility.Rand(rand, density) : Utility.Rand(rand, density / 2));
                            radX = density + radY + Utility.Rand(rand, density / 2);  
                            dx = 2 * density + radY + Utility.Rand(rand, density);

                            // Transforms apply in reverse order of these calls, so the ellipse is
                            // rotated about its top-left corner, which sits on the grid point.
                            g.TranslateTransform(x * Nx, y * Ny);
                            int tx1 = Math.Min(dstImg.Width - 1, x * Nx);
                            int ty1 = Math.Min(dstImg.Height - 1, y * Ny);
                            Color[] rad = 
                            {
                            Utility.GetPixel(grayImage, tx1-Nx, ty1-Ny), Utility.GetPixel(grayImage, tx1, ty1-Ny), Utility.GetPixel(grayImage, tx1+Nx, ty1-Ny),
                            Utility.GetPixel(grayImage, tx1-Nx, ty1   ), /* center */            Utility.GetPixel(grayImage, tx1+Nx, ty1),
                            Utility.GetPixel(grayImage, tx1-Nx, ty1+Ny), Utility.GetPixel(grayImage, tx1, ty1+Ny), Utility.GetPixel(grayImage, tx1+Nx, ty1+Ny)
                            };
                            // The source pixel's luminance, weighted 0.2125/0.7154/0.0721, is
                            // matched against each neighbour's gray red channel. The closest
                            // neighbour sets the angle, and opposite neighbours share one
                            // (horizontal 0, vertical 90, diagonals 45 or 135). Strict < keeps the
                            // earlier neighbour on ties.
                            float mid = (0.2125f * c.R) + (0.7154f * c.G) + (0.0721f * c.B);
                            float edge = 45;
                            float range = Math.Abs(rad[0].R - mid);
                            if (Math.Abs(rad[1].R - mid) < range) { range = Math.Abs(rad[1].R - mid); edge = 90; }
                            if (Math.Abs(rad[2].R - mid) < range) { range = Math.Abs(rad[2].R - mid); edge = 135; }
                            if (Math.Abs(rad[3].R - mid) < range) { range = Math.Abs(rad[3].R - mid); edge = 0; }
                            if (Math.Abs(rad[4].R - mid) < range) { range = Math.Abs(rad[4].R - mid); edge = 0; }
                            if (Math.Abs(rad[5].R - mid) < range) { range = Math.Abs(rad[5].R - mid); edge = 135; }
                            if (Math.Abs(rad[6].R - mid) < range) { range = Math.Abs(rad[6].R - mid); edge = 90; }
                            if (Math.Abs(rad[7].R - mid) < range) { range = Math.Abs(rad[7].R - mid); edge = 45; }
                            g.RotateTransform(edge + Utility.Rand(rand, 1));
                            g.FillEllipse(sb, 0, 0, radX, dx);

                            // When Rand(rand, 2) is 0 the stroke also gets an outline near its
                            // fill colour, with jitter capped at 20 and width drawn between 1 and
                            // density/2.
                            if (Utility.Rand(rand, 2) == 0)
                            {
                                int jitter = Math.Min(randomizeThreshold, 20);
                                pen.Width = Utility.Rand(rand, 1, density / 2);
                                pen.Color = Color.FromArgb(
                                    Math.Min(255, Math.Max(0, sb.Color.R - jitter + Utility.Rand(rand, 2 * jitter + 1))),
                                    Math.Min(255, Math.Max(0, sb.Color.G - jitter + Utility.Rand(rand, 2 * jitter + 1))),
                                    Math.Min(255, Math.Max(0, sb.Color.B - jitter + Utility.Rand(rand, 2 * jitter + 1))));

                                g.DrawEllipse(pen, 0, 0, radX, dx);
                            }
                            // Transforms accumulate on g; without this reset each stroke would
                            // inherit every earlier translation and rotation.
                            g.ResetTransform();
                        }
                    }
                }

            g.Dispose();
            g = null;

            sb.Dispose();
            sb = null;

            pen.Dispose();
            pen = null;

            // The blur softens the strokes; the unblurred painting is then released, and
            // MyImage.CopyAlpha runs on srcImg and the blurred image before ApplyBrush builds the
            // result.
            Bitmap alpha = new GaussianBlur(5).Apply(dstImg);
            Utility.DisposeImage(ref dstImg);
            MyImage.CopyAlpha(srcImg, alpha);
            return ApplyBrush(srcImg, alpha);
        }  /* End Of Apply() */
    }
}
