/*
 * Smudges a bitmap in place along a brush stroke. FillSize holds the dab's top-left corner in X
 * and Y and the brush size in Width and Height. Each two-argument Apply call made while Start is
 * true draws one dab, pulling colour from pixels shifted toward the previous position into the
 * pixels under the brush. Setting Start clears the previous position, so the first call of a
 * stroke only records an anchor. Per-pixel blend weights are cached in factors and dropped when
 * the tip, hardness or brush size changes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
    public class SmudgeTool : RenleZa.Filter
    {
        public override void Init()
        {
            effectType = RenleZa.EffectType.SMUDGE;
        }

        public override RenleZa.IFilter Clone()
        {
            // The copy takes only tip, hardness and rectangle; stroke state, previous direction
            // and the weight cache start fresh.
            return new SmudgeTool(BrushTip, Hardness, FillSize);
        }

        private Rectangle size;
        private bool start = false;

        /// <summary>
        /// This is the unit direction of the previous dab, averaged with the current direction to
        /// smooth the smear. Setting Start does not clear it.
        /// </summary>
        private double prevdx = 0;
        private double prevdy = 0;
        /// <summary>
        /// Holds the blend weight for each brush cell, indexed [x, y]; null means the weights are
        /// rebuilt on the next dab.
        /// </summary>
        private double[,] factors = null;

        public SmudgeTool(RenleZa.BrushTipType b, int h, Rectangle fillSize)
        {
            Init();
            BrushTip = b;
            Hardness = h;
            FillSize = fillSize;
        }

        public bool Start
        {
            get { return this.start; }
            set
            {
                this.start = value;
                // Marking the previous position as unknown makes the next Apply record an anchor
                // instead of smearing from where the last stroke ended.
                prevX = -1;
                prevY = -1;
            }
        }

        private RenleZa.BrushTipType brushTip = RenleZa.BrushTipType.RoundTip;
        public RenleZa.BrushTipType BrushTip
        {
            get { return brushTip; }
            set { factors = null; brushTip = value; }
        }

        private int hardness = 100;
        public int Hardness
        {
            get { return hardness; }
            set { if (hardness != value) { factors = null; } hardness = value; }
        }

        public Rectangle FillSize
        {
            get { return size; }
            set
            {
                // Only a change of size invalidates the weights; moving X or Y keeps them, because
                // they depend only on a cell's place inside the brush.
                if (value.Width != size.Width || value.Height != size.Height) { factors = null; }
                size = value;
            }
        }

        private int prevX = -1;
        private int prevY = -1;

        public override Bitmap Apply(Bitmap srcImg)
        {
            return (Bitmap)(srcImg.Clone());
        }

        public unsafe override void Apply(Bitmap srcImg, Bitmap orgImg)
        {
            if (!start)
                return;
            if (prevX == -1 || prevY == -1)
            {
                prevX = size.X;
                prevY = size.Y;
                return;
            }
            // dx and dy point from the current position back toward the previous one, so colour is
            // pulled from where the brush has been.
            double dx = prevX - size.X;
            double dy = prevY - size.Y;
            // Steps under 2 px on both axes are ignored without updating prevX and prevY, so small
            // moves add up until one axis reaches 2.
            if (Math.Abs(dx) < 2 && Math.Abs(dy) < 2) { return; }
            // The dab is drawn one pixel larger than FillSize, and the decrements at the end undo
            // this. The early returns above leave before this point, so they need no undo.
            size.Width++;
            size.Height++;

            try
            {
                int startX = size.X;
                int startY = size.Y;
                if (size.Width == 2)
                {
                    // Reducing dx and dy to -1, 0 or 1 picks the adjacent pixel toward the
                    // previous position; here size.Width is 2, meaning a 1 px brush.
                    if (dx != 0) { dx /= Math.Abs(dx); }
                    if (dy != 0) { dy /= Math.Abs(dy); }

                    Color px0 = RenleZa.Utility.GetPixel(srcImg, startX + (int)(dx), startY + (int)(dy));
                    Color px1 = RenleZa.Utility.GetPixel(srcImg, startX, startY);
                    // The weights sum to 100. Hardness 70 takes 70 % of the trailing neighbour and
                    // 30 % of the pixel itself, and hardness 100 copies the neighbour outright.
                    double fact0 = (double)hardness;
                    double fact1 = 100 - (double)hardness;
                    RenleZa.Utility.SetPixel(srcImg, startX, startY,
                        Color.FromArgb(
                        (byte)((fact0 * px0.A + fact1 * px1.A) / 100),
                        (byte)((fact0 * px0.R + fact1 * px1.R) / 100),
                        (byte)((fact0 * px0.G + fact1 * px1.G) / 100),
                        (byte)((fact0 * px0.B + fact1 * px1.B) / 100)));
                }
                else
                {
                    bool calcFactros = false;
                    if (factors == null)
                    {
                        factors = new double[size.Width, size.Height];
                        calcFactros = true;
                    }
                    int W = size.Width;
                    double R = W / 2d;
                    double R2 = R * R;
                    double length = RenleZa.MyMath.Pythagoras(dx, dy);
                    double cos = dx / length;
                    double sin = dy / length;
                    // The offset is the sum of the current and previous unit directions, times (W
                    // + 7) / 3, times the distance moved capped at 20 and divided by 20. For W =
                    // 11 moving 10 px in an unchanged direction: 2 × 18 / 3 × 10 / 20 = 6 px.
                    // While prevdx and prevdy are 0 the offset is half as large.
                    dx = (cos + prevdx) * (W + 7.0) / 3.0 * Math.Min(length, 20) / 20.0;
                    dy = (sin + prevdy) * (W + 7.0) / 3.0 * Math.Min(length, 20) / 20.0;
                    prevdx = cos;
                    prevdy = sin;
                    // h·√h / 1000 scales hardness nonlinearly: 100 gives 1.0, 50 about 0.35 and 25
                    // gives 0.125, so low settings smear far more weakly.
                    double HARDNESS = hardness * Math.Sqrt((double)hardness) / 1000;

                    // In 32bpp ARGB each pixel is 4 bytes in B, G, R, A order, so index 2 below is
                    // red and index 3 is alpha.
                    BitmapData data = RenleZa.Utility.LockBits(srcImg, ImageLockMode.ReadWrite,
                        PixelFormat.Format32bppArgb);
                    byte* sp = (byte*)data.Scan0.ToPointer();

                    for (int y = 0; y < size.Height; y++)
                    {
                        if (startY + y >= 0 && startY + y < srcImg.Height)
                        {
                            double dy2 = ((double)(y) - R) * ((double)(y) - R);
                            for (int x = 0; x < size.Width; x++)
                            {
                                if (startX + x >= 0 && startX + x < srcImg.Width)
                                {
                                    byte* px0 = sp + data.Stride * (startY + y) + (startX + x) * 4;
                                    double dx2py2 = ((double)(x) - R) * ((double)(x) - R) + dy2;
                                    length = Math.Sqrt(dx2py2);
                                    // The shift fades from half the offset at the centre to 0 at
                                    // radius R. With W = 11 and an offset of 6, the centre samples
                                    // 3 px back. Square-tip corners beyond R get a negative factor
                                    // and sample slightly forward.
                                    double reverseFact = (R - length) / W;
                                    int ddx = startX + x + (int)(dx * reverseFact);
                                    // A source column outside the image falls back to the pixel's
                                    // own column, so that axis gets no shift.
                                    if ((ddx < 0) || (ddx >= srcImg.Width))
                                    {
                                        ddx = startX + x;
                                    }
                                    int ddy = startY + y + (int)(dy * reverseFact);
                                    if ((ddy < 0) || (ddy >= srcImg.Height))
                                    {
                                        ddy = startY + y;
                                    }
                                    // Source and destination share one locked buffer, so a source
                                    // cell already blended earlier in this row-major pass is read
                                    // in its new state.
                                    byte* px1 = sp + data.Stride * ddy + ddx * 4;

                                    if (brushTip == RenleZa.BrushTipType.RoundTip)
                                    {
                                        if (length <= R)
                                        {
                                            double fact0 = 0;
                                            if (calcFactros)
                                            {
                                                // The weight falls off with squared distance. With R
                                                // = 5.5 and HARDNESS 1 it is 1.0 at the centre,
                                                // about 0.70 at distance 3 and about 0.17 at
                                                // distance 5. Cells beyond R are left unchanged and
                                                // get no cached weight.
                                                double tmp = HARDNESS - HARDNESS * dx2py2 / R2;
                                                fact0 = Math.Min(1.0, tmp);
                                                // In the outermost 1 px ring the weight is scaled by
                                                // the distance left to R, which softens the edge; at
                                                // distance 5 this halves 0.17 to about 0.09.
                                                if (length > R - 1)
                                                {
                                                    fact0 = fact0 * (R - length);
                                                }
                                                factors[x, y] = fact0;
                                            }
                                            else
                                            {
                                                fact0 = factors[x, y];
                                            }
                                            double fact1 = 1 - fact0;

                                            px0[2] = (byte)Math.Min(255, fact0 * px1[2] + fact1 * px0[2]);
                                            px0[1] = (byte)Math.Min(255, fact0 * px1[1] + fact1 * px0[1]);
                                            px0[0] = (byte)Math.Min(255, fact0 * px1[0] + fact1 * px0[0]);
                                            px0[3] = (byte)Math.Min(255, fact0 * px1[3] + fact1 * px0[3] + 1);
                                        }
                                    }
                                    else
                                    {
                                        double fact0 = 0;
                                        if (calcFactros)
                                        {
                                            // For the square tip, the weight falls linearly with
                                            // the larger of the two axis distances from the centre
                                            // and reaches 0 at the border.
                                            double tmp = HARDNESS - HARDNESS * Math.Max(Math.Abs((double)(x) - R), Math.Abs((double)(y) - R)) / R;
                                            fact0 = Math.Min(1.0, tmp);
                                            factors[x, y] = fact0;
                                        }
                                        else
                                        {
                                            fact0 = factors[x, y];
                                        }
                                        double fact1 = 1 - fact0;

                                        px0[2] = (byte)Math.Min(255, fact0 * px1[2] + fact1 * px0[2]);
                                        px0[1] = (byte)Math.Min(255, fact0 * px1[1] + fact1 * px0[1]);
                                        px0[0] = (byte)Math.Min(255, fact0 * px1[0] + fact1 * px0[0]);
                                        px0[3] = (byte)Math.Min(255, fact0 * px1[3] + fact1 * px0[3] + 1);
                                    }
                                }
                            }
                        }
                    }

                    // Cells outside the image were skipped, so the cache is incomplete; rebuild it next dab.
                    if (calcFactros && (startX < 0 || startY < 0 || startX + size.Width > srcImg.Width || startY + size.Height > srcImg.Height))
                    {
                        factors = null;
                    }
                    RenleZa.Utility.UnlockBits(srcImg, data);
                }
            }
            catch (Exception ex)
            {
                // The error is reported, and the position and size updates below still run.
                RenleZa.MyMsgBox.ErrorBoxDev(ex);
            }

            prevX = size.X;
            prevY = size.Y;
            size.Width--;
            size.Height--;
        }
    }
}
