/*
 * Displaces the image by two sine waves through Pixels.Map, where each output pixel (x, y) is read
 * from a shifted source point. The source x moves by Int1 times the sine of y over wavelength
 * Int3, and the source y moves by Int2 times the sine of x over wavelength Int4. SetParam derives
 * all four values from one preset index.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Sine waves in two directions: columns shift sideways by amplitude 1 with wavelength 1 down
    /// the image, and rows shift up and down by amplitude 2 with wavelength 2 across it.
    /// </summary>
    public class Waves : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Waves;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_WaveAmplitude, 10, 0, 1000, LanguageItem.Amplitude, "px"),
                new IntParameter(LanguageItem.DESC_WaveAmplitude, 10, 0, 1000, LanguageItem.Amplitude, "px"),
                new IntParameter(LanguageItem.DESC_WaveLength, 100, 1, 2000, LanguageItem.WaveLengthH, "px"),
                new IntParameter(LanguageItem.DESC_WaveLength, 100, 1, 2000, LanguageItem.WaveLengthV, "px"));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Waves());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Indexes 0 to 9 give amplitudes 5 to 50 px at wavelength 100, and 10 to 19 repeat
            // them at wavelength 200. For example, index 13 gives both amplitudes 20 and both
            // wavelengths 200.
            info.Int1 = info.Int2 = 5 + 5 * (index % 10);
            info.Int3 = info.Int4 = index < 10 ? 100 : 200;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt2(language, 1, 3);
        }

        public Waves()
        {
            Init();
        }

        /// <summary>
        /// Two amplitudes, then the two wavelengths that go with them, in pixels.
        /// </summary>
        public Waves(int amplitude1, int amplitude2, int waveLength1, int waveLength2)
        {
            Init();
            info.Int1 = amplitude1;
            info.Int2 = amplitude2;
            info.Int3 = waveLength1;
            info.Int4 = waveLength2;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // The wavelengths become angular steps per pixel. With a1 = 10 and Int3 = 100, row y =
            // 25 gives sin(π/2) = 1, so that row reads from 10 px to the right.
            double a1 = info.Int1, a2 = info.Int2, k1 = 2 * Math.PI / info.Int3, k2 = 2 * Math.PI / info.Int4;
            Bitmap result = Pixels.Map(srcImg, srcImg.Width, srcImg.Height, true,
                (x, y) => new PointF((float)(x + a1 * Math.Sin(y * k1)), (float)(y + a2 * Math.Sin(x * k2))));
            return ApplyBrush(srcImg, result);
        }
    }
}
