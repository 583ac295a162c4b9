/*
 * Chains a Psychedelic pass, an oil-painting pass and a hue shift by Int1 degrees, then blends the
 * result with the source through ApplyBrush.
 */
using RenleZa;
using System.Drawing;
namespace PopArtLibrary
{
	public class Impressionism : Filter
	{
		private HSLCorrection hslCorrection = new HSLCorrection();
		public override void Init()
		{
			this.effectType = EffectType.Impressionism;
			this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.Hue,30,-180,180,LanguageItem.Degree,""));
		}
		public override IFilter Clone()
		{
			return base.Clone(new Impressionism());
		}
		public override int GetParamCount()
		{
			return 24;
		}
		/// <summary>
		/// The 24 presets step the hue by 15 degrees: index 0 gives −180 and index 23 gives 165.
		/// </summary>
		public override void SetParam(int index)
		{
				this.info.Int1 = -180 + 15 * index;
		}
		public override string GetParamName(int language, int index)
		{
			this.SetParam(index);
			return this.info.TextInt1(language, 1);
		}
		public Impressionism()
		{
			this.Init();
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
				// The shared HSLCorrection instance receives the current hue on every call before
				// it is used.
				this.hslCorrection.info.Int1 = this.info.Int1;
			Bitmap bitmap = new Psychedelic(50, 24).Apply(srcImg);
			OilPainting oilPainting = new OilPainting(2, 50);
			oilPainting.Apply(ref bitmap);
			this.hslCorrection.Apply(ref bitmap);
			return base.ApplyBrush(srcImg, bitmap);
		}
	}
}
