/*
 * Splits the source into a grid of tiles and processes each tile with a per-cell variant of one
 * filter chosen by the effect type. The tiles are drawn onto a background-coloured canvas with a
 * fixed gap between them. Init allocates the per-cell integer or colour grids for the types that
 * need them, and RandomColors fills them. In Apply, the one filter for the type is created before
 * the tile loop, given each cell's values in turn, and disposed after the loop. The finished
 * canvas goes through ApplyBrush with the source. Effect types with no matching branch copy the
 * tiles unchanged.
 */
using System.Drawing;

using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
    public class Panels : Filter
    {
        const int MAX_SIZE = 20;

        public override void Init()
        {
            // The two counts default to 4 by 4 (1 to 20 each), the third integer is the gap in
            // pixels (0 to 200), and Color1 is the background and gap colour.
            info.Initialize(effectType, false, false, true,
                            new IntParameter(LanguageItem._Horizontal, 4, 1, MAX_SIZE, LanguageItem._HorizontalCnt),
                            new IntParameter(LanguageItem._Vertical, 4, 1, MAX_SIZE, LanguageItem._VerticalCnt),
                            new IntParameter(LanguageItem._Pattern, 0, 0, 200, LanguageItem._PatternInfo, "px"),
                            null, null,
                            null, null, null,
                            new ColorParameter(Color.White, LanguageItem._BackgroundColor),
                            null, null, null, null);
            if (effectType == EffectType._AutoColorVariant4)
            {
                // Grids are always allocated at 20 by 20, so every count the parameters allow has
                // a value for each cell.
                info.SetInts(ref info.ints1, MAX_SIZE);
                info.SetInts(ref info.ints2, MAX_SIZE);
            }
            else if (effectType == EffectType._HueRotation || effectType == EffectType._HueOscillation)
                info.SetInts(ref info.ints1, MAX_SIZE);
            else if (effectType == EffectType._SatisfyingAndSoundColors ||
                     effectType == EffectType._InvertedNeonSatisfyingAndSoundColors ||
                     effectType == EffectType._NeonSatisfyingAndSoundColors)
            {
                info.SetColors(ref info.colors1, MAX_SIZE);
                info.SetColors(ref info.colors2, MAX_SIZE);
            }

            // This fills the grids with the default 4 by 4 counts already set.
            RandomColors();
        }
        public override void RandomValues()
        {
            // Columns and rows are set equal, from 2 to 10.
            info.Int1 = info.Int2 = 2 + rand.Next(9);
            // About half the time there is no gap; otherwise the gap is 0 to 10 pixels.
            info.Int3 = Utility.Rand(rand, 100) > 50 ? 0 : rand.Next(11);
            RandomColors();
        }
        public override void RandomColors()
        {
            int x = info.Int1;
            int y = info.Int2;
            // This is a random starting hue, used only by the hue-rotation spread below.
            int r = Utility.Rand(rand, 361);

            // The whole 20 by 20 grid is filled, not just the current counts, so cells that appear
            // when the counts grow also have values.
            for (int j = 0; j < MAX_SIZE; ++j)
                for (int i = 0; i < MAX_SIZE; ++i)
                {
                    if (effectType == EffectType._AutoColorVariant4)
                    {
                        info.SetInt1(Utility.Rand(rand, MAX_SIZE, 81), i, j);
                        // The second value's upper bound depends on the first: 13 when the first
                        // is above 50, otherwise 33.
                        info.SetInt2(Utility.Rand(rand, 8, info.GetInt1(i, j) > 50 ? 13 : 33), i, j);
                    }
                    else if (effectType == EffectType._HueRotation)
                    {
                        // The integer math spreads hues over the current grid. With 4 by 4 cells
                        // and r = 0, cell (0,0) gets 360/16 = 22, cell (1,0) gets 720/16 = 45, and
                        // cell (3,3) gets 360 % 360 = 0. Because it reads Int1 and Int2, this
                        // branch must be re-run after the counts change.
                        info.SetInt1((r + (i + 1) * (j + 1) * 360 / (x * y)) % 360, i, j);
                    }
                    else if (effectType == EffectType._HueOscillation)
                    {
                        // Each cell gets an independent hue shift from -180 to 180.
                        info.SetInt1(-180 + Utility.Rand(rand, 361), i, j);
                    }
                    else if (effectType == EffectType._SatisfyingAndSoundColors ||
                             effectType == EffectType._InvertedNeonSatisfyingAndSoundColors ||
                             effectType == EffectType._NeonSatisfyingAndSoundColors)
                    {
                        info.SetColor1(PMS.RandomColor(rand, true), i, j);
                        info.SetColor2(PMS.RandomColor(rand, true), i, j);
                    }
                }
        }
        public override IFilter Clone()
        {
            return  Clone(new Panels(effectType));
        }
        public override int GetParamCount()
        {
            return 9;
        }
        public override void SetParam(int index)
        {
            // The nine presets give grids from 2 by 2 up to 10 by 10. The gap is 5 pixels for
            // indices 0 to 2, 2 pixels for 3 to 6, and 1 pixel for 7 and 8.
            info.Int1 = 2 + index;
            info.Int2 = 2 + index;
            info.Int3 = 5;
            if (index > 2)
                info.Int3 = 2;
            if (index > 6)
                info.Int3 = 1;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        public Panels(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            int x = info.Int1, y = info.Int2, pattern = info.Int3;

            // The canvas adds one gap between each pair of neighbouring tiles; for example, a 1000
            // by 800 source with 4 by 4 cells and a 5-pixel gap gives 1015 by 815.
            Bitmap resultImg = MyImage.NewImage(srcImg, srcImg.Width + (x - 1) * pattern, srcImg.Height + (y - 1) * pattern, info.Color1);

            Graphics g = Graphics.FromImage(resultImg);

            Psychedelic psychedelicFilter = null;
            Hue hueRotationFilter = null;
            HSLCorrection hueBlurFilter = null;
            NeonArt satisfyingAndSoundColorsFilter = null;
            UnsharpMask neonSatisfyingAndSoundColorsFilter = null;
            Threshold invertedNeonSatisfyingAndSoundColorsFilter = null;

            if (effectType == EffectType._AutoColorVariant4)
            {
                psychedelicFilter = new Psychedelic();
            }
            else if (effectType == EffectType._HueOscillation)
            {
                hueRotationFilter = new Hue();
            }
            else if (effectType == EffectType._HueRotation)
            {
                hueBlurFilter = new HSLCorrection();
            }
            else if (effectType == EffectType._SatisfyingAndSoundColors)
            {
                satisfyingAndSoundColorsFilter = new NeonArt();
            }
            else if (effectType == EffectType._NeonSatisfyingAndSoundColors)
            {
                neonSatisfyingAndSoundColorsFilter = new UnsharpMask(EffectType._NeonGlow1);
                // The glow radius for this type is fixed at 20.
                neonSatisfyingAndSoundColorsFilter.info.Int1 = MAX_SIZE;
            }
            else if (effectType == EffectType._InvertedNeonSatisfyingAndSoundColors)
            {
                invertedNeonSatisfyingAndSoundColorsFilter = new Threshold();
                // The threshold for this type is fixed at the midpoint, 128.
                invertedNeonSatisfyingAndSoundColorsFilter.info.Int1 = 128;
            }

            // Adding one makes the cells wide enough that the last cell takes the smaller
            // remainder. For example, a width of 1000 with 4 columns gives cells of 251, 251, 251
            // and 247.
            int rectWidth = srcImg.Width / x + 1;
            int rectHeight = srcImg.Height / y + 1;

            Bitmap tempImg = null;
            Bitmap filteredImg = null;
            for (int j = 0; j < y; ++j)
                for (int i = 0; i < x; ++i)
                {
                    // The last column or row takes whatever is left. This can be zero: a width of
                    // 10 with 6 columns gives cells of 2, and the last would start at 10 with
                    // width 0.
                    int w = (i == x - 1) ? srcImg.Width - i * rectWidth : rectWidth;
                    int h = (j == y - 1) ? srcImg.Height - j * rectHeight : rectHeight;

                    // Empty remainder cells are skipped entirely, leaving background colour there.
                    if (w > 0 && h > 0)
                    {
                        tempImg = MyImage.Clone(srcImg, new Rectangle(i * rectWidth, j * rectHeight, w, h));

                        if (effectType == EffectType._AutoColorVariant4)
                        {
                            psychedelicFilter.info.Int1 = info.GetInt1(i, j);
                            psychedelicFilter.info.Int2 = info.GetInt2(i, j);
                            filteredImg = psychedelicFilter.Apply(tempImg);
                        }
                        else if (effectType == EffectType._HueOscillation)
                        {
                            hueRotationFilter.info.Int1 = info.GetInt1(i, j);
                            filteredImg = hueRotationFilter.Apply(tempImg);
                        }
                        else if (effectType == EffectType._HueRotation)
                        {
                            hueBlurFilter.info.Int1 = info.GetInt1(i, j);
                            // Here the hue from 0 to 359 goes to HSLCorrection, while the
                            // oscillation branch above sends the -180 to 180 value to the Hue
                            // filter.
                            filteredImg = hueBlurFilter.Apply(tempImg);
                        }
                        else if (effectType == EffectType._SatisfyingAndSoundColors)
                        {
                            // These set the NeonArt filter's Color1 and Color2 members, not its
                            // info colours.
                            satisfyingAndSoundColorsFilter.Color1 = info.GetColor1(i, j);
                            satisfyingAndSoundColorsFilter.Color2 = info.GetColor2(i, j);
                            filteredImg = satisfyingAndSoundColorsFilter.Apply(tempImg);
                        }
                        else if (effectType == EffectType._NeonSatisfyingAndSoundColors)
                        {
                            neonSatisfyingAndSoundColorsFilter.info.Color1 = info.GetColor1(i, j);
                            filteredImg = neonSatisfyingAndSoundColorsFilter.Apply(tempImg);
                        }
                        else if (effectType == EffectType._InvertedNeonSatisfyingAndSoundColors)
                        {
                            invertedNeonSatisfyingAndSoundColorsFilter.Color1 = info.GetColor1(i, j);
                            invertedNeonSatisfyingAndSoundColorsFilter.Color2 = info.GetColor2(i, j);
                            filteredImg = invertedNeonSatisfyingAndSoundColorsFilter.Apply(tempImg);
                        }
                        else
                            filteredImg = tempImg;

                        // A filter that returns null leaves the tile's area in background colour.
                        if (filteredImg != null)
                        {
                            g.DrawImage(filteredImg,
                                        new Rectangle(i * rectWidth + (i > 0 ? i * pattern : 0), j * rectHeight + (j > 0 ? j * pattern : 0), filteredImg.Width, filteredImg.Height),
                                        0, 0,
                                        filteredImg.Width, filteredImg.Height,
                                        GraphicsUnit.Pixel);

                            Utility.DisposeImage(ref filteredImg);
                        }
                        Utility.DisposeImage(ref tempImg);
                    }
                }

            if (psychedelicFilter != null)
                psychedelicFilter.Dispose();
            if (hueRotationFilter != null)
                hueRotationFilter.Dispose();
            if (hueBlurFilter != null)
                hueBlurFilter.Dispose();
            if (satisfyingAndSoundColorsFilter != null)
                satisfyingAndSoundColorsFilter.Dispose();
            if (neonSatisfyingAndSoundColorsFilter != null)
                neonSatisfyingAndSoundColorsFilter.Dispose();
            if (invertedNeonSatisfyingAndSoundColorsFilter != null)
                invertedNeonSatisfyingAndSoundColorsFilter.Dispose();

            g.Dispose();
            g = null;

            return ApplyBrush(srcImg, resultImg);
        }
    }
}
