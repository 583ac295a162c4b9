using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Canvas size: a canvas of the new width and height (in percent of the image or in pixels),
    /// filled with a colour or left transparent, with the image placed at one of nine anchors.
    /// A smaller canvas crops the image.
    /// </summary>
    public class CanvasSize : Filter
    {
        public override void Init()
        {
            effectType = EffectType.CanvasSize;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_Width, 120, 1, 10000, LanguageItem.Width),
                new IntParameter(LanguageItem.DESC_Height, 120, 1, 10000, LanguageItem.Height),
                new BoolParameter(LanguageItem.DESC_CanvasSizeTransparent, false, LanguageItem.Transparent),
                new ColorParameter(LanguageItem.DESC_CanvasSizeFillColor, Color.White, LanguageItem.FillColor),
                new ListParameter(LanguageItem.DESC_CanvasSizeUnits, 0, LanguageItem.Units, "", false, LanguageItem.Percentage, LanguageItem.Pixels),
                new ListParameter(LanguageItem.DESC_Anchor, 4, LanguageItem.Anchor, "", false,
                    LanguageItem.TopLeft, LanguageItem.Top, LanguageItem.TopRight, LanguageItem.Left, LanguageItem.Center,
                    LanguageItem.Right, LanguageItem.BottomLeft, LanguageItem.Bottom, LanguageItem.BottomRight));
        }

        public override IFilter Clone()
        {
            return base.Clone(new CanvasSize());
        }

        public CanvasSize()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            int nw = info.List1 == 0 ? w * info.Int1 / 100 : info.Int1, nh = info.List1 == 0 ? h * info.Int2 / 100 : info.Int2;
            Bitmap dst = new Bitmap(System.Math.Max(1, nw), System.Math.Max(1, nh), PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(dst))
            {
                if (!info.Bool1) g.Clear(info.Color1);
                // Anchor columns left, centre, right and rows top, middle, bottom.
                g.DrawImage(srcImg, info.List2 % 3 * (nw - w) / 2, info.List2 / 3 * (nh - h) / 2, w, h);
            }
            return ApplyBrush(srcImg, dst);
        }
    }
}
