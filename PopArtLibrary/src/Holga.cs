/*
 * Gives an image a toy-camera look. A tinted copy of the source is made, and a second, differently
 * tinted copy gets a gradient and is drawn over it, shifted to the right. An optional hue shift
 * and a vignette follow. HolgaCyan takes the cyan-magenta-yellow path; every other effect type
 * takes the red-green-blue, brightness and HSL path. The helper filters are fields reused on every
 * call, so Apply sets the parameters it needs on each one before using it.
 */
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    public class Holga : Filter
    {
        #region Initialize

        public override void Init()
        {
            info.Initialize(effectType, false, false, true,
                // Vignette
                new IntParameter(LanguageItem.Holga_Vignette, 8, 0, 100, LanguageItem.percentage, "%"),
                // Color Shift
                new IntParameter(LanguageItem.Hue, 0, -180, 180, LanguageItem.degree),
                new BoolParameter(LanguageItem.Blur, true, LanguageItem.On_off));
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);
            // About half the time the overlay offset is 0; otherwise it comes from
            // Utility.Rand(rand, 21). Either way this overwrites what info.RandomValues put in
            // Int1.
            info.Int1 = Utility.Rand(rand, 100) > 50 ? 0 : Utility.Rand(rand, 21);
        }

        public override IFilter Clone()
        {
            return base.Clone(new Holga(effectType));
        }

        #endregion

        RedGreenBlue redGreenBlue = new RedGreenBlue();
        CyanMagentaYellowKey cyanMagentaYellowKey = new CyanMagentaYellowKey();
        BrightnessContrast brightnessContrast = new BrightnessContrast();
        HSLCorrection hslCorrection = new HSLCorrection();
        Gradient gradient = new Gradient(EffectType.HolgaGradient);
        Vignette vignette = new Vignette();

        public Holga(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        #region Params
        
        public override int GetParamCount()
        {
            return 18;
        }

        public override int GetParamMainIndex()
        {
            return 9;
        }

        public override void SetParam(int index)
        {
            // Steps the hue shift by 20 degrees: the 18 indexes give -180 through 160, and the
            // main index 9 gives 0, the unshifted look.
            info.Int2 = -180 + 20 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 2);
        }

        #endregion

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dstImg;

            if (effectType == EffectType.HolgaCyan)
            {
                cyanMagentaYellowKey.info.Int3 = 50;
                dstImg = cyanMagentaYellowKey.Apply(srcImg);

                redGreenBlue.info.Int1 = -50;
                redGreenBlue.info.Int3 = 25;
                var img2 = redGreenBlue.Apply(srcImg);

                gradient.info.List2 = 0;
                gradient.info.List3 = 100;
                gradient.Apply(ref img2);

                var gr = Graphics.FromImage(dstImg);
                // Int1 is taken as a percent of the width. For example, Int1 8 on a 1000 px image
                // draws the overlay 80 px to the right, so the left strip shows only the first
                // copy.
                gr.DrawImage(img2, info.Int1 * (float)dstImg.Width / 100, 0);
                gr.Dispose();

                Utility.DisposeImage(ref img2);
            }
            else
            {
                redGreenBlue.info.Int1 = -100;
                dstImg = redGreenBlue.Apply(srcImg);
                brightnessContrast.info.Int1 = 30;
                brightnessContrast.info.Int2 = 140;
                brightnessContrast.Apply(ref dstImg);

                hslCorrection.info.Int1 = 180;
                var img2 = hslCorrection.Apply(dstImg);

                gradient.info.List2 = 0;
                gradient.info.List3 = 100;
                gradient.Apply(ref img2);

                var gr = Graphics.FromImage(dstImg);
                gr.DrawImage(img2, info.Int1 * (float)dstImg.Width / 100, 0);
                gr.Dispose();

                Utility.DisposeImage(ref img2);
            }
            
            if (info.Int2 != 0)
            {
                // Reuses the same hslCorrection instance and replaces the 180 set in the branch
                // above. A zero shift skips this pass entirely.
                hslCorrection.info.Int1 = info.Int2;
                hslCorrection.Apply(ref dstImg);
            }

            if (info.Bool1)
            {
                // The vignette runs with its own defaults, since none of its parameters are set
                // here.
                vignette.Apply(ref dstImg);
            }
            return ApplyBrush(srcImg, dstImg);
        }
    }
}
