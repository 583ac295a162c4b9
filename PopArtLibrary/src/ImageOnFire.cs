/*
 * Produces a flame effect by chaining other filters. A Wind pass streaks the source upward, with
 * this filter's amount as its strength. The result is then blurred, run through Curls and mapped
 * by the fire gradient, each applied by reference to the same result, and finally combined with
 * the source by ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
    public class ImageOnFire : Filter
    {
        private Wind wind = new Wind();
        private Curls curls = new Curls();
        private GaussianBlur gaussianBlur = new GaussianBlur(8);
        private MCGradient mcGradient = new MCGradient(EffectType.FireGradient);

        #region Class

        public ImageOnFire()
        {
            Init();
        }

        #endregion

        #region Filter

        public override void Init()
        {
            effectType = EffectType.ImageOnFire;
            info.Initialize(effectType, false, false, true,
                new RenleZa.IntParameter(LanguageItem.p, 40, 0, 200, LanguageItem.Amount, ""));
            // List1 0 is Wind's Up entry, so in Wind.Apply every trail runs toward smaller y.
            wind.info.List1 = 0;
            curls.info.Int1 = 9;
            curls.info.Int2 = 11;
            mcGradient.FireGradient();
        }

        public override IFilter Clone()
        {
            return base.Clone(new ImageOnFire());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            // Presets 0 to 19 give amounts 5 to 100 in steps of 5; index 7 yields the default 40.
            info.Int1 = 5 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            // Naming a preset also applies it, since SetParam overwrites info.Int1.
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        #endregion

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Copied on every call so the current amount reaches Wind before it runs.
            wind.info.Int1 = info.Int1;
            Bitmap dstImg = wind.Apply(srcImg);

            gaussianBlur.Apply(ref dstImg);
            curls.Apply(ref dstImg);
            mcGradient.Apply(ref dstImg);

            return ApplyBrush(srcImg, dstImg);
        }

    }

}
