/*
 * Cuts a rectangle out of the image. Its size is Int1 percent of the source (5..100), and its
 * position comes from the nine-way anchor in List1. When Bool1 (square) is set, both sides use
 * that percentage of the shorter side, so the result is square.
 */
using System;
using System.Drawing;

namespace RenleZa
{
    public class Crop : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Crop;
            info.Initialize(effectType,
                false,
                false,
                true,
                new IntParameter[] { new IntParameter(LanguageItem.DESC_Default, 100, 5, 100, LanguageItem.Size, "%") },
                new BoolParameter[] { new BoolParameter(LanguageItem.DESC_Default, true, LanguageItem.Square) },
                (ColorParameter[])null,
                new ListParameter[] { new ListParameter(LanguageItem.DESC_Anchor, 4, LanguageItem.Anchor, "", false, 
                    LanguageItem.TopLeft, LanguageItem.Top, LanguageItem.TopRight, LanguageItem.Left, LanguageItem.Middle, LanguageItem.Right, LanguageItem.BottomLeft, LanguageItem.Bottom, LanguageItem.BottomRight) });
        }

        public override IFilter Clone()
        {
            return Clone(new Crop());
        }

        public Crop()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Without square mode, 100 percent would select the whole image, so a plain copy is
            // returned.
            if (!info.Bool1 && info.Int1 == 100)
            {
                return (Bitmap)srcImg.Clone();
            }

            int width = srcImg.Width;
            int height = srcImg.Height;

            int x = 0;
            int y = 0;

            // Sides never drop below one pixel. For example, 800x600 at 50 percent in square mode
            // gives min = 300, so w = h = 300.
            int min = Math.Max(1, Math.Min(width, height) * info.Int1 / 100);

            int w = info.Bool1 ? min : Math.Max(1, width * info.Int1 / 100);
            int h = info.Bool1 ? min : Math.Max(1, height * info.Int1 / 100);

            // Anchor indices run row by row: 0-2 top, 3-5 middle, 6-8 bottom. This block picks y
            // from the row.
            if (info.List1 == 0 || info.List1 == 1 || info.List1 == 2)
            {
                y = 0;
            }
            else if (info.List1 == 3 || info.List1 == 4 || info.List1 == 5)
            {
                y = (height - h) / 2;
            }
            else
            {
                y = height - h;
            }
            
            // The column is chosen the same way: 0, 3 and 6 left, 1, 4 and 7 centre, the rest
            // right. With 800x600, a 300x300 crop and anchor 4 (Middle), x = 250 and y = 150.
            if (info.List1 == 0 || info.List1 == 3 || info.List1 == 6)
            {
                x = 0;
            }
            else if (info.List1 == 1 || info.List1 == 4 || info.List1 == 7)
            {
                x = (width - w) / 2;
            }
            else
            {
                x = width - w;
            }

            Rectangle r = new Rectangle(x, y, w, h);

            return MyImage.Clone(srcImg, r);
        }
    }
}
