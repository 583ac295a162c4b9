/*
 * Builds a two-colour contour image. An Outline pass runs on the source using this filter's
 * thickness, and its result is cached in outlineImg. A Threshold pass, built from the intensity
 * and the two colours, then runs on that cached outline, and ApplyBrush combines the result with
 * the source. The cache persists across Apply calls and is released in Dispose.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ColorSpace;

namespace RenleZa
{
    public class Contour : Filter
    {
        /// <summary>
        /// Outline result reused between Apply calls; disposed here before each rebuild and in
        /// Dispose.
        /// </summary>
        private Bitmap outlineImg;

        public override void Init()
        {
            effectType = EffectType.Contour;
            info.Initialize(effectType, false, false, true, new IntParameter(LanguageItem.DESC_Thickness, 4, 1, 20, LanguageItem.Thickness, "px"),
                new IntParameter(LanguageItem.DESC_StrengthFilter, 50, 0, 80, LanguageItem.Intensity, ""),
                null, null,
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.Navy, LanguageItem.BackgroundColor),
                new ColorParameter(LanguageItem.DESC_ForegroundColor, Color.Yellow, LanguageItem.ForegroundColor));
        }

        public override IFilter Clone()
        {
            return Clone(new Contour());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Maps the 20 presets to thickness 1..10, two presets per thickness: index 5 gives
            // Int1 = 3 and, being odd, Int2 = 60.
            info.Int1 = 1 + index / 2;
            info.Int2 = ((index % 2) == 0) ? 30 : 60;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        private int spread = 36;
        public bool outlineChanged = true;

        public Contour()
        {
            Init();
        }

        public Contour(int radius, int spread, Color color1, Color color2)
        {
            Init();
            info.Int1 = radius;
            this.spread = spread;
            info.Color1 = color1;
            info.Color2 = color2;
        }

        public Contour(Color color1, Color color2)
        {
            Init();
            info.Color1 = color1;
            info.Color2 = color2;
        }

        public override void Dispose()
        {
            base.Dispose();
            Utility.DisposeImage(ref outlineImg);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap img;
            if ((outlineImg == null) || outlineChanged)
            {
                Utility.DisposeImage(ref outlineImg);
                Outline outline = new Outline();
                outline.info.Int1 = info.Int1;
                // The outline's second value grows with thickness: the default spread 36 with
                // thickness 4 gives 40.
                outline.info.Int2 = spread + info.Int1;
                outlineImg = outline.Apply(srcImg);
            }
            // Sets the flag again after every call, so the cached outline is reused only when a
            // caller clears outlineChanged before the next Apply.
            outlineChanged = true;
            // The first argument is 175 plus the intensity, e.g. 225 for the default 50 and 255 at
            // its maximum 80; Color2 is passed before Color1.
            img = new Threshold(175 + info.Int2, info.Color2, info.Color1, false, true, false, false).Apply(outlineImg);
            return ApplyBrush(srcImg, img);
        }
    }
}
