/*
 * Maps every output pixel to a source point pulled towards the centre of its square block, so each
 * block shows a magnified view of what lies behind its middle.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Glass blocks: the image is seen through square blocks of glass, each of which magnifies the
    /// part of the image behind its middle.
    /// </summary>
    public class Glass : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Glass;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_BlockSize, 40, 4, 400, LanguageItem.BlockSize, "px"),
                new IntParameter(LanguageItem.DESC_StrengthEffect, 50, 0, 100, LanguageItem.Strength, "%"));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Glass());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Presets give block sizes 10, 15, … 105.
            info.Int1 = 10 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Glass()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // zoom runs from 1 at strength 0 (no change) down to 0.2 at strength 100, which is
            // five times magnification.
            double s = info.Int1, zoom = 1 - 0.8 * info.Int2 / 100.0;
            Bitmap result = Pixels.Map(srcImg, srcImg.Width, srcImg.Height, true, (x, y) =>
            {
                // Block centre: with s = 40 and x = 50, Floor(1.25) = 1, so cx = 60.
                double cx = (Math.Floor(x / s) + 0.5) * s, cy = (Math.Floor(y / s) + 0.5) * s;
                // Continuing, zoom 0.6 maps x = 50 to 60 + (-10) * 0.6 = 54.
                return new PointF((float)(cx + (x - cx) * zoom), (float)(cy + (y - cy) * zoom));
            });
            return ApplyBrush(srcImg, result);
        }
    }
}
