/*
 * Places words over an image, optionally shaped by one of the clip-art outlines in gp. When Bool6
 * is set, the chosen outline, inset by a border, is drawn black on white as the placement mask.
 * Unless Bool5 asks for a transparent background, the outline is also filled with Color5 on the
 * output. The mask or source is inverted when Bool4 is set, and ApplyText then fills the output
 * with words.
 */
using System;
using System.Drawing;
using RenleZa;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections.Generic;

namespace PopArtLibrary
{
    /*WordArt*/
    public class WordArt : WordArtBase
    {
        public override void Init()
        {
            effectType = EffectType.WORDART;
            InitParams(Color.FromArgb(255, 102, 0), Color.FromArgb(153, 15, 30), Color.FromArgb(002, 128, 000), Color.FromArgb(22, 68, 153), Color.White);
            ClipArtLight.InitClipArt(gp);
            // Replaces the fourth integer parameter with a clip-art index whose upper bound
            // follows the number of loaded outlines.
            info.intPar[3] = new IntParameter(LanguageItem.CLIP_ART, 0, 0, gp.Count, LanguageItem.VALUE, "");
        }

        public override IFilter Clone()
        {
            // The clone receives the same clip-art list object, not a copy of it.
            return Clone(new WordArt(gp));
        }

        public WordArt() { Init(); }
        public WordArt(List<GraphicsPath> clipart) { gp = clipart; Init(); }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap mainImg = null;
            // The output starts transparent when Bool5 is set and is otherwise filled with Color6.
            Bitmap dstImg = MyImage.NewImage(srcImg, info.Bool5 ? MyImage.TransparentColor : info.Color6);
            Bitmap srcImg2 = srcImg;
            if (info.Bool6)
            {
                int W = srcImg.Width;
                int H = srcImg.Height;
                // The border on each side is (W + H) / 40 pixels, for example 35 for an 800 x 600
                // image.
                int B = (W + H) / 40;

                GraphicsPath gp1 = ShapeProvider.GetGraphicsPath(gp[info.Int4], B, B, W - 2 * B, H - 2 * B, 0, false, false, false);

                srcImg2 = MyImage.NewImage(srcImg, Color.White);
                using (Graphics g2 = Graphics.FromImage(srcImg2))
                {
                    g2.SmoothingMode = SmoothingMode.AntiAlias;
                    g2.FillPath(Brushes.Black, gp1);
                }

                if (!info.Bool5)
                {
                    using (Graphics g = Graphics.FromImage(dstImg))
                    {
                        using (SolidBrush brush = new SolidBrush(info.Color5))
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;
                            g.FillPath(brush, gp1);
                        }
                    }
                }
            }

            if (info.Bool4)
            {//invert original image
                Bitmap srcImgInv = new Invert().Apply(srcImg2);
                mainImg = ApplyText(srcImg, srcImgInv, dstImg);
                Utility.DisposeImage(ref srcImgInv);
            }
            else
                mainImg = ApplyText(srcImg, srcImg2, dstImg);

            // srcImg2 is a separate bitmap only when the clip-art mask was made, so only then is
            // it freed here.
            if (!srcImg2.Equals(srcImg))
                Utility.DisposeImage(ref srcImg2);

            return mainImg;
        }
    }
	
}
