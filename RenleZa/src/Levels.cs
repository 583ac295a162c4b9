/*
 * Remaps red, green and blue of a clone in three steps per pixel: an input range is stretched to
 * 0..255, the result is squeezed into an output range, and a gamma table is applied last. The
 * flags Bool1..Bool3 choose which channels take the two range steps, while gamma acts on all
 * three. The adjusted clone is returned as is, without ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
    public class Levels : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Levels;
            info.Initialize(effectType, false, true, true, new IntParameter(LanguageItem.DESC_Default, 0, 0, 255, LanguageItem.Min, "", false, Color.Black, Color.White),
                new IntParameter(LanguageItem.DESC_Default, 255, 0, 255, LanguageItem.Max, "", false, Color.Black, Color.White),
                new IntParameter(LanguageItem.DESC_Gamma, 100, 10, 999, LanguageItem.Gamma, "", false, Color.Black, Color.White),
                new IntParameter(LanguageItem.DESC_Default, 0, 0, 255, LanguageItem.Min, "", false, Color.Black, Color.White),
                new IntParameter(LanguageItem.DESC_Default, 255, 0, 255, LanguageItem.Max, "", false, Color.Black, Color.White),
                new BoolParameter(LanguageItem.DESC_Red, true, LanguageItem.Red),
                new BoolParameter(LanguageItem.DESC_Green, true, LanguageItem.Green),
                new BoolParameter(LanguageItem.DESC_Blue, true, LanguageItem.Blue));
        }

        /// <summary>
        /// Randomizes every parameter but then restores the three channel flags, so the channel
        /// selection is never randomized.
        /// </summary>
        public override void RandomValues()
        {
            bool fixedR = info.Bool1;
            bool fixedG = info.Bool2;
            bool fixedB = info.Bool3;

            info.RandomValues(rand);

            info.Bool1 = fixedR;
            info.Bool2 = fixedG;
            info.Bool3 = fixedB;
        }

        public override IFilter Clone()
        {
            return Clone(new Levels());
        }

        public override int GetParamCount()
        {
            return 40;
        }

        public override int GetParamMainIndex()
        {
            return 4;
        }

        /// <summary>
        /// The first 20 presets narrow the input range from both ends by 5 per step with the output
        /// at full range: index 0 gives 5..250 and index 19 gives 100..155. Indexes 20..39 narrow
        /// the output range the same way with the input at full range.
        /// </summary>
        public override void SetParam(int index)
        {
            if (index < 20)
            {
                info.Int1 = 5 + 5 * index;
                info.Int2 = 250 - 5 * index;
                info.Int4 = 0;
                info.Int5 = 255;
            }
            else
            {
                info.Int1 = 0;
                info.Int2 = 255;
                info.Int4 = 5 + 5 * (index - 20);
                info.Int5 = 250 - 5 * (index - 20);
            }
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            if (index < 20)
            {
                return LP.Text(language, LanguageItem.InputLevels) + ", " + info.TextInt2(language, 1, 2);
            }
            else
            {
                return LP.Text(language, LanguageItem.OutputLevels) + ", " + info.TextInt2(language, 4, 5);
            }
        }

        public Levels()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap img = (Bitmap)srcImg.Clone();
            int imgWidth = img.Width;
            int imgHeight = img.Height;
            // Min and Max let the two ends come in either order, so Int1 = 200 with Int2 = 50
            // behaves like 50..200.
            float inputMin = Math.Min(info.Int1, info.Int2);
            float inputMax = Math.Max(info.Int1, info.Int2);
            float inputScale = inputMax - inputMin;
            float outputMin = Math.Min(info.Int4, info.Int5);
            float outputMax = Math.Max(info.Int4, info.Int5);
            float outputScale = outputMax - outputMin;
            double gamma = info.Int3 / 100.0;
            byte[] gammaTable = new byte[256];

            // The table is filled only when gamma differs from 1.0 (Int3 = 100); otherwise it is
            // never read, since the lookup below makes the same test.
            if (info.Int3 != 100)
            {
                double inverse = 1 / gamma;
                for (int i = 0; i < 256; i++)
                {
                    // Each entry raises the normalised value to 1/gamma and rounds: with Int3 =
                    // 200, entry 64 is (64/255)^0.5 * 255 = 127.75, stored as 128.
                    gammaTable[i] = (byte)Math.Min(255, (int)((Math.Pow((i / 255.0), inverse) * 255) + 0.5));
                }
            }
            BitmapData imgData = Utility.LockBits(img, imgWidth, imgHeight);
            // Padding bytes at the end of each row, skipped after the inner loop.
            int offset = imgData.Stride - imgWidth * 4;
            unsafe
            {
                byte* pointer = (byte*)imgData.Scan0.ToPointer();
                for (int y = 0; y < imgHeight; y++)
                {
                    for (int x = 0; x < imgWidth; x++)
                    {
                        if (info.Bool1)
                        {
                            float value = pointer[2];
                            // A full input range 0..255 would be the identity, so the step is
                            // skipped. Values outside the range clip to 0 or 255; inside, with
                            // range 50..200, the value 125 becomes 75 * 255 / 150 = 127.5.
                            if (inputScale < 255f)
                            {
                                if (value < inputMin)
                                    value = 0f;
                                else if (value > inputMax)
                                    value = 255f;
                                else
                                    value = ((value - inputMin) * 255f) / inputScale;
                            }
                            // Compresses 0..255 into outputMin..outputMax: with output 5..250, 0
                            // becomes 5 and 255 becomes 250.
                            if (outputScale < 255f)
                            {
                                value = outputMin + ((value * outputScale) / 255f);
                            }
                            pointer[2] = Utility.ClampToByte(value);
                        }

                        if (info.Bool2)
                        {
                            float value = pointer[1];
                            if (inputScale < 255f)
                            {
                                if (value < inputMin)
                                    value = 0f;
                                else if (value > inputMax)
                                    value = 255f;
                                else
                                    value = ((value - inputMin) * 255f) / inputScale;
                            }
                            if (outputScale < 255f)
                            {
                                value = outputMin + ((value * outputScale) / 255f);
                            }
                            pointer[1] = Utility.ClampToByte(value);
                        }

                        if (info.Bool3)
                        {
                            float value = pointer[0];
                            if (inputScale < 255f)
                            {
                                if (value < inputMin)
                                    value = 0f;
                                else if (value > inputMax)
                                    value = 255f;
                                else
                                    value = ((value - inputMin) * 255f) / inputScale;
                            }
                            if (outputScale < 255f)
                            {
                                value = outputMin + ((value * outputScale) / 255f);
                            }
                            pointer[0] = Utility.ClampToByte(value);
                        }

                        // Gamma runs after the range steps and on all three channels, whatever the
                        // channel flags say.
                        if (info.Int3 != 100)
                        {
                            pointer[2] = gammaTable[pointer[2]];
                            pointer[1] = gammaTable[pointer[1]];
                            pointer[0] = gammaTable[pointer[0]];
                        }

                        pointer += 4;
                    }
                    pointer += offset;
                }
            }
            Utility.UnlockBits(img, imgData);
            return img;
        }
    }
}
