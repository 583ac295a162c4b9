using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>Filter for converting image into dots in techno or dots gradient style.</summary>
    public class TechnoDots : Filter
    {
        Gradient gradient = new Gradient(EffectType.GRADIENT);
        Halftone halftone = new Halftone();

        #region Filter members
        /// <summary>Sets random values for filter members.</summary>
        public override void RandomValues()
        {
            info.RandomValues(rand);
            // Dot size 8 to 32.
            info.Int1 = Utility.Rand(rand, 8, 33);
            if (effectType == EffectType.TECHNO_DOTS_GRADIENT)
                info.Int2 = 100 + Utility.Rand(rand, 100);
            if (effectType == EffectType.TECHNO_DOTS_GRADIENT && Utility.Rand(rand, 100) < 25)
                info.Int4 = 0;
            if (Utility.Rand(rand, 2) == 0)
                info.Int3 = 0;
            info.Bool2 = Utility.Rand(rand, 100) > 66;
            if (Utility.Rand(rand, 3) == 0)
                info.List1 = (int)Gradient.PatternType.LINEAR;
            else if (Utility.Rand(rand, 2) == 0)
                info.List1 = (int)Gradient.PatternType.RECTANGLE_4;
            if (effectType == EffectType.COLORIZE_TECHNO_DOTS)
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
        }

        /// <summary>Clones the filter.</summary>
        /// <returns>Clone of this filter.</returns>
        public override IFilter Clone()
        {
            return base.Clone(new TechnoDots(effectType));
        }

        /// <summary>Gets how many parameters that can be used for creating the same filter.</summary>
        /// <returns>Parameter count.</returns>
        public override int GetParamCount()
        {
            // The gradient effect has 15 sizes for each of 4 gradient patterns; the other effects
            // only have the sizes.
            if (effectType != EffectType.TECHNO_DOTS_GRADIENT)
                return 15;
            return 4 * 15;
        }

        /// <summary>Sets the parameter with index index. The rest of the members are random. The parameter can
        /// be set to different values by given index.</summary>
        /// <param name="index">Parameter index that determines how the filter member values should be set.</param>
        public override void SetParam(int index)
        {
            RandomValues();
            info.Bool1 = true;
            info.Bool2 = false;
            // Example: index 37 gives dot size 4 + 7 = 11 and pattern index 2.
            info.Int1 = 4 + (index % 15);
            info.Int2 = 150;
            info.Int3 = 0;
            // For the non-gradient effects index is below 15, so this is always 0 there.
            info.List1 = index / 15;
        }

        /// <summary>Gets the name of the filter parameter with given index. The value has been set by SetParam() method.</summary>
        /// <param name="language">Language.</param>
        /// <param name="index">Parameter index.</param>
        /// <returns>Name.</returns>
        public override string GetParamName(int language, int index)
        {
            // Must use the same formulas as SetParam so the preset name matches its values.
            return info.intPar[0].GetName(language) + " = " + (4 + (index % 15)).ToString() + " " + info.intPar[0].Unit +
                    (effectType == EffectType.TECHNO_DOTS_GRADIENT ? ", " + info.listPar[0].Text(language, index / 15) : "");
        }

        #endregion

        #region TechnoDots
        /// <summary>Int2 is the gradient's darkness for TECHNO_DOTS_GRADIENT (Int3 its angle, Int4 the rotation), else the dot angle.</summary>
        public override void Init()
        {
            bool gradient = effectType == EffectType.TECHNO_DOTS_GRADIENT;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_DotSize, 10, 2, 100, LanguageItem.DotSize, "px"),
                gradient ? new IntParameter(LanguageItem.DESC_Contrast, 150, 0, 255, LanguageItem.Contrast) : new IntParameter(LanguageItem.DESC_Angle, 45, 0, 360, LanguageItem.RotationAngle),
                new IntParameter(LanguageItem.DESC_GradientAngle, 0, 0, 360, LanguageItem.GradientAngle, "", !gradient),
                new IntParameter(LanguageItem.DESC_Angle, 45, 0, 360, LanguageItem.RotationAngle, "", !gradient),
                new BoolParameter(LanguageItem.DESC_Alternating, true, LanguageItem.Alternating),
                new BoolParameter(LanguageItem.DESC_InvertGradient, false, LanguageItem.Invert, !gradient && effectType != EffectType.COLORIZE_TECHNO_DOTS),
                new BoolParameter(LanguageItem.DESC_BackgroundTransparent, false, LanguageItem.Transparent, !gradient),
                new ColorParameter(LanguageItem.DESC_ForegroundColor, effectType == EffectType.COLORIZE_TECHNO_DOTS ? Color.Navy : Color.Black, LanguageItem.ForegroundColor),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
                new ListParameter(LanguageItem.DESC_GradientType2, 0, LanguageItem.GradientType2, "", !gradient, LanguageItem.GradientLinear,
                    LanguageItem.GradientBilinear, LanguageItem.GradientRadial, LanguageItem.GradientSquare));
        }

        /// <summary>Constructor.</summary>
        /// <param name="effectType">Effect type.</param>
        public TechnoDots(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        /// <summary>Applies the filter to a the given image.</summary>
        /// <param name="srcImg">Source image.</param>
        /// <returns>The modified image.</returns>
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Only the gradient variant rotates, by Int4; for the others Int2 goes to the halftone
            // instead.
            if (effectType == EffectType.TECHNO_DOTS_GRADIENT)
                return RotateEffect(ApplyDots, srcImg, info.Int4);
            return ApplyDots(srcImg);
        }

        public Bitmap ApplyDots(Bitmap srcImg)
        {
            Bitmap gradientImg = null;
            if (effectType == EffectType.TECHNO_DOTS_GRADIENT)
            {
                // Example: Int2 150 gives grey 105 at the dark end of the gradient.
                int col = 255 - info.Int2;
                gradient.info.Int1 = info.Int3;
                gradient.info.List1 = info.List1;
                if (info.Bool2)
                {
                    gradient.info.Color1 = Color.FromArgb(col, col, col);
                    gradient.info.Color2 = Color.White;
                }
                else
                {
                    gradient.info.Color1 = Color.White;
                    gradient.info.Color2 = Color.FromArgb(col, col, col);
                }
                gradientImg = gradient.Apply(srcImg);
            }
            halftone.info.Int1 = info.Int1;
            // The gradient variant passes 0 because its rotation is already done by RotateEffect.
            halftone.info.Int2 = effectType == EffectType.TECHNO_DOTS_GRADIENT ? 0 : info.Int2;
            halftone.info.Bool2 = info.Bool1;
            if (effectType == EffectType.COLORIZE_TECHNO_DOTS && info.Bool2)
            {
                halftone.info.Color1 = info.Color2;
                halftone.info.Color2 = info.Color1;
            }
            else
            {
                halftone.info.Color1 = info.Color1;
                halftone.info.Color2 = info.Color2;
            }
            if (effectType == EffectType.TECHNO_DOTS_GRADIENT)
            {
                halftone.info.Bool1 = info.Bool3;
                // The halftone takes its dot sizes from the gradient image.
                Bitmap dest = halftone.Apply(gradientImg, srcImg, 0, 0);
                // The gradient image is only an intermediate and is released here.
                Utility.DisposeImage(ref gradientImg);
                return ApplyBrush(srcImg, dest);
            }
            else
            {
                halftone.info.Bool1 = false;
                Bitmap dest = halftone.Apply(srcImg);
                return ApplyBrush(srcImg, dest);
            }
        }
        #endregion
    }
}
