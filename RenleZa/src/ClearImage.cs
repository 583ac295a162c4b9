/*
 * Covers an image with a single colour. At full opacity it returns a new image filled with Color1.
 * Otherwise it paints a translucent rectangle of that colour over a copy of the source. Int1 is
 * the opacity in percent (0..100, default 100) and Color1 the colour (default white).
 */
using System.Drawing;

namespace RenleZa
{
    public class ClearImage : Filter
    {
        public override void Init()
        {
            info.Initialize(effectType, false, false, true, new IntParameter[] { new IntParameter(LanguageItem.DESC_Default, 100, 0, 100, LanguageItem.Opacity, "%") }, new ColorParameter[] { new ColorParameter(Color.White,  LanguageItem.Color) });
        }

        public override IFilter Clone()
        {
            return Clone(new ClearImage(effectType));
        }

        public ClearImage(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        public ClearImage(EffectType effectType, Color color)
        {
            this.effectType = effectType;
            Init();
            info.Color1 = color;
        }

        public ClearImage(EffectType effectType, Color color, int opacity)
        {
            this.effectType = effectType;
            Init();
            info.Int1 = opacity;
            info.Color1 = color;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // At 100 percent every source pixel would be hidden, so a freshly filled image is
            // returned instead of drawing over a copy.
            if (info.Int1 == 100)
            {
                return MyImage.NewImage(srcImg, info.Color1);
            }

            // Drawing goes onto a clone, so the caller's bitmap stays unchanged.
            Bitmap bm = (Bitmap)srcImg.Clone();
            SolidBrush sb = new SolidBrush(
                Color.FromArgb(info.Int1 * 255 / 100, info.Color1));
            Graphics gp = Graphics.FromImage(bm);
            gp.FillRectangle(sb, 0, 0, bm.Width, bm.Height);
            gp.Dispose();
            sb.Dispose();
            sb = null;
            return bm;
        }
    }
}
