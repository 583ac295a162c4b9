using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Wet floor reflection: the image stands on a canvas that is taller by the reflection size,
    /// and below it the image is mirrored, fading from the opacity at the floor line to nothing,
    /// over the background colour or over transparency.
    /// </summary>
    public class WetFloorReflection : Filter
    {
        public override void Init()
        {
            effectType = EffectType.WetFloorReflection;
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.DESC_WetFloorReflectionSize, 50, 1, 100, LanguageItem.Size, "%"),
                new IntParameter(LanguageItem.DESC_WetFloorReflectionOpacity, 50, 0, 100, LanguageItem.Opacity, "%"),
                new BoolParameter(LanguageItem.DESC_WetFloorReflectionTransparent, false, LanguageItem.Transparent),
                new ColorParameter(LanguageItem.DESC_WetFloorReflectionColor, Color.White, LanguageItem.BackgroundColor));
        }

        public override IFilter Clone()
        {
            return base.Clone(new WetFloorReflection());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 5 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public WetFloorReflection()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, rh = Math.Max(1, h * info.Int1 / 100);
            int[] src = Pixels.Read(srcImg), dst = new int[w * (h + rh)];
            Array.Copy(src, dst, src.Length);
            Color back = info.Bool1 ? Color.Transparent : info.Color1;
            for (int k = 0; k < rh; k++)
            {
                double a = info.Int2 / 100.0 * (1 - (double)k / rh);
                for (int x = 0; x < w; x++)
                {
                    Color c = Color.FromArgb(src[(h - 1 - k) * w + x]);
                    // Over transparency the faded reflection keeps its colour and loses alpha.
                    dst[(h + k) * w + x] = info.Bool1 ? Color.FromArgb((int)(c.A * a + 0.5), c).ToArgb() : Pixels.Mix(back, Color.FromArgb(255, c), a * c.A / 255);
                }
            }
            return ApplyBrush(srcImg, Pixels.ToBitmap(dst, w, h + rh));
        }
    }
}
