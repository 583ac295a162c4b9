using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Words filling the dark part of the photo over FourColorGradient's GrammyArt background (the
	/// four-corner gradient there, Color5 elsewhere). WordArtBase holds the word layout and the
	/// presets.
	/// </summary>
	public class GrammyArt : WordArtBase
	{
		public override void Init()
		{
			effectType = EffectType.GrammyArt;
			InitParams(Color.FromArgb(60, 20, 100), Color.FromArgb(230, 0, 126), Color.FromArgb(255, 150, 0), Color.FromArgb(0, 60, 140), Color.White);
		}

		public override IFilter Clone()
		{
			return base.Clone(new GrammyArt());
		}

		public GrammyArt()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			FourColorGradient gradient = new FourColorGradient(EffectType.GrammyArt);
			gradient.info.Int1 = info.Int1;
			for (int i = 0; i < 5; i++)
				gradient.info.colorPar[i].Value = info.colorPar[i].Value;
			Bitmap bg = gradient.Apply(srcImg);
			return ApplyBrush(srcImg, ApplyText(srcImg, srcImg, bg));
		}
	}
}
