/*
 * Builds a staggered lattice of diamond tiles on a black canvas whose size, like every tile
 * measure, comes from the source width alone. Apply sets d and offset, then makes ten DrawCube
 * calls. Each call either builds a tile or reuses the one cached in tmpImg2 and tmpImg3, then
 * stamps it turned 45 degrees. A tile is built by randomly colouring a 4x4 checkerboard in
 * ApplyCheckerboard and passing it through mapImage. Apply must set d, offset and tmpImg1 before
 * any DrawCube call.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    public class TridemK : Filter
    {
        /// <summary>
        /// offset and d are set by Apply and read by DrawCube; tmpImg2 and tmpImg3 carry the last
        /// tile from one DrawCube call to the next.
        /// </summary>
        private float offset;
        private int d;
        private Bitmap tmpImg1, tmpImg2, tmpImg3;

        public override void Init()
        {
            effectType = EffectType.TridemK;
        }

        public override IFilter Clone()
        {
            return new TridemK();
        }

        public override int GetParamCount()
        {
            return 24;
        }
        /// <summary>
        /// Presets store nothing, so the 24 indices differ only in the number added to the name.
        /// </summary>
        public override void SetParam(int index)
        {
        }
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return LP.Name(language, EffectType.TridemK) + " " + (index + 1).ToString();
        }

        private MapImage mapImage = new MapImage(EffectType.HSL_Perfect);

        public TridemK()
        {
            Init();
        }

        private void DrawCube(Graphics g, float offsetX, float offsetY, bool dispose)
        {
            // Rebuilds when asked or when nothing is cached; otherwise the previous tile is
            // stamped again.
            if (dispose || tmpImg2 == null || tmpImg3 == null)
            {
                Utility.DisposeImage(ref tmpImg2);
                Utility.DisposeImage(ref tmpImg3);
                tmpImg2 = ApplyCheckerboard(tmpImg1, 4, 4, d);
                tmpImg3 = mapImage.Apply(tmpImg2);
            }

            // Translate then Rotate prepends, so the tile turns 45 degrees about its top-left
            // corner before moving, and offset shifts it right and up by equal amounts.
            var matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Translate(offsetX + offset, offsetY - offset);
            matrix.Rotate(45);
            g.Transform = matrix;

            g.DrawImage(tmpImg3, 0, 0);
            g.ResetTransform();

            matrix.Dispose();
            matrix = null;
        }

        private Bitmap ApplyCheckerboard(Bitmap srcImg, int cx, int cy, int s)
        {
            Bitmap dstImg = MyImage.NewImage(srcImg, cx * s, cy * s,
                Color.FromArgb(
                    (Utility.Rand(rand, 10) == 0 ? 0 : Utility.Rand(rand, 192)),
                    (Utility.Rand(rand, 10) == 0 ? 0 : Utility.Rand(rand, 192)),
                    (Utility.Rand(rand, 10) == 0 ? 0 : Utility.Rand(rand, 192))
                ));
            Graphics g = System.Drawing.Graphics.FromImage(dstImg);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            SolidBrush sb = new SolidBrush(ColorSpace.PMS.RandomColor(rand, false));

            for (int x = 0; x < cx; x++)
                for (int y = 0; y < cy; y++)
                {
                    // Only cells with odd x+y are painted, while even ones keep the background;
                    // the comparison with Rand(rand, 100) % 2 then just asks whether that draw is
                    // odd.
                    if ((x + y) % 2 == 1)
                    {
                        if ((x + y) % 2 == Utility.Rand(rand, 100) % 2)
                        {
                            if (Utility.Rand(rand, 3) == 0)
                            {
                                // Keeps the hue of this fixed colour and lowers its brightness,
                                // taken as a 0..100 integer, by a draw bounded by half of it, e.g.
                                // 50 loses a draw bounded by 25.
                                ColorSpace.HSB hsb = ColorSpace.ColorSpaceConverter.RGB2HSB(Color.FromArgb(128, 102, 051));
                                var dark = (int)(hsb.B * 100);
                                dark -= Utility.Rand(rand, dark / 2);
                                hsb.B = (double)dark / 100;
                                sb.Color = ColorSpace.ColorSpaceConverter.HSB2RGB(hsb);
                            }
                            else
                            {
                                sb.Color = Color.FromArgb(
                                    (Utility.Rand(rand, 10) == 0 ? 0 : Utility.Rand(rand, 192)),
                                    (Utility.Rand(rand, 10) == 0 ? 0 : Utility.Rand(rand, 192)),
                                    (Utility.Rand(rand, 10) == 0 ? 0 : Utility.Rand(rand, 192)));
                            }
                        }
                        else if (Utility.Rand(rand, 2) == 0)
                        {
                            sb.Color = Color.FromArgb(
                                (Utility.Rand(rand, 10) == 0 ? 0 : (192 + Utility.Rand(rand, 64))),
                                (Utility.Rand(rand, 10) == 0 ? 0 : (128 + Utility.Rand(rand, 128))),
                                (Utility.Rand(rand, 10) == 0 ? Utility.Rand(rand, 255) : 192));
                        }
                        else
                        {
                            sb.Color = Color.FromArgb(
                                (Utility.Rand(rand, 10) == 0 ? Utility.Rand(rand, 255) : 255),
                                (Utility.Rand(rand, 10) == 0 ? 0 : Utility.Rand(rand, 192)),
                                (Utility.Rand(rand, 10) == 0 ? 0 : Utility.Rand(rand, 192)));
                        }
                        g.FillRectangle(sb, x * s, y * s, s, s);
                    }
                }
            sb.Dispose();
            sb = null;

            g.Dispose();
            g = null;
            return dstImg;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            float sqrt2 = (float)Math.Sqrt(2);
            // Integer division comes first: a width of 600 gives 100, then 100/√2 ≈ 70.7, so d is
            // 71.
            d = (int)(srcImg.Width / 6 / sqrt2) + 1;
            float width = (8.0f * d / 3);
            float r1 = (2.0f * d / sqrt2);
            float d0 = (2.0f * d * sqrt2 / 3);
            float d1 = width * sqrt2;
            offset = (2.0f * d / 3) / sqrt2;

            // Height ignores the source: for d 71, w ≈ 18*71*1.414/3-3 ≈ 599 and h ≈ 8*71*1.414-3
            // ≈ 800.
            int w = (int)(18.0f * d * sqrt2 / 3 - 3);
            int h = (int)(8.0f * d * sqrt2 - 3);

            Bitmap dstImg = MyImage.NewImage(srcImg, w, h);

            Graphics g = System.Drawing.Graphics.FromImage(dstImg);
            g.Clear(Color.Black);

            tmpImg1 = MyImage.NewImage(srcImg, 4 * d, 4 * d);

            float yOffset = -1;
            bool d1dispose = true;
            bool drop2_1dispose = false;
            bool yOffsetDispose = false;

            // Without the outer branch, only the first cube of each row asks for a new tile and
            // the other two repeat it. Otherwise either every cube gets its own tile, or none asks
            // and the cached tile repeats throughout.
            if (Utility.Rand(rand, 5) != 0)
            {
                if (Utility.Rand(rand, 2) == 0)
                {
                    d1dispose = true;
                    drop2_1dispose = true;
                    yOffsetDispose = true;
                }
                else
                {
                    d1dispose = false;
                    drop2_1dispose = false;
                    yOffsetDispose = false;
                }
            }
            // Each row puts tiles at r1 and at d1+r1+d0-4, lowered by r1, and one at d1-2 between
            // them at the row's own height, which staggers the diamonds.
            DrawCube(g, r1, yOffset + r1, d1dispose);
            DrawCube(g, (d1 + r1 + d0 - 4), yOffset + r1, drop2_1dispose);
            DrawCube(g, (d1 - 2), yOffset, yOffsetDispose);

            // Rows step down by 2d√2, half a tile's diagonal, less one further pixel per row.
            yOffset = (2 * d) * sqrt2 - 2;
            DrawCube(g, r1, yOffset + r1, d1dispose);
            DrawCube(g, (d1 + r1 + d0 - 4), yOffset + r1, drop2_1dispose);
            DrawCube(g, (d1 - 2), yOffset, yOffsetDispose);

            yOffset = (4 * d) * sqrt2 - 3;
            DrawCube(g, r1, yOffset + r1, d1dispose);
            DrawCube(g, (d1 + r1 + d0 - 4), yOffset + r1, drop2_1dispose);
            DrawCube(g, (d1 - 2), yOffset, yOffsetDispose);

            yOffset = (6 * d) * sqrt2 - 4;
            // The closing row holds only the middle tile and uses the first-column flag.
            DrawCube(g, (d1 - 2), yOffset, d1dispose);

            g.Dispose();
            g = null;

            // Tiles are scratch images for this call; only dstImg is returned.
            Utility.DisposeImage(ref tmpImg1);
            Utility.DisposeImage(ref tmpImg2);
            Utility.DisposeImage(ref tmpImg3);

            return dstImg;
        }
    }
}
