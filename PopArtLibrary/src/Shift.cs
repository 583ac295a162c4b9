/*
 * Shifts alternating horizontal bands of rows in opposite directions, wrapping pixels around the
 * image width. info.Int1 is the shift in pixels and info.Int2 the band height in rows. Apply
 * builds a per-pixel coordinate map and passes it to Deform.OffsetFilterAbs.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using RenleZa;

namespace PopArtLibrary
{
    public class Shift : Filter		// シフト
    {
        public override void Init()
        {
            effectType = EffectType.特殊_シフト;
            info.Initialize(effectType, false, false, true, new IntParameter(Lang.設定_水平シフト量, 20, 0, 500, Lang.単位_ピクセル, "px"), new IntParameter(Lang.設定_垂直シフト量, 4, 1, 100, Lang.単位_本おき, "px"));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Shift());
        }

        public override int GetParamCount()
        {
            return 16;
        }

        public override void SetParam(int index)
        {
            // Sixteen presets pairing shift and band height: index 0 gives 2 and 1, index 15 gives
            // 32 and 16.
            info.Int1 = 2 + 2 * index;
            info.Int2 = 1 + index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        public Shift()
        {
            Init();
        }

        public Shift(int horizontal, int vertical)
        {
            Init();

            info.Int1 = horizontal;
            info.Int2 = vertical;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int p = info.Int1;
            int q = info.Int2;

            // A zero shift returns a plain copy without going through ApplyBrush.
            if (p == 0) return (Bitmap)srcImg.Clone();

            int w = srcImg.Width;
            int h = srcImg.Height;
            Point[,] dstPos = new Point[w, h];

            for (int y = 0; y < h; y++)
            {
                // Bands of q rows alternate in sign: with q = 4, rows 0-3 get +p, rows 4-7 get -p
                // and rows 8-11 get +p again. Int2 must be nonzero; its parameter range starts at
                // 1.
                int offset = (y / q) % 2 == 0 ? p : -p;

                for (int x = 0; x < w; x++)
                {
                    int xx = x + offset;

                    // Wraps horizontally. The remainder brings back a shift of any size, including
                    // one larger than w.
                    if (xx < 0) xx = (xx % w + w) % w;
                    // For w = 100, an xx of -130 becomes 70 and one of 250 becomes 50.
                    if (xx > w - 1) xx = xx % w;

                    dstPos[x, y].X = xx;
                    dstPos[x, y].Y = y;
                }
            }

            return ApplyBrush(srcImg, Deform.OffsetFilterAbs(srcImg, dstPos));
        }
    }
}
