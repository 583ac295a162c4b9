/*
 * Makes a gray pencil drawing: Sketch runs with Color1 white, Grayscale converts its output in
 * place, and the source alpha is copied back before ApplyBrush combines it with the source.
 */
using RenleZa;
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	public class BlackPencil : Filter
	{
		public override void Init()
		{
			effectType = EffectType.PA_BlackPencil;
			info.Initialize(effectType, false, false, true);
        }

		public BlackPencil() { Init(); }

		public override IFilter Clone()
		{
			return base.Clone(new BlackPencil());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap tmpImg = new Sketch(){ Color1 = Color.White }.Apply(srcImg);

            new Grayscale().Apply(ref tmpImg);

            MyImage.CopyAlpha(srcImg, tmpImg);

			return ApplyBrush(srcImg, tmpImg);
		}
	}
}
