/*
 * Text portrait filter built on WordArtBase: Init sets every colour slot to black and Int3 to -40,
 * and Apply renders text from the source over a new background image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
    public class TypographicPortrait : WordArtBase
    {
        public override void Init()
        {
            effectType = EffectType.typoportrait;
            InitParams(Color.Black, Color.Black, Color.Black, Color.Black, Color.Black);
            info.Int3 = -40;
        }

        public override IFilter Clone()
        {
            return base.Clone(new TypographicPortrait());
        }

        public TypographicPortrait()
        {
            Init();
        }

        /// <summary>
        /// The background takes its colour from Color5.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap bg = MyImage.NewImage(srcImg, info.Color5);
            return ApplyText(srcImg, srcImg, bg);
        }
    }
}
