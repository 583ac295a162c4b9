/*
 * Reflects one part of the picture onto the rest, either left to right or top to bottom, and can
 * crop the result to the kept part plus its mirror image. Apply works on a clone of the source: it
 * locks the clone's pixels, overwrites every column or row past a cut-off position with its
 * reflection, unlocks, and may crop. The cut-off is a percentage of the width or height taken from
 * Int1, and Bool1 picks the axis. The finished bitmap goes with the untouched source to
 * ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
    public class Mirror : RenleZa.Filter
    {
        public Mirror() { Init(); }

        public override void Init()
        {
            effectType = RenleZa.EffectType.Photo_Mirror;
            // One integer parameter becomes Int1 (default 50, range 0 to 100, shown with a percent
            // sign), and two boolean parameters become Bool1 (default false) and Bool2 (default
            // true).
            info.Initialize(effectType, false, false, true,
                new RenleZa.IntParameter[] { new RenleZa.IntParameter((RenleZa.LanguageItem)1514, 50, 0, 100, (RenleZa.LanguageItem)1513, "%") },
                new RenleZa.BoolParameter[] { new RenleZa.BoolParameter((RenleZa.LanguageItem)1515, false, (RenleZa.LanguageItem)658),
                new RenleZa.BoolParameter((RenleZa.LanguageItem)811, true, (RenleZa.LanguageItem)375) });
        }

        public override RenleZa.IFilter Clone() { return base.Clone(new Mirror()); }

        public override int GetParamCount() { return 18; }

        public override int GetParamMainIndex() { return 4; }

        /// <summary>
        /// Indices 0–8 give horizontal mirroring at 10–90 percent, and 9–17 give vertical mirroring
        /// at the same steps; for example, index 12 gives Int1 = 40 and Bool1 = true.
        /// </summary>
        public override void SetParam(int index)
        {
            if (index < 9)
            {
                info.Int1 = 10 + 10 * index;
                info.Bool1 = false;
            }
            else
            {
                info.Int1 = 10 + 10 * (index - 9);
                info.Bool1 = true;
            }
        }

        public override string GetParamName(int language, int index)
        {
            // SetParam writes into this filter's own info, so asking for a name also changes the
            // current settings.
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            Bitmap returnImg = (Bitmap)srcImg.Clone();
            int width = returnImg.Width, height = returnImg.Height;
            // The cut-off pixel along the chosen axis; for example, a width of 200 with Int1 = 30
            // gives end = 60.
            int end = (info.Bool1 ? height : width) * info.Int1 / 100;
            var srcData = RenleZa.Utility.LockBits(returnImg, width, height);
            // Bytes of row padding beyond the pixels, skipped after each row because the loops
            // step four bytes per pixel.
            int scanline = srcData.Stride - width * 4;
            byte* s = (byte*)srcData.Scan0.ToPointer();
            byte* ss = s;

            if (info.Bool1)
            {
                for (int j = 0; j < height; j++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        if (j > end)
                        {
                            // Reflects row j about end; with end = 100, row 130 takes row 70,
                            // while with end = 60 and height 200, row 150 gives -30 and wraps to
                            // row 170.
                            int j1 = end - (j - end);
                            if (j1 < 0)
                                j1 = height + j1;
                            byte* ss1 = s + srcData.Stride * j1 + 4 * i;
                            // Only bytes 0 to 2 are copied, so the destination pixel keeps its own
                            // fourth byte.
                            ss[2] = ss1[2];
                            ss[1] = ss1[1];
                            ss[0] = ss1[0];
                        }
                        ss += 4;
                    }
                    ss += scanline;
                }
            }
            else
            {

                for (int j = 0; j < height; j++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        if (i > end)
                        {
                            int i1 = end - (i - end);
                            if (i1 < 0)
                                i1 = width + i1;
                            byte* ss1 = s + srcData.Stride * j + 4 * i1;
                            ss[2] = ss1[2];
                            ss[1] = ss1[1];
                            ss[0] = ss1[0];
                        }
                        ss += 4;
                    }
                    ss += scanline;
                }
            }

            RenleZa.Utility.UnlockBits(returnImg, srcData);

            // When Bool2 is off and the cut-off is below half, the image is cropped to 2 * end
            // along the axis, keeping the original strip and its full reflection; for example, a
            // width of 200 with end = 60 is cut to width 120.
            if (!info.Bool2 && info.Int1 < 50 && end > 0)
            {
                Bitmap mirroredPart = info.Bool1 ?
                    RenleZa.MyImage.Clone(returnImg, new Rectangle(0, 0, width, 2 * end)) :
                    RenleZa.MyImage.Clone(returnImg, new Rectangle(0, 0, 2 * end, height));

                RenleZa.Utility.DisposeImage(ref returnImg);
                returnImg = mirroredPart;
            }

            return ApplyBrush(srcImg, returnImg);
        }
    }
}
