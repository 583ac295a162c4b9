/*
 * Replaces each pixel's red, green and blue with the median of that channel over a square window
 * of side 2 * radius + 1 centred on it. It reads from the locked source and writes into a locked
 * clone. Each channel is sorted separately by inserting values one at a time with Sort, so the
 * result can combine channels from different neighbours. The window is clipped at the image edges,
 * and the clone passes through ApplyBrush at the end.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
    public class Median : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Median;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_BlurRadius, 1, 1, 5, LanguageItem.Radius, "px"));
        }

        public override IFilter Clone()
        {
            return Clone(new Median());
        }

        public Median()
        {
            Init();
        }

        public override int GetParamCount()
        {
            return 5;
        }

        public override void SetParam(int index)
        {
            // Presets 0..4 give radius 1..5.
            info.Int1 = 1 + index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        /// <summary>
        /// Inserts val into the sorted prefix row[0..count-1], shifting larger entries up one slot,
        /// so the prefix stays sorted and then holds count + 1 values; a value equal to an existing
        /// one goes after it. Example: 2, 5, 9 with val 4 and count 3 becomes 2, 4, 5, 9. The
        /// caller must size row for count + 1 entries.
        /// </summary>
        private void Sort(int[] row, int val, int count)
        {
            if (count == 0)
            {
                row[0] = val;
            }
            else
            {
                if (count == 1)
                {
                    if (val < row[0])
                    {
                        row[1] = row[0];
                        row[0] = val;
                    }
                    else
                    {
                        row[1] = val;
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (val < row[i])
                        {
                            for (int j = count; j > i; j--)
                            {
                                row[j] = row[j - 1];
                            }
                            row[i] = val;
                            return;
                        }
                    }
                    row[count] = val;
                }
            }
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            // get workspace
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            Bitmap img = (Bitmap)srcImg.Clone();
            BitmapData imgData = Utility.LockBits(img, width, height);

            // process
            int stride = srcData.Stride;
            int offset = stride - width * 4;
            int res;
            int red;
            int ky;
            int kx;
            int pos;
            int dy;
            int dx;
            int green;
            int blue;
            int radius = info.Int1;
            // Window side; radius 2 gives 5, so each channel array holds up to 25 values.
            int diam = 2 * radius + 1;

            int[] rArray = new int[diam * diam];
            int[] gArray = new int[diam * diam];
            int[] bArray = new int[diam * diam];

            byte* p = (byte*)srcData.Scan0.ToPointer();
            byte* imgPtr;

            byte* ptr = (byte*)imgData.Scan0.ToPointer();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Number of in-image neighbours gathered so far, which is also the length of
                    // the sorted prefix that Sort extends.
                    int len = 0;
                    for (ky = 0; ky < diam; ky++)
                    {
                        dy = ky - radius;
                        pos = y + dy;
                        if (pos >= 0)
                        {
                            // Rows past the bottom only get further away as ky grows, so the row
                            // loop stops here; rows above the top are skipped by the pos >= 0
                            // test.
                            if (pos > (height - 1))
                            {
                                break;
                            }
                            for (kx = 0; kx < diam; kx++)
                            {
                                dx = kx - radius;
                                pos = x + dx;
                                if (pos >= 0)
                                {
                                    if (pos > (width - 1))
                                    {
                                        break;
                                    }
                                    // p points at the current source pixel, so a neighbour lies dy
                                    // rows of stride bytes and dx pixels of four bytes away from
                                    // it.
                                    imgPtr = p + (dy * stride + dx * 4);
                                    Sort(rArray, imgPtr[2], len);
                                    Sort(gArray, imgPtr[1], len);
                                    Sort(bArray, imgPtr[0], len);
                                    ++len;
                                }
                            }
                        }
                    }
                    // Picks the middle of the len sorted values: a full 3x3 window gives len 9 and
                    // index 4; at a corner with radius 1, len is 4 and index 2 picks the upper of
                    // the two middle values.
                    res = len / 2;
                    red = rArray[res];
                    green = gArray[res];
                    blue = bArray[res];
                    ptr[2] = Utility.ClampToByte(red);
                    ptr[1] = Utility.ClampToByte(green);
                    ptr[0] = Utility.ClampToByte(blue);

                    p += 4; ptr += 4;
                }
                p += offset;
                ptr += offset;
            }

            // release workspace
            Utility.UnlockBits(img, imgData);
            Utility.UnlockBits(srcImg, srcData);

            return ApplyBrush(srcImg, img);
        }
    }
}
