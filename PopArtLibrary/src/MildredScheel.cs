using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Warhol portrait "Mildred Scheel, 1980": KarenKain's print with an upright colour block set
	/// off to the upper left.
	/// </summary>
	public class MildredScheel : KarenKain
	{
		public override IFilter Clone()
		{
			return Clone(new MildredScheel());
		}

		public MildredScheel() : base(EffectType.MildredScheel) { }

		protected override Color[] DefaultColors()
		{
			return new Color[] { Color.FromArgb(242, 196, 150), Color.FromArgb(120, 200, 226), Color.FromArgb(200, 36, 60) };
		}

		protected override GraphicsPath Block(int w, int h)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(new RectangleF(w * 0.08f, h * 0.06f, w * 0.6f, h * 0.64f));
			return path;
		}
	}
}
