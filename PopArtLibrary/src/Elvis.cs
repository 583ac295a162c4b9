/*
 * Turns a photo into a five-tone poster using one of three preset palettes, chosen by the effect
 * type given to the constructor. Apply first gamma-corrects a copy of the source and uses that
 * copy only to classify each pixel by brightness. Each pixel of a second source copy is then
 * replaced with one of the five palette colours. The result is redrawn onto a copy of itself,
 * optionally framed in the first tone, and handed to ApplyBrush with the original source. Init
 * must run after effectType is set, because it reads effectType to pick the palette.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
    public class Elvis : Filter
    {
        /// <summary>
        /// Each of the three known effect types gets the same gamma parameter (default 80, range 10
        /// to 500), the same frame flag (off by default) and five tones, and only the tone colours
        /// differ; for any other effect type info is left as it was.
        /// </summary>
        public override void Init()
        {
            if (effectType == EffectType._Elvis)
            {
                info.Initialize(effectType, true, false, true,
                                new IntParameter[] { new IntParameter(LanguageItem._Gamma, 80, 10, 500, LanguageItem._Coefficient) },
                                new BoolParameter[] { new BoolParameter(LanguageItem._OutsideFrame, false, LanguageItem._OutsideFrame_Info) },
                                new ColorParameter[] {
                                    new ColorParameter(Color.FromArgb(2, 6, 5), LanguageItem._Tone1),
                                    new ColorParameter(Color.FromArgb(90, 24, 0), LanguageItem._Tone2),
                                    new ColorParameter(Color.FromArgb(250, 128, 52), LanguageItem._Tone3),
                                    new ColorParameter(Color.FromArgb(255, 120, 90), LanguageItem._Tone4),
                                    new ColorParameter(Color.FromArgb(241, 154, 83), LanguageItem._Tone5)
                                },
                                null);
                return;
            }
            if (effectType == EffectType._Andy)
            {
                info.Initialize(effectType, true, false, true,
                                new IntParameter[] { new IntParameter(LanguageItem._Gamma, 80, 10, 500, LanguageItem._Coefficient) },
                                new BoolParameter[] { new BoolParameter(LanguageItem._OutsideFrame, false, LanguageItem._OutsideFrame_Info) },
                                new ColorParameter[] {
                                    new ColorParameter(Color.FromArgb(0, 0, 0), LanguageItem._Tone1),
                                    new ColorParameter(Color.FromArgb(255, 68, 23), LanguageItem._Tone2),
                                    new ColorParameter(Color.FromArgb(250, 120, 28), LanguageItem._Tone3),
                                    new ColorParameter(Color.FromArgb(245, 195, 84), LanguageItem._Tone4),
                                    new ColorParameter(Color.FromArgb(252, 223, 131), LanguageItem._Tone5)
                                },
                                null);
                return;
            }
            if (effectType == EffectType._Monroe)
            {
                info.Initialize(effectType, true, false, true,
                                new IntParameter[] { new IntParameter(LanguageItem._Gamma, 80, 10, 500, LanguageItem._Coefficient) },
                                new BoolParameter[] { new BoolParameter(LanguageItem._OutsideFrame, false, LanguageItem._OutsideFrame_Info) },
                                new ColorParameter[] {
                                    new ColorParameter(Color.FromArgb(28, 32, 64), LanguageItem._Tone1),
                                    new ColorParameter(Color.FromArgb(82, 122, 180), LanguageItem._Tone2),
                                    new ColorParameter(Color.FromArgb(80, 186, 255), LanguageItem._Tone3),
                                    new ColorParameter(Color.FromArgb(128, 224, 255), LanguageItem._Tone4),
                                    new ColorParameter(Color.FromArgb(140, 240, 255), LanguageItem._Tone5)
                                },
                                null);
                return;
            }
        }
        public override IFilter Clone()
        {
            return Clone(new Elvis(effectType));
        }
        public Elvis(EffectType effectType)
        {
            // effectType has to be assigned before Init runs, since Init chooses the palette from
            // it.
            this.effectType = effectType;
            Init();
        }
        public override int GetParamCount()
        {
            return 20;
        }
        /// <summary>
        /// The 20 presets run from 50 to 240 in steps of 10; for example index 5 gives 100, the one
        /// gamma value for which Apply skips the correction filter.
        /// </summary>
        public override void SetParam(int index)
        {
            info.Int1 = 50 + 10 * index;
        }
        public override string GetParamName(int language, int index)
        {
            // The preset is written into the live info.Int1 as a side effect, so asking for a
            // preset's name also changes the gamma that the next Apply will use.
            SetParam(index);
            return info.TextInt1(language);
        }
        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            // GetSrcImgInfo.
            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap filterImg = null;
            // A gamma of 100 means no correction, so a plain clone is used instead; either way
            // filterImg is a private bitmap that can be disposed after the loop.
            if (info.Int1 != 100)
            {
                Filter gammaCorrectionFilter = new GammaCorrection(info.Int1);
                filterImg = gammaCorrectionFilter.Apply(srcImg);
                gammaCorrectionFilter.Dispose();
            }
            else
                filterImg = (Bitmap)srcImg.Clone();

            // The result starts as a copy of the source, and the loop writes only the red, green
            // and blue bytes, so each pixel keeps its alpha from the source.
            Bitmap resultImg = (Bitmap)srcImg.Clone();

            // Lock image.
            BitmapData resultData = Utility.LockBits(resultImg, width, height);
            // The filter copy is locked as 32bpp ARGB, so each pixel is four bytes in blue, green,
            // red, alpha order; indices 0, 1 and 2 below are blue, green and red.
            BitmapData filterData = Utility.LockBits(filterImg, width, height, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // These are the padding bytes at the end of each row. They are taken from the filter
            // buffer's stride and added to both pointers after every row, so each row starts at
            // its true address.
            int offset = filterData.Stride - width * 4;

            byte* filterPtr = (byte*)filterData.Scan0.ToPointer();
            byte* resultPtr = (byte*)resultData.Scan0.ToPointer();

            for (int h = 0; h < height; ++h)
            {
                for (int w = 0; w < width; ++w)
                {
                    // The tests run from darkest to lightest, and the first match wins. Tone1 is
                    // for pixels whose three channels are all below 64, and Tone2 for pixels whose
                    // channels are all below 128.
                    if (filterPtr[2] < 64 && filterPtr[1] < 64 && *filterPtr < 64)
                    {
                        resultPtr[2] = info.Color1.R;
                        resultPtr[1] = info.Color1.G;
                        *resultPtr = info.Color1.B;
                    }
                    else if (filterPtr[2] < 128 && filterPtr[1] < 128 && *filterPtr < 128)
                    {
                        resultPtr[2] = info.Color2.R;
                        resultPtr[1] = info.Color2.G;
                        *resultPtr = info.Color2.B;
                    }
                    else if (filterPtr[1] < 140 && *filterPtr < 64)
                    {
                        resultPtr[2] = info.Color3.R;
                        resultPtr[1] = info.Color3.G;
                        *resultPtr = info.Color3.B;
                    }
                    else if (filterPtr[1] < 140 && *filterPtr < 128)
                    {
                        resultPtr[2] = info.Color4.R;
                        resultPtr[1] = info.Color4.G;
                        *resultPtr = info.Color4.B;
                    }
                    else
                    {
                        resultPtr[2] = info.Color5.R;
                        resultPtr[1] = info.Color5.G;
                        *resultPtr = info.Color5.B;
                    }

                    filterPtr += 4;
                    resultPtr += 4;
                }
                filterPtr += offset;
                resultPtr += offset;
            }

            // Unlock image.
            Utility.UnlockBits(resultImg, resultData);
            Utility.UnlockBits(filterImg, filterData);

            Utility.DisposeImage(ref filterImg);

            // Add Outside Frame.
            int size = Math.Min(resultImg.Width, resultImg.Height) / 30;
            Bitmap tempImg = (Bitmap)resultImg.Clone();
            Graphics resultGraphics = Graphics.FromImage(tempImg);
            // The source rectangle is one column narrower than the destination, so GDI+ stretches
            // width - 1 columns of the result across the full width of the copy.
            resultGraphics.DrawImage(resultImg,
                            new Rectangle(0, 0, resultImg.Width, resultImg.Height),
                            0, 0, resultImg.Width - 1, resultImg.Height,
                            GraphicsUnit.Pixel);

            resultGraphics.Dispose();
            Utility.DisposeImage(ref resultImg);

            // The optional frame uses Tone1, the darkest palette entry.
            if (info.Bool1)
            {
                Filter outsideFrameFilter = new OutsideFrame(size, size, info.Color1);
                resultImg = outsideFrameFilter.Apply(tempImg);

                outsideFrameFilter.Dispose();
                // tempImg is disposed only on this path, because the frame filter returned a new
                // bitmap; on the other path tempImg itself is passed to ApplyBrush.
                Utility.DisposeImage(ref tempImg);

                return ApplyBrush(srcImg, resultImg);
            }
            else
                return ApplyBrush(srcImg, tempImg);
        }
    }
}
