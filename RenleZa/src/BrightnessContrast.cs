/*
 * Adjusts an image's brightness and then its contrast using two reusable correction filters held
 * as fields, and defines ContrastCorrection, which turns one contrast factor into input and output
 * luminance ranges for an HSLLinear filter. Apply sets each correction from the current
 * parameters, runs only the ones that are not at their neutral value, and passes the source and
 * result to ApplyBrush. SetParam and GetParamName share the info values, so naming a preset also
 * overwrites the current settings.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
    public class BrightnessContrast : Filter
    {
        public override void Init()
        {
            effectType = EffectType.BrightnessContrast;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_Brightness, 0, -200, 200, LanguageItem.Brightness, ""),
                new IntParameter(LanguageItem.DESC_Contrast, 100, 0, 500, LanguageItem.Contrast, "")
            );
        }

        public override IFilter Clone()
        {
            return Clone(new BrightnessContrast());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Presets 0 to 9 vary brightness alone (index 3 gives -10) and presets 10 to 19 vary
            // contrast alone (index 12 gives 100).
            if (index < 10)
            {
                info.Int1 = -25 + 5 * index;
                info.Int2 = 100;
            }
            else
            {
                info.Int1 = 0;
                info.Int2 = 80 + 10 * (index - 10);
            }
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        /// <summary>
        /// These two filters are reused on every Apply call, and each call overwrites their values
        /// before running them.
        /// </summary>
        BrightnessCorrection brightnessCorrection = new BrightnessCorrection(0);
        ContrastCorrection contrastCorrection = new ContrastCorrection(1);

        public BrightnessContrast()
        {
            Init();
        }

        public BrightnessContrast(int brightness, int contrast)
        {
            Init();
            info.Int1 = brightness;
            info.Int2 = contrast;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap tmp = null;

            // Brightness maps to a fraction of 200, so 50 gives an AdjustValue of 0.25.
            if (info.Int1 != 0)
            {
                brightnessCorrection.AdjustValue = info.Int1 / 200.0;
                tmp = brightnessCorrection.Apply(srcImg);
            }
            // Contrast 150 becomes a factor of 1.5; contrast is applied to the brightened image
            // when both are set.
            if (info.Int2 != 100)
            {
                contrastCorrection.Factor = info.Int2 / 100.0;
                if (tmp == null)
                    tmp = contrastCorrection.Apply(srcImg);
                else
                {
                    Bitmap tmp2 = contrastCorrection.Apply(tmp);
                    // The intermediate brightened bitmap is disposed once the contrast result
                    // exists.
                    Utility.DisposeImage(ref tmp);
                    tmp = tmp2;
                }
            }
            // With both settings neutral, a copy is returned instead of the source itself.
            if (tmp == null)
            {
                tmp = (Bitmap)srcImg.Clone();
            }
            return ApplyBrush(srcImg, tmp);
        }
    }

    public class ContrastCorrection: Filter
    {
        private double factor;

        public override void Init()
        {
            effectType = EffectType.ContrastCorrection;
            Factor = 1.0;
        }

        public override IFilter Clone()
        {
            return Clone(new ContrastCorrection());
        }

        public override void SetXML(bool save, System.Xml.XmlDocument xmlDoc, System.Xml.XmlElement xmlCustomData)
        {
            XML.SetDouble(save, xmlDoc, xmlCustomData, "Factor", ref factor, factor, null, null);
            // On load, the value read goes back through the Factor setter so the clamp and the
            // luminance ranges are rebuilt from it.
            if (!save)
            {
                Factor = factor;
            }
        }

        HSLLinear baseFilter = new HSLLinear();

        public ContrastCorrection()
        {
            Init();
        }

        public ContrastCorrection(double factor)
        {
            Init();
            Factor = factor;
        }

        public double Factor
        {
            get { return factor; }
            set
            {
                // The lower bound keeps 0.5 / factor finite.
                factor = System.Math.Max(0.000001, value);
                // Both ranges are reset first so a range left over from an earlier factor cannot
                // linger.
                baseFilter.InLuminance = new RangeD(0, 1);
                baseFilter.OutLuminance = new RangeD(0, 1);
                if (factor > 1)
                {
                    // Factor 2 narrows the input to 0.25 to 0.75 and stretches it over the full
                    // output, raising contrast.
                    baseFilter.InLuminance = new RangeD(0.5 - 0.5 / factor, 0.5 + 0.5 / factor);
                }
                else
                {
                    // Factor 0.5 squeezes the full input into 0.25 to 0.75, lowering contrast.
                    baseFilter.OutLuminance = new RangeD(0.5 - 0.5 * factor, 0.5 + 0.5 * factor);
                }
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            if (factor == 1)
            {
                return (Bitmap)srcImg.Clone();
            }
            else
            {
                return baseFilter.Apply(srcImg);
            }
        }
    }
}
