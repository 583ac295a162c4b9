/*
 * Shifts each of the four channels of a clone by a percentage in -100..100. A negative amount
 * scales the channel towards 0, and a positive one moves it towards 255 by that share of the
 * remaining headroom. Red, green and blue take their amounts from Int1..Int3 and alpha from Int4;
 * the clone then passes through ApplyBrush.
 */
using System.Drawing;

namespace RenleZa
{
    public class RedGreenBlue : Filter
    {
        public override void Init()
        {
            effectType = EffectType.RedGreenBlue;
            info.Initialize(effectType, true, false, true,
                new IntParameter[] {
                new IntParameter(LanguageItem.DESC_RGBCMYK, 0, -100, 100, LanguageItem.Red, "%", false, Color.FromArgb(0, 255, 255), Color.FromArgb(255, 0, 0)),
                new IntParameter(LanguageItem.DESC_RGBCMYK, 0, -100, 100, LanguageItem.Green, "%", false, Color.FromArgb(255, 0, 255), Color.FromArgb(0, 255, 0)),
                new IntParameter(LanguageItem.DESC_RGBCMYK, 0, -100, 100, LanguageItem.Blue, "%", false, Color.FromArgb(255, 255, 0), Color.FromArgb(0, 0, 255)),
                new IntParameter(LanguageItem.DESC_RGBAlpha, 0, -100, 100, LanguageItem.Alpha, "%", false, Color.White, Color.Black) });
        }

        public override void RandomValues()
        {
            // Only the colour shifts are randomized; the alpha shift in Int4 keeps its value.
            info.Int1 = -100 + Utility.Rand(rand, 201);
            info.Int2 = -100 + Utility.Rand(rand, 201);
            info.Int3 = -100 + Utility.Rand(rand, 201);
        }

        public override IFilter Clone()
        {
            return Clone(new RedGreenBlue());
        }

        public override int GetParamCount()
        {
            return 36;
        }

        public override void SetParam(int index)
        {
            // Three groups of 12 presets each move one channel from -60 to 50 in steps of 10 while
            // the other two stay at 0; index 13, for instance, sets green to -50.
            if (index < 12)
            {
                info.Int1 = -60 + 10 * (index);
                info.Int2 = 0;
                info.Int3 = 0;
            }
            else if (index < 24)
            {
                info.Int1 = 0;
                info.Int2 = -60 + 10 * (index - 12);
                info.Int3 = 0;
            }
            else
            {
                info.Int1 = 0;
                info.Int2 = 0;
                info.Int3 = -60 + 10 * (index - 24);
            }
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt123(language);
        }

        public RedGreenBlue()
        {
            Init();
        }
        /// <summary>
        /// Values are stored as given, without checking them against -100..100.
        /// </summary>
        public RedGreenBlue(int r, int g, int b)
        {
            Init();
            info.Int1 = r;
            info.Int2 = g;
            info.Int3 = b;
        }
        public RedGreenBlue(int r, int g, int b, int a)
        {
            Init();
            info.Int1 = r;
            info.Int2 = g;
            info.Int3 = b;
            info.Int4 = a;
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            // A change of zero leaves its channel untouched, since neither branch below runs.
            int redChange = info.Int1;
            int greenChange = info.Int2;
            int blueChange = info.Int3;
            int alphaChange = info.Int4;

            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap img = (Bitmap)srcImg.Clone();
            // get workspace
            System.Drawing.Imaging.BitmapData imgData = Utility.LockBits(img, width, height);

            // process
            int imgOffset = imgData.Stride - width * 4;
            byte* imgPtr = (byte*)imgData.Scan0.ToPointer();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // With v the channel value and c the change, a negative c gives v + v * c /
                    // 100 (200 at -50 becomes 100) and a positive c gives v + (255 - v) * c / 100
                    // (55 at 40 becomes 135). Integer division truncates toward zero; for c in
                    // -100..100 the result stays within 0..255, so the byte cast does not wrap.
                    if (redChange < 0)
                        imgPtr[2] = (byte)(imgPtr[2] + ((imgPtr[2] * redChange) / 100));
                    else if (redChange > 0)
                        imgPtr[2] = (byte)(imgPtr[2] + (((255 - imgPtr[2]) * redChange) / 100));

                    if (greenChange < 0)
                        imgPtr[1] = (byte)(imgPtr[1] + ((imgPtr[1] * greenChange) / 100));
                    else if (greenChange > 0)
                        imgPtr[1] = (byte)(imgPtr[1] + (((255 - imgPtr[1]) * greenChange) / 100));

                    if (blueChange < 0)
                        imgPtr[0] = (byte)(imgPtr[0] + ((imgPtr[0] * blueChange) / 100));
                    else if (blueChange > 0)
                        imgPtr[0] = (byte)(imgPtr[0] + (((255 - imgPtr[0]) * blueChange) / 100));

                    // Alpha, the fourth byte of each pixel, follows the same rule.
                    if (alphaChange < 0)
                        imgPtr[3] = (byte)(imgPtr[3] + ((imgPtr[3] * alphaChange) / 100));
                    else if (alphaChange > 0)
                        imgPtr[3] = (byte)(imgPtr[3] + (((255 - imgPtr[3]) * alphaChange) / 100));

                    imgPtr += 4;
                }
                imgPtr += imgOffset;
            }
            // release workspace
            Utility.UnlockBits(img, imgData);

            return ApplyBrush(srcImg, img);
        }
    }
}
