/*
 * Renders a word-art effect preset with a fixed list of pipe-separated business words and five
 * colours. Apply makes a blank scene and hands it, together with the source image, to the
 * inherited text routine, whose result is returned.
 */
using System.Drawing;
using System.Xml.Serialization;

using RenleZa;

namespace PopArtLibrary
{
    public class BusinessWordArt : WordArtBase
    {
        public override void Init()
        {
            effectType = EffectType.FX_BusinessWordArt;

            default_text = "Advice|Analysis|Branding|Business|Concept|Development|Economy|Education|Evaluation|Goals|Growth|Ideas|Information|Leadership|Management|Marketing|Objectives|Planning|Positive|Process|Project|Service|Strategy|Support|Team|Vision";
            InitParams(Color.FromArgb(75, 255, 130), Color.FromArgb(234, 204, 128), Color.FromArgb(90, 115, 65), Color.FromArgb(70, 104, 125), Color.Black);
        }
        public override IFilter Clone()
        {
            return Clone(new BusinessWordArt());
        }
        public BusinessWordArt()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap overlay = null;
            // Bool5 makes the scene transparent; otherwise it is filled with Color5.
            Bitmap scene = MyImage.NewImage(srcImg, info.Bool5 ? MyImage.TransparentColor : info.Color5);
            // With Bool4 set, an inverted copy of the source goes in as the second image and is
            // disposed once the text is drawn; otherwise the source fills both roles.
            if (info.Bool4)
            {
                Bitmap srcImg2 = new Invert().Apply(srcImg);
                overlay = ApplyText(srcImg, srcImg2, scene);
                Utility.DisposeImage(ref srcImg2);
            }
            else
            {
                overlay = ApplyText(srcImg, srcImg, scene);
            }
            return overlay;
        }
    }
}
