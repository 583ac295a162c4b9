/*
 * Remaps each pixel through a circle inversion blended with the identity. Each output pixel is
 * sampled at ten sub-pixel offsets with bilinear interpolation. info.Int1 sets the blend as a
 * percentage, and SetParam and GetParamName step it through a fixed preset list. Apply reads the
 * source through locked bitmap data and writes into a locked clone, then patches the centre pixel
 * and passes the result to ApplyBrush.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using RenleZa;

namespace PopArtLibrary
{
    public class PolarInversion : Filter		// 極座標反転
    {
        public override void Init()
        {
            effectType = EffectType.特殊_極座標反転;
            info.Initialize(effectType, false, false, true, new IntParameter(Lang.設定_強度, 100, -200, 200, Lang.単位_e, ""));
        }

        public override IFilter Clone()
        {
            return base.Clone(new PolarInversion());
        }

        public override int GetParamCount()
        {
            return 40;
        }

        public override int GetParamMainIndex()
        {
            return 30;
        }

        public override void SetParam(int index)
        {
            // Forty presets from -200 to 190 in steps of 10; the main index 30 gives 100, the
            // default.
            info.Int1 = -200 + 10 * index;
        }

        public override string GetParamName(int language, int index)
        {
            // Changes info.Int1 as a side effect, so the label is formatted from the preset value.
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public PolarInversion()
        {
            Init();
        }

        public PolarInversion(int amount)
        {
            Init();

            info.Int1 = amount;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            float cx = width / 2F, cy = height / 2F;
            // Radius of the inversion circle is half the smaller dimension: for 400x300, cr = 150
            // and r2 = 22500.
            float cr = Math.Min(cx, cy);
            float r2 = cr * cr;
            // 1 means pure inversion and 0 leaves the image unchanged; values outside 0..1
            // extrapolate.
            float amount = info.Int1 / 100F;

            int gridSize = 3;
            int subPixels = gridSize * gridSize + 1;
            PointF[] subPixel = new PointF[subPixels];

            //  Get the sub-pixel sampling offsets
            for (int i = 0; i < subPixels; i++)
            {
                // Ten offsets inside the unit square: dY steps by 0.1, and dX is the fractional
                // part of 3i/10. This gives (0,0), (0.3,0.1), (0.6,0.2), (0.9,0.3), (0.2,0.4) and
                // so on.
                double dX = (i * gridSize) / (double)subPixels;
                double dY = i / (double)subPixels;
                dX = dX - (int)dX;
                subPixel[i] = new PointF((float)dX, (float)dY);
            }

            //  Lock the output bitmap data
            Bitmap result = (Bitmap)srcImg.Clone();
            BitmapData dstData = Utility.LockBits(result, width, height);

            //  Get the source image data
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);

            // Bytes of padding at the end of each row beyond 4 bytes per pixel. The destination
            // pointer is advanced by the same amount, so both bitmaps must share a stride.
            int srcOffset = srcData.Stride - width * 4;

            unsafe
            {
                //  Do the processing
                byte* src = (byte*)srcData.Scan0.ToPointer();
                byte* srcxy = src;
                byte* dst = (byte*)dstData.Scan0.ToPointer();

                for (int y = 0; y < height; y++)
                {
                    float dy2 = y - cy;

                    for (int x = 0; x < width; x++)
                    {
                        float dx2 = x - cx;
                        float ry = 0F, gy = 0F, by = 0F;

                        //  Sample each sub-pixel
                        foreach (PointF p in subPixel)
                        {
                            float dx = dx2 + p.X;
                            float dy = dy2 - p.Y;
                            // Scale factor for the offset from the centre, (1 - amount) + amount *
                            // r2 / d². With amount 1 a point at distance d moves to r2 / d: with
                            // cr = 150, a point at 75 lands at 300 and a point at 150 stays put.
                            // With amount 0 the factor is 1.
                            float len = (1 - amount) * 1 + (r2 / (dx * dx + dy * dy)) * amount;
                            // The remainder wraps coordinates that fall outside the image. C#
                            // keeps the sign of the dividend, so negatives are shifted up by the
                            // size below: -5 in a 100-pixel row becomes 95.
                            int xx = (int)((dx * len + cx)) % width;
                            int yy = (int)(dy * len + cy) % height;

                            if (xx < 0) xx = width + xx;
                            if (yy < 0) yy = height + yy;

                            //	Work out the weighting values
                            float xw = dx * len - (float)Math.Floor(dx * len);
                            float yw = dy * len - (float)Math.Floor(dy * len);
                            float xw1 = 1 - xw;
                            float yw1 = 1 - yw;

                            // it sums only the weights actually used, so dividing by it
                            // renormalises when neighbours past the right or bottom edge are
                            // skipped. At the right edge with xw = 0.25 and yw = 0, only weight
                            // 0.75 remains, and the pixel keeps its full value.
                            float rt = 0F, gt = 0F, bt = 0F, it = 0F;

                            src = ((byte*)srcData.Scan0) + yy * srcData.Stride + 4 * xx;
                            // Bytes 2, 1 and 0 of each 4-byte pixel are taken as red, green and
                            // blue. The fourth byte is never written, so the clone's alpha stays
                            // as it was.
                            rt += xw1 * yw1 * src[2];
                            gt += xw1 * yw1 * src[1];
                            bt += xw1 * yw1 * src[0];
                            it += xw1 * yw1;

                            //	Add in contributions from the three neighbouring pixels - taking into account boundary conditions
                            if (xx < width - 1)
                            {
                                src = ((byte*)srcData.Scan0) + yy * srcData.Stride + 4 * xx + 4;
                                rt += xw * yw1 * src[2];
                                gt += xw * yw1 * src[1];
                                bt += xw * yw1 * src[0];
                                it += xw * yw1;
                            }
                            if (yy < height - 1)
                            {
                                src = ((byte*)srcData.Scan0) + (yy + 1) * srcData.Stride + 4 * xx;
                                rt += xw1 * yw * src[2];
                                gt += xw1 * yw * src[1];
                                bt += xw1 * yw * src[0];
                                it += xw1 * yw;
                            }
                            if (xx < width - 1 && yy < height - 1)
                            {
                                src = ((byte*)srcData.Scan0) + (yy + 1) * srcData.Stride + 4 * xx + 4;
                                rt += xw * yw * src[2];
                                gt += xw * yw * src[1];
                                bt += xw * yw * src[0];
                                it += xw * yw;
                            }
                            ry += rt / it;
                            gy += gt / it;
                            by += bt / it;
                        }

                        //	Average them all out
                        dst[2] = (byte)(ry / subPixels);
                        dst[1] = (byte)(gy / subPixels);
                        dst[0] = (byte)(by / subPixels);

                        srcxy += 4;
                        dst += 4;
                    }

                    srcxy += srcOffset;
                    dst += srcOffset;
                }
            }

            Utility.UnlockBits(result, dstData);
            Utility.UnlockBits(srcImg, srcData);

            // Replaces the centre pixel with its left neighbour. When both dimensions are even,
            // the first sub-sample of that pixel lies exactly on the centre, where d² is zero and
            // the scale factor has no finite value.
            Utility.SetPixel(result, result.Width / 2, result.Height / 2, Utility.GetPixel(result, result.Width / 2 - 1, result.Height / 2));
            return ApplyBrush(srcImg, result);
        }
    }
}
