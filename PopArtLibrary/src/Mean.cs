using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Mean (box) filter: each pixel becomes the average of its 3x3 neighbourhood.
	/// </summary>
	public class Mean : Correlation
	{
		public override IFilter Clone()
		{
			return Clone(new Mean());
		}

		public Mean()
			: base(EffectType.Mean, new int[,] {
				{ 1, 1, 1 },
				{ 1, 1, 1 },
				{ 1, 1, 1 }
			})
		{
		}
	}
}
