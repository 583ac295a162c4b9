/*
 * Produces a neon-line picture in five filter passes. A two-colour threshold separates the image
 * into the two colours. The result is inverted, sharpened with a fixed unsharp mask and inverted
 * back, so the sharpening works on the inverted tones. A final edge-preserving blur softens it
 * before ApplyBrush combines it with the source. Each pass replaces tempImg in place, so only one
 * working bitmap is carried through.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
    public class NeonArt : Filter
    {
        public override void Init()
        {
            effectType = EffectType._NeonArt;
            // The threshold is the only integer parameter, and the two colours are the ones the
            // threshold step paints with.
            info.Initialize(effectType, false, false, true,
                            new IntParameter(LanguageItem._Threshold, LanguageItem._FilterBefore, false),
                            null, null,
                            new ColorParameter(LanguageItem._Color1, Color.FromArgb(192, 32, 132), LanguageItem._Color1_Info),
                            new ColorParameter(LanguageItem._Color, Color.FromArgb(255, 128, 192), LanguageItem._Color_Info));
        }
        public override IFilter Clone()
        {
            return Clone(new NeonArt());
        }
        public override int GetParamCount()
        {
            return 20;
        }
        public override void SetParam(int index)
        {
            // The 20 presets set the threshold from 50 to 145 in steps of 5.
            info.Int1 = 50 + 5 * index;
        }
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language);
        }
        public NeonArt()
        { 
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Step1: Extract the color edge using threshold
            Filter filter = new Threshold(info.Int1, info.Color1, info.Color2, false, true);
            Bitmap tempImg = filter.Apply(srcImg);
            filter.Dispose();

            // Step2: Invert the above image
            Filter invertFilter = new Invert();
            // The same Invert instance is used again in step 4, so it is disposed only after the
            // second inversion.
            invertFilter.Apply(ref tempImg);

            // Step3: Apply unsharp mask to increase the line thickness
            Filter unsharpMaskFilter = new UnsharpMask(EffectType._UnsharpMask);
            // The mask strength is fixed here and is not taken from the user's parameters.
            unsharpMaskFilter.info.Int1 = 60;
            unsharpMaskFilter.info.Int2 = 25;
            unsharpMaskFilter.Apply(ref tempImg);

            unsharpMaskFilter.Dispose();

            // Step4: Invert the above image back
            invertFilter.Apply(ref tempImg);
            invertFilter.Dispose();

            // Step5: Add edge preserving blur
            Filter edgeBlurFilter = new EdgePreservingBlur(40, 20);
            edgeBlurFilter.Apply(ref tempImg);
            edgeBlurFilter.Dispose();

            // Step6: Return
            return ApplyBrush(srcImg, tempImg);
        }
    }
}
