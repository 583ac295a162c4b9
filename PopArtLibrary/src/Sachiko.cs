using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Warhol portrait "Sachiko, 1977": KarenKain's print with a colour patch behind the face, an
	/// oval for Sachiko1 and a tilted square for Sachiko2.
	/// </summary>
	public class Sachiko : KarenKain
	{
		public override IFilter Clone()
		{
			return Clone(new Sachiko(effectType));
		}

		public Sachiko(EffectType effectType) : base(effectType) { }

		protected override Color[] DefaultColors()
		{
			if (effectType == EffectType.Sachiko2)
				return new Color[] { Color.FromArgb(160, 222, 240), Color.FromArgb(40, 44, 150), Color.FromArgb(250, 120, 40) };
			return new Color[] { Color.FromArgb(252, 206, 186), Color.FromArgb(255, 232, 0), Color.FromArgb(228, 50, 120) };
		}

		protected override GraphicsPath Block(int w, int h)
		{
			bool two = effectType == EffectType.Sachiko2;
			return ShapeProvider.GetGraphicsPath(two ? ShapeType.Rectangle : ShapeType.Ellipse, w * 0.2f, h * 0.1f, w * 0.6f, h * 0.65f, two ? 12 : 0, false);
		}
	}
}
