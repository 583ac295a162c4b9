/*
 * Adds a solid border around an image. The canvas grows by Int1 pixels on the left and right and
 * Int2 pixels on the top and bottom, a Color1 frame is painted, and the source is drawn in the
 * middle.
 */
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    public class OutsideFrame : Filter
    {
        #region Initialize

        public override void Init()
        {
            // Init fixes the effect type, so every instance and every clone is OutsideFrame.
            effectType = EffectType.OutsideFrame;
            info.Initialize(effectType, true, true, true,
                        new IntParameter(LanguageItem.Width_, 10, 0, 1000, LanguageItem.px, "px"),
                        new IntParameter(LanguageItem.Height_, 10, 0, 1000, LanguageItem.pixels, "px"),
                        null, null,
                        new ColorParameter(LanguageItem.Circles_color, Color.White, LanguageItem.Color));
        }

        public override IFilter Clone()
        {
            return base.Clone(new OutsideFrame());
        }

        #endregion

        #region Params

        public override int GetParamCount()
        {
            return 12;
        }

        public override void SetParam(int index)
        {
            // The 12 indexes give equal border sizes of 4, 6, and so on up to 26 px, each with a
            // random color.
            info.Int1 = 4 + 2 * index;
            info.Int2 = 4 + 2 * index;
            info.Color1 = ColorSpace.PMS.RandomColor(rand, false);
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        #endregion

        public OutsideFrame()
        {
            Init();
        }

        public OutsideFrame(int width, int height, Color color)
        {
            Init();
            info.Int1 = width;
            info.Int2 = height;
            info.Color1 = color;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            var width = info.Int1;
            var height = info.Int2;
            // Only both sizes being zero returns a copy. With just one of them zero, the canvas
            // grows in one direction only.
            if (width == 0 && height == 0) return (Bitmap)srcImg.Clone();
            // Example: a 200x100 source with width 10 and height 5 gives a 220x110 canvas with the
            // source drawn at (10,5).
            var dstImg = MyImage.NewImage(srcImg, srcImg.Width + 2 * width, srcImg.Height + 2 * height);
            using (Graphics gr = Graphics.FromImage(dstImg))
            {
                DrawFrame(gr, info.Color1, dstImg.Width, dstImg.Height, width, height);
                gr.DrawImage(srcImg, width, height, srcImg.Width, srcImg.Height);
            }
            return ApplyBrush(srcImg, dstImg);
        }
    }
}
